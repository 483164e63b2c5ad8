/*
 * Limits UI raycast hits on this element to the area of its BoxCollider2D, measured in the
 * RectTransform's local space.
 */
using UnityEngine;

namespace AS
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class RayCastFilter : MonoBehaviour, ICanvasRaycastFilter
    {
        private RectTransform _rectTransform;
        private BoxCollider2D _collider2D;
        Rect _colliderRect;

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _collider2D = GetComponent<BoxCollider2D>();
        }

        public bool IsRaycastLocationValid(Vector2 screenPosition, Camera raycastEventCamera)
        {
            if (_collider2D == null)
            {
                return true; // 마우스 reycast잡는 조건이 여러개인 것에 대한 회피용
            }
            Vector2 localPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, screenPosition, raycastEventCamera, out localPosition);

            var pivot = _rectTransform.pivot - new Vector2(0.5f, 0.5f); //중점은 (0.5, 0.5)
            var scaleCorrectPivot = Vector2.Scale(_rectTransform.rect.size, pivot);
            // Adding (pivot - 0.5) × size moves the local point so it is measured from the rect's
            // center. For example, a 200×100 rect with pivot (0,0) shifts points by (-100,-50), so
            // its center becomes (0,0). A collider of size (80,40) at offset (0,0) then accepts x
            // in [-40,40] and y in [-20,20].
            var castPosition = localPosition + scaleCorrectPivot;

            _colliderRect.Set(_collider2D.offset.x - _collider2D.size.x/2, _collider2D.offset.y - _collider2D.size.y/2, _collider2D.size.x, _collider2D.size.y);
            return _colliderRect.Contains(castPosition);
        }
    }
}
