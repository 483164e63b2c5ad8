/*
 * Keeps tweening the object's color toward a new random target for as long as it is enabled. Each
 * round picks a duration between the min and max times, an ease from the configured list (linear
 * if the list is empty), and a color. Every tween's completion starts the next round while
 * _isActive holds. Disabling clears the flag and cancels the running tween, which stops the loop.
 */
using UnityEngine;

namespace AS
{
    public class RandomColorObject : CommonBehaviour
    {
        [Header("[Color Time]")]
        [SerializeField] private float _minColorTime;
        [SerializeField] private float _maxColorTime;

        [SerializeField] private Color _minColor;
        [SerializeField] private Color _maxColor;

        [Header("[트윈 타입(여러개일 경우 랜덤으로 적용)]")]
        [SerializeField] private LeanTweenType[] _aniTweenType;

        private bool _isActive = false;
        private LTDescr _colorTween;

        private Color _setColor;


        private void OnEnable()
        {
            _isActive = true;

            StartColor();
        }

        private void OnDisable()
        {
            _isActive = false;

            if (_colorTween != null)
            {
                _colorTween.cancel();
                _colorTween = null;
            }
        }

        private void StartColor()
        {
            var tweenTime = Random.Range(_minColorTime, _maxColorTime);
            var tweenType = LeanTweenType.linear;
            if (_aniTweenType.Length > 0)
            {
                tweenType = _aniTweenType[Random.Range(0, _aniTweenType.Length)];
            }

            // Each channel, alpha included, is picked on its own between the matching channels of
            // _minColor and _maxColor.
            var r = Random.Range(_minColor.r, _maxColor.r);
            var g = Random.Range(_minColor.g, _maxColor.g);
            var b = Random.Range(_minColor.b, _maxColor.b);
            var a = Random.Range(_minColor.a, _maxColor.a);
            _setColor = _setColor.Set(r, g, b, a);

            LeanTween.Clear(ref _colorTween);
            // The completion handler clears the field before checking _isActive. A disable that
            // happens mid-tween therefore ends the chain instead of starting another round.
            _colorTween = LeanTween.color(this.gameObject, _setColor, tweenTime).setEase(tweenType).setOnComplete(() =>
            {
                _colorTween = null;

                if (_isActive)
                {
                    StartColor();
                }
            });
        }
    }
}
