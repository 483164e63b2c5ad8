/*
 * Panel with two sliders that scale and rotate the selected decoration item. Each slider value
 * maps linearly between a minimum and a maximum: a uniform scale from minValue to maxValue, and
 * Euler angles from _minRotate to _maxRotate. Slider changes write straight into the item's Scale
 * and Rotation. SetScaleRotateUI binds the item and range, then sets the sliders back from the
 * item's current scale.x and Y angle. The plus, minus, left, and right handlers step the sliders
 * by fixed amounts.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AS
{

    public class DecorationObjectScaleRotateUI : CommonBehaviour
    {
        [Header("[Scale Slider]")]
        [SerializeField] private Slider _scaleSlider;

        [Header("[Rotate Slider]")]
        [SerializeField] private Slider _rotateSlider;

        [SerializeField] private Vector3 _minRotate;
        [SerializeField] private Vector3 _maxRotate;

        DecorationObjectItemInfo _decorationItemInfo = null;

        /// <summary>
        /// Step size in slider units; with 0.1, ten steps cross a 0..1 slider.
        /// </summary>
        [SerializeField] private float _clcickAddScaleRate = 0.1f;
        [SerializeField] private float _clcickAddRotateRate = 0.1f;

        /// <summary>
        /// Both default to one, so the scale slider has no effect until SetScaleRotateUI sets a
        /// range.
        /// </summary>
        Vector3 _minScale = Vector3.one;
        Vector3 _maxScale = Vector3.one;


        void Awake()
        {
            gameObject.SetActive(false);
            _scaleSlider.onValueChanged.AddListener(ChangeScaleSliderValue);
            _rotateSlider.onValueChanged.AddListener(ChangeRotateSliderValue);
        }
        void ChangeScaleSliderValue(float value)
        {
            SetScaleSliderValue(value);

        }

        void SetScaleSliderValue(float value)
        {
            _scaleSlider.value = value;
            if (_decorationItemInfo != null)
            {
                // Writes only while an item is bound; with no item the slider moves freely.
                _decorationItemInfo.Scale = GetScale();
            }
        }


        Vector3 GetScale()
        {
            // Vector3.Lerp clamps t to 0..1, so scale never leaves the min..max range.
            return Vector3.Lerp(_minScale, _maxScale, _scaleSlider.value);
        }

        void ChangeRotateSliderValue(float value)
        {
            SetRotateSliderValue(value);
        }

        void SetRotateSliderValue(float value)
        {
            _rotateSlider.value = value;
            if (_decorationItemInfo != null)
            {
                _decorationItemInfo.Rotation = GetRotate();
            }

        }

        Quaternion GetRotate()
        {
            Vector3 rotate = Vector3.Lerp(_minRotate, _maxRotate, _rotateSlider.value);
            // All three axes are interpolated, so X and Z follow _minRotate and _maxRotate as well
            // as Y.
            return Quaternion.Euler(rotate);
        }


        public void SetScaleRotateUI(bool enable, DecorationObjectItemInfo decorationItemInfo = null, float minValue = 1f, float maxValue = 1f)
        {
            // The item is bound before the sliders are set, so listener calls fired by those
            // assignments write into this item.
            this._decorationItemInfo = decorationItemInfo;
            this._minScale = Vector3.one * minValue;
            this._maxScale = Vector3.one * maxValue;
            gameObject.SetActive(enable);
            if (enable)
            {
                // Inverse of GetScale. For example, min 0.5, max 2, and scale.x 1.25 give (1.25 -
                // 0.5) / 1.5 = 0.5.
                float value = CommonUtility.MinMax((decorationItemInfo.Scale.x - minValue) / (maxValue - minValue), 0, 1);
                _scaleSlider.value = value;

                // Only the Y Euler angle is restored. eulerAngles returns 0..360, so a ratio
                // outside 0..1 is shifted by 1.
                float rotCalcValue = (decorationItemInfo.Rotation.eulerAngles.y - _minRotate.y) / (_maxRotate.y - _minRotate.y);
                // For example, min Y -180, max Y 180, and an angle of 270 give 450/360 = 1.25,
                // which becomes 0.25; GetRotate then yields -90, the same heading as 270.
                if (rotCalcValue < 0)
                {
                    rotCalcValue = 1 + rotCalcValue;

                }
                else if (rotCalcValue > 1)
                    rotCalcValue -= 1;
                value = CommonUtility.MinMax(rotCalcValue, 0, 1);
                _rotateSlider.value = value;
            }
        }


        public void OnClickPlusBtn()
        {
            // Slider clamps the result to its own range, so repeated clicks stop at the end.
            _scaleSlider.value += _clcickAddScaleRate;

        }

        public void OnClickMinusBtn()
        {
            _scaleSlider.value -= _clcickAddScaleRate;


        }

        public void OnPressPlusBtn()
        {
            // Same step as the click handler; this one is bound to a separate press event.
            _scaleSlider.value += _clcickAddScaleRate;
        }

        public void OnPressMinusBtn()
        {
            _scaleSlider.value -= _clcickAddScaleRate;
        }


        public void OnClickLeftBtn()
        {
            _rotateSlider.value -= _clcickAddRotateRate;


        }

        public void OnClickRightBtn()
        {
            _rotateSlider.value += _clcickAddRotateRate;

        }
        /// <summary>
        /// Decreases rotation by the same step as OnClickLeftBtn.
        /// </summary>
        public void OnPressLeftBtn()
        {

            _rotateSlider.value -= _clcickAddRotateRate;
        }

        public void OnPressRightBtn()
        {
            _rotateSlider.value += _clcickAddRotateRate;
        }
    }
}
