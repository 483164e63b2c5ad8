using UnityEngine;

namespace AS
{
    /// <summary>
    /// The room background: the model of one BG item, or none (index 0).
    /// </summary>
    public class DecorationBGController : CommonBehaviour
    {
        private static DecorationBGController _instance = null;
        public static DecorationBGController Instance { get { return _instance; } }

        [Header("[BG Parent]")]
        [SerializeField] private Transform _bgParentTransform;

        GameObject _currentBG = null;

        public int BGItemIndex { get; private set; }

        void Awake()
        {
            _instance = this;
        }

        public void InitBG()
        {
            if (_currentBG)
            {
                Destroy(_currentBG);
                _currentBG = null;
            }

            BGItemIndex = 0;
        }

        /// <summary>
        /// An index with no row (a saved 0) leaves the room without a background.
        /// </summary>
        public void SetBG(int itemIndex)
        {
            InitBG();

            if (DecorationItemUtility.GetDecorationItemInfo(itemIndex) == null)
            {
                return;
            }

            BGItemIndex = itemIndex;
            _currentBG = DecorationItemUtility.GetDecorationItemController(itemIndex);
            if (_currentBG)
            {
                _currentBG.transform.SetParent(_bgParentTransform, false);
            }
        }
    }
}
