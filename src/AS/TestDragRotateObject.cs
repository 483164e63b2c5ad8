/*
 * Spins the object about its local Y axis by the rates a DragCheck reports through RateCallback.
 */
using UnityEngine;

namespace AS
{
    public class TestDragRotateObject : CommonBehaviour
    {
        public DragCheck _dragCheck;

        private Vector3 _rotate = Vector3.zero;

        private void Awake()
        {
            _dragCheck.RateCallback += SetRate;
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the DragCheck from calling into a destroyed object.
            _dragCheck.RateCallback -= SetRate;
        }

        public void SetRate(float rate)
        {
            Debug.Log(rate);
            // A positive rate lowers the Y angle.
            transform.localEulerAngles = transform.localEulerAngles.SetY(transform.localEulerAngles.y - rate);
        }
    }

}
