/*
 * Turns a UI drag into per-step movement along one axis. Awake scales _distance by the screen size
 * relative to _defaultResolution. Each OnDrag and OnEndDrag then reports the movement since the
 * previous event: as a fraction of that distance through RateCallback, and divided by
 * _canvasDistance through PosCallback. OnEndDrag finally fires DragdoneCallback.
 */
namespace AS
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class DragCheck : CommonBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum DragEvent
        {
            Horizontal,
            Vertical
        }

        [Header("[Drag Check Event]")]
        [SerializeField]
        private DragEvent _checkEvent;

        [Header("[Drag Distance Check]")]
        [SerializeField]
        private float _distance = 100f;

        [Header("[Default Resolution]")]
        [SerializeField]
        private Vector2 _defaultResolution = new Vector2(1280f, 720f);

        [Header("[UI 위치와 관련된 작업을 할때나 필요함(일단 두자)]")]
        public float _canvasDistance = 100f;

        public System.Action<float> RateCallback;

        public System.Action<float> PosCallback;

        public System.Action DragdoneCallback;

        private Vector3 _beginPos;

        private Vector3 _endPos;

        private void Awake()
        {
            if (_checkEvent == DragEvent.Horizontal)
            {
                // For example, 100 on a 1920-pixel-wide screen against 1280 becomes 150, so the
                // same share of the screen width gives the same rate.
                _distance = _distance * (Screen.width / _defaultResolution.x);
            }
            else if (_checkEvent == DragEvent.Vertical)
            {
                _distance = _distance * (Screen.height / _defaultResolution.y);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The Vector2 pointer position converts to a Vector3 with z set to 0.
            _beginPos = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            this.CheckEvent(eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _endPos = eventData.position;
            // The end point is reported once more, which gives a zero step when the last OnDrag
            // was at the same point.
            this.CheckEvent(eventData.position);

            if (DragdoneCallback != null)
            {
                DragdoneCallback();
            }
        }

        private void CheckEvent(Vector3 checkPos)
        {
            float rate = 0f;
            float pos = 0f;
            switch (_checkEvent)
            {
                case DragEvent.Horizontal:
                    rate = (checkPos.x - _beginPos.x) / _distance;
                    pos = checkPos.x - _beginPos.x;
                    break;

                case DragEvent.Vertical:
                    rate = (checkPos.y - _beginPos.y) / _distance;
                    pos = checkPos.y - _beginPos.y;
                    break;
            }
            
            // Moving the reference to checkPos makes each report a step since the last event, not
            // since the drag began; for example, a begin x of 100 and drags to 130 then 160 with
            // distance 150 give rates 0.2 and 0.2.
            _beginPos = checkPos;
            if (RateCallback != null)
            {
                RateCallback(rate);
            }

            if (PosCallback != null)
            {
                PosCallback(pos/_canvasDistance);
            }
        }
    }
}
