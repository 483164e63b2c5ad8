/*
 * Keeps a scene-wide list of the decoration items this controller has placed. AddUIItem checks the
 * index with DecorationItemUtility, takes a pooled item from DecorationItemManager, and sets the
 * item's index, bubble text, parent and position before showing and recording it. DeleteItemAll
 * asks every recorded item to delete itself and then empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Owns the 2D stickers and speech bubbles placed in the room.
    /// </summary>
    public class DecorationUIListController : CommonBehaviour
    {
        /// <summary>
        /// Assigned only in Awake and never cleared, so Instance is null until a controller has
        /// awoken; with several controllers, the last one to wake wins.
        /// </summary>
        private static DecorationUIListController _instance = null;
        public static DecorationUIListController Instance { get { return _instance; } }

        [Header("[UI Parent]")]
        [SerializeField] private Transform _uiParentTransform;

        [Header("[Create Position]")]
        [SerializeField] private Vector3 _createPosition = Vector3.zero;

        public List<DecorationUIItemController> UIItemList { get; } = new List<DecorationUIItemController>();

        void Awake()
        {
            _instance = this;
        }

        public void AddUIItem(int itemIndex)
        {
            // Uses the serialized default position and empty bubble text.
            AddUIItem(itemIndex, _createPosition, string.Empty);
        }

        /// <summary>
        /// An index with no row adds nothing.
        /// </summary>
        public void AddUIItem(int itemIndex, Vector3 pos, string text = "")
        {
            if (DecorationItemUtility.GetDecorationItemInfo(itemIndex) == null)
            {
                return;
            }

            ObjectPoolWrapper<DecorationUIItemController> wrapper = DecorationItemManager.Instance.GetDecorationUIItem();
            // Nothing is added when the pool cannot supply an item.
            if (wrapper == null)
            {
                return;
            }

            DecorationUIItemController item = wrapper.Value;
            item.SetItem(itemIndex);
            item.SpeechBubbleText = text;
            // Passing false keeps the item's local position, rotation and scale, so the
            // SetPosition below is measured in the parent's space.
            item.transform.SetParent(_uiParentTransform, false);
            item.DragMoveObject.SetPosition(pos);
            item.gameObject.SetActive(true);

            UIItemList.Add(item);
        }

        public void DeleteItemAll()
        {
            for (int i = 0; i < UIItemList.Count; ++i)
            {
                // Unity's bool conversion skips entries whose objects were destroyed; Clear still
                // drops them.
                if (UIItemList[i])
                    UIItemList[i].DeleteObject();
            }

            UIItemList.Clear();
        }
    }
}
