/*
 * Runs a looping sweep on a RectTransform. Awake takes half the rect's width as both the travel
 * distance and the peak width, and builds two looping curves. Each frame, Update evaluates both
 * curves at scaled real time. The position curve moves the bar evenly from -half to +half. The
 * width curve grows the bar from zero to full at 40% of the cycle, then shrinks it back to zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// Gauge animation
    /// 
    /// Change to AnimationCurve in PATH to ease out each Lerp value
    /// </summary>
    public class LevelupGaugeAnimation : CommonBehaviour
    {
        #region // Variabel and Property

        /// <summary>
        /// If this is left unassigned, Awake falls back to the RectTransform on this object.
        /// </summary>
        public RectTransform _rectTransform;

        private AnimationCurve _positionCurve;
        private AnimationCurve _WidthCurve;

        private Vector3 _startPos = Vector3.zero;
        private Vector3 _endPos = Vector3.zero;
        private float _startWidth;
        private float _endWidth = 100;

        /// <summary>
        /// Multiplier on real time; one curve cycle is 1 unit, so a sweep lasts 1/1.1, about 0.91
        /// seconds.
        /// </summary>
        private float _speed = 1.1f;

        #endregion // Variabel and Property


        #region // MonoBehaviours

        void Awake()
        {
            if (_rectTransform == null)
            {
                _rectTransform = this.GetComponent<RectTransform>();
            }

            float width = _rectTransform.rect.width;

            // For example, a rect 200 wide gives endX 100: the bar moves from x=-100 to x=100 and
            // its width peaks at 100.
            float endX = width * 0.5f;

            _startWidth = 0f;
            _endWidth = endX;

            // Only x is set, so Update keeps localPosition y and z at zero.
            _startPos = _startPos.SetX(endX * -1f);
            _endPos = _endPos.SetX(endX);


            // PATH - Position
            _positionCurve = new AnimationCurve(new Keyframe[2]
            {
                new Keyframe(0f, 0f, 1f, 1f),
                new Keyframe(1f, 1f, 1f, 1f)
            });
            // Looping wrap repeats the curve every unit, so the bar snaps back to the start after
            // each sweep.
            _positionCurve.preWrapMode = WrapMode.Loop;
            _positionCurve.postWrapMode = WrapMode.Loop;

            // PATH - Width
            _WidthCurve = new AnimationCurve(new Keyframe[3]
            {
                new Keyframe(0f, 0f, -0.01961319f, 2.5f),
                new Keyframe(0.4f, 1f, 2.5f, -1.66667f),
                new Keyframe(1f, 0f,-1.66667f, 0f)
            });
            _WidthCurve.preWrapMode = WrapMode.Loop;
            _WidthCurve.postWrapMode = WrapMode.Loop;
        }

        private void Update()
        {
            // Real time ignores Time.timeScale, so every instance with the same _speed runs in the
            // same phase.
            float time = Time.realtimeSinceStartup * _speed;

            float updatePosValue = _positionCurve.Evaluate(time);
            float updateWidthValue = _WidthCurve.Evaluate(time);

            _rectTransform.localPosition = Vector3.Lerp(_startPos, _endPos, updatePosValue);

            Vector2 updateSizeDelta = _rectTransform.sizeDelta;
            // Only the x of sizeDelta is lerped; the height is kept.
            updateSizeDelta.x = Mathf.Lerp(_startWidth, _endWidth, updateWidthValue);
            _rectTransform.sizeDelta = updateSizeDelta;
        }
        #endregion // MonoBehaviours
    }
}
