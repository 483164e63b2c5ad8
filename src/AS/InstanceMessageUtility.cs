namespace AS
{
    /// <summary>
    /// 인스턴스 메시지 글로벌 값.
    /// </summary>
    public static class GlobalValueUtility
    {
        /// <summary>
        /// Defaults to true, so the first hint is shown.
        /// </summary>
        static GlobalValueUtility()
        {
            ShowInstanceMessage = true;
        }

        /// <summary>
        /// 인스턴스 메시지 출력 여부.
        /// true일때만 출력되며, 한 번 출력한 호출부가 false로 돌려놓는 일회성 힌트 플래그.
        /// </summary>
        public static bool ShowInstanceMessage;
    }

    public class InstanceMessageUtility
    {
        /// <summary>
        /// The default position is the zero vector.
        /// </summary>
        public static void SetInstanceMessage(string msg, UnityEngine.Vector3 pos = new UnityEngine.Vector3())
        {
            DontDestroyOnLoadObject<InstanceMessage>.Instance.SetInstanceMessage(msg, pos);
        }
    }
}
