/*
 * Drives the yaw of one bound avatar from a slider. A slider value from 0 to 1 is interpolated
 * between the _minRotate and _maxRotate euler angles and applied to the avatar whenever the value
 * changes. The button handlers shift the slider by _clcickAddRotateRate, which fires the same
 * listener. SetCharacterRotateUI shows or hides the panel, binds the avatar and sets the slider
 * from the avatar's current yaw.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace AS
{
    public class DecorationCharacterRotateUI : CommonBehaviour
    {
        [Header("[Rotate Slider]")]
        [SerializeField]
        Slider _rotateSlider = null;
        [SerializeField]
        Vector3 _minRotate = Vector3.zero;
        [SerializeField]
        Vector3 _maxRotate = Vector3.zero;

        AvatarController _avatarController = null;

        [SerializeField]
        float _clcickAddRotateRate = 0.1f;

        void Awake()
        {
            gameObject.SetActive(false);
            _rotateSlider.onValueChanged.AddListener(ChangeRotateSliderValue);
        }

        void ChangeRotateSliderValue(float value)
        {
            SetRotateSliderValue(value);
        }

        /// <summary>
        /// Setting the slider to its current value inside its own listener causes no change, so
        /// this does not call the listener again.
        /// </summary>
        void SetRotateSliderValue(float value)
        {
            _rotateSlider.value = value;

            if (_avatarController != null)
            {
                _avatarController.CurrentRotate = GetRotate();
            }
        }

        Quaternion GetRotate()
        {
            // With min (0,-180,0), max (0,180,0) and a value of 0.25, the result is a yaw of -90.
            var euler = Vector3.Lerp(_minRotate, _maxRotate, _rotateSlider.value);
            return Quaternion.Euler(euler);
        }

        public void SetCharacterRotateUI(bool enable, AvatarController avatarController = null)
        {
            gameObject.SetActive(enable);

            _avatarController = avatarController;

            // Enabling needs a non-null avatarController, because its rotation is read here. Only
            // the y axis is used.
            if (enable)
            {
                // eulerAngles.y is in [0, 360). A ratio outside 0..1 is wrapped by one turn, e.g.
                // min -180, max 180, y 350 gives 530/360, which wraps to 170/360.
                float value = (_avatarController.CurrentRotate.eulerAngles.y - _minRotate.y) / (_maxRotate.y - _minRotate.y);
                if(value < 0)
                {
                    value = 1 + value;
                }
                else if (value > 1)
                {
                    value -= 1;
                }
                // Clamps anything still outside 0 to 1 after the single wrap.
                var newValue = CommonUtility.MinMax(value, 0, 1);
                _rotateSlider.value = newValue;
            }
        }

        /// <summary>
        /// The Slider clamps to its own range, so repeated presses stop at the end of it.
        /// </summary>
        public void OnClickLeftBtn()
        {
            _rotateSlider.value -= _clcickAddRotateRate;
        }

        public void OnClickRightBtn()
        {
            _rotateSlider.value += _clcickAddRotateRate;
        }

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
