using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// One pooled 2D sticker or speech bubble in the room. A drop on the delete UI removes it
    /// from the list and returns it to the pool.
    /// </summary>
    public class DecorationUIItemController : CommonBehaviour
    {
        [Header("[Drag 관련]")]
        public DragMoveDecorationObject DragMoveObject = null;

        [Header("[아이템 부모 Transform]")]
        [SerializeField]
        Transform _itemParentTransform = null;

        [Header("[Speech Bubble Text]")]
        [SerializeField]
        Text _speechBubbleText = null;

        ObjectPoolWrapper<DecorationUIItemController> _wrapper = null;
        GameObject _currentDecorationItem = null;

        public int ItemIndex { get; private set; }

        public Vector3 Position
        {
            get { return DragMoveObject.CurrentPosition; }
        }

        public string SpeechBubbleText
        {
            get { return _speechBubbleText.text; }
            set { _speechBubbleText.text = value; }
        }

        void Awake()
        {
            DragMoveObject.DeleteCallback += DeleteCallback;
        }

        void OnDestroy()
        {
            DeleteObject();
        }

        public void SetControllerWrapper(ObjectPoolWrapper<DecorationUIItemController> wrapper)
        {
            _wrapper = wrapper;
        }

        /// <summary>
        /// Loads the item model; a speech bubble also takes its size, text offset and text colour
        /// from the row.
        /// </summary>
        public void SetItem(int itemIndex)
        {
            DecorationItemCSVData itemInfo = DecorationItemUtility.GetDecorationItemInfo(itemIndex);
            if (itemInfo == null)
            {
                return;
            }

            ItemIndex = itemIndex;

            if (_currentDecorationItem)
            {
                DestroyImmediate(_currentDecorationItem);
            }

            _currentDecorationItem = DecorationItemUtility.GetDecorationItemController(itemIndex);
            if (_currentDecorationItem)
            {
                _currentDecorationItem.transform.SetParent(_itemParentTransform, false);
            }

            bool isSpeechBubble = itemInfo.ItemType == DecorationItemType.Speech_Bubble;
            _speechBubbleText.gameObject.SetActive(isSpeechBubble);
            if (isSpeechBubble)
            {
                RectTransform rectTransform = transform as RectTransform;
                if (rectTransform != null)
                {
                    rectTransform.sizeDelta = new Vector2(itemInfo.SpeechBubbleWidth, itemInfo.SpeechBubbleHeight);
                }

                _speechBubbleText.rectTransform.anchoredPosition = new Vector2(itemInfo.SpeechBubbleInputOffsetX, itemInfo.SpeechBubbleInputOffsetY);
                _speechBubbleText.color = itemInfo.SpeechBubbleTextColor;
            }
            else if (_currentDecorationItem && transform is RectTransform && _currentDecorationItem.transform is RectTransform)
            {
                // A pooled item may still hold a bubble's size; any other item takes its model's.
                ((RectTransform)transform).sizeDelta = ((RectTransform)_currentDecorationItem.transform).sizeDelta;
            }
        }

        /// <summary>
        /// Safe to call again: the model and the wrapper are cleared once.
        /// </summary>
        public void DeleteObject()
        {
            if (_currentDecorationItem)
            {
                DestroyImmediate(_currentDecorationItem);
                _currentDecorationItem = null;
            }

            if (_wrapper != null)
            {
                _wrapper.Release();
                _wrapper = null;
            }
            ItemIndex = 0;
        }

        void DeleteCallback()
        {
            if (DecorationUIListController.Instance)
            {
                DecorationUIListController.Instance.UIItemList.Remove(this);
            }

            DeleteObject();
        }
    }
}
