/*
 * Each drag event converts the screen pointer into the parent RectTransform's local space.
 * OnBeginDrag stores the grab offset and resets the overlap flag, OnDrag moves the item and
 * refreshes that flag against the delete UI's check object, and OnEndDrag chooses the callback
 * from its last value. Every delete-UI step is skipped when DecorationObjectDeleteUI.Instance is
 * null, so the drop then always ends normally.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace AS
{
    /// <summary>
    /// Moves a room item with the pointer. While dragging, the delete UI is shown; a drop on it
    /// fires DeleteCallback, any other drop DragEndCallback.
    /// </summary>
    public class DragMoveDecorationObject : CommonBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public System.Action DragBeginCallback;
        public System.Action DragEndCallback;
        public System.Action DeleteCallback;

        // Pointer position minus the item's position, in the parent's space.
        private Vector2 _dragOffset;
        /// <summary>
        /// Overlap result from the latest OnDrag; reset at drag start so a drag that never moves
        /// cannot delete.
        /// </summary>
        private bool _isInside;

        public Vector3 CurrentPosition
        {
            get { return transform.localPosition; }
        }

        /// <summary>
        /// Sets x and y; z stays as SetParent wrote it.
        /// </summary>
        public void SetPosition(Vector3 pos)
        {
            transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
        }

        public void Initialized()
        {
            _isInside = false;
            // A zero local position puts the item on its parent's pivot.
            transform.localPosition = Vector3.zero;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isInside = false;

            Vector2 localPos;
            // If the point cannot be mapped, the offset from the previous drag is kept.
            if (GetLocalPoint(eventData, out localPos))
            {
                _dragOffset = localPos - (Vector2)transform.localPosition;
            }

            if (DecorationObjectDeleteUI.Instance != null)
            {
                DecorationObjectDeleteUI.Instance.SetEnable(true);
                DecorationObjectDeleteUI.Instance.SetInside(false);
            }

            DragBeginCallback.ValidInvoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 localPos;
            if (GetLocalPoint(eventData, out localPos))
            {
                // Subtracting the offset keeps the grabbed spot under the pointer: grabbing at
                // (120, 40) on an item at (100, 30) stores (20, 10), and a pointer at (200, 90)
                // then places the item at (180, 80).
                SetPosition(localPos - _dragOffset);
            }

            RectTransform rectTransform = transform as RectTransform;
            if (DecorationObjectDeleteUI.Instance != null && rectTransform != null)
            {
                // The flag is refreshed only when both the delete UI and a RectTransform exist;
                // otherwise it stays false from OnBeginDrag.
                _isInside = rectTransform.Overlaps(DecorationObjectDeleteUI.Instance.InsideCheckObject);
                DecorationObjectDeleteUI.Instance.SetInside(_isInside);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (DecorationObjectDeleteUI.Instance != null)
            {
                DecorationObjectDeleteUI.Instance.SetEnable(false);
            }

            if (_isInside)
            {
                _isInside = false;
                DeleteCallback.ValidInvoke();
            }
            else
            {
                DragEndCallback.ValidInvoke();
            }
        }

        private bool GetLocalPoint(PointerEventData eventData, out Vector2 localPos)
        {
            localPos = Vector2.zero;
            RectTransform parent = transform.parent as RectTransform;
            // pressEventCamera is null on a screen-space overlay canvas, which the conversion
            // accepts. The result is false when the parent is not a RectTransform or the pointer
            // ray misses the parent's plane.
            return parent != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, eventData.position, eventData.pressEventCamera, out localPos);
        }
    }
}
