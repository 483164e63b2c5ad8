namespace AS
{
    /// <summary>
    /// The room layer, hidden while the character editor is up.
    /// </summary>
    public class DecorationUIGroup : CommonBehaviour
    {
        private static DecorationUIGroup _instance = null;
        public static DecorationUIGroup Instance { get { return _instance; } }

        void Awake()
        {
            _instance = this;
        }

        public void SetEnable(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
