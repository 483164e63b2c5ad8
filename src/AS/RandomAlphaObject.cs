/*
 * Repeatedly tweens the alpha of a set of Renderers' material colors with LeanTween, choosing a
 * random duration and easing for each pass. OnEnable starts the chain. Each completion starts the
 * next pass while _isActive is true. OnDisable clears the flag and cancels the running tween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// 알파 랜덤 처리
    /// </summary>
    public class RandomAlphaObject : CommonBehaviour
    {
        [Header("[Alpha Image List]")]
        [SerializeField] private Renderer[] _alphaObjectList;

        [Header("[Alpha Min Max]")]
        [SerializeField] private float _minAlpha;
        [SerializeField] private float _maxAlpha;

        [Header("[Random AniTime Min Max]")]
        [SerializeField] private float _minAniTime;
        [SerializeField] private float _maxAniTime;

        [Header("[Random TweenType]")]
        [SerializeField] private LeanTweenType[] _tweenTypeList;

        [Header("[Is PingPong]")]
        [SerializeField] private bool _isPingpong = false;

        //====================================================================================================================

        private bool _isActive;
        private LTDescr _alphaTween;

        private void OnEnable()
        {
            _isActive = true;
            StartAni();
        }

        private void OnDisable()
        {
            _isActive = false;
            LeanTween.Clear(ref _alphaTween);
        }

        private void StartAni()
        {
            // A new duration is drawn each pass, between min and max inclusive.
            float _randomTime = Random.Range(_minAniTime, _maxAniTime);

            LeanTweenType _tweenType = LeanTweenType.linear;
            if (0 < _tweenTypeList.Length)
            {
                // The integer overload excludes the upper bound; an empty list leaves linear
                // easing.
                _tweenType = _tweenTypeList[Random.Range(0, _tweenTypeList.Length)];
            }

            // Cancels any running tween so only one drives the colors.
            LeanTween.Clear(ref _alphaTween);

            _alphaTween = LeanTween.value(gameObject, (value) =>
            {
                if (_isPingpong == true)
                {
                    // With pingpong on, alpha becomes sin(value·π). For example, min 0 and max 1
                    // gives 0→1→0 within one pass.
                    value = Mathf.Sin(value * Mathf.PI);
                }

                for (int i = 0; i < _alphaObjectList.Length; i++)
                {
                    // Renderer.material gives each renderer its own material instance, so the
                    // change does not reach the shared material asset.
                    _alphaObjectList[i].material.color = _alphaObjectList[i].material.color.SetAlpha(value);
                }
            },
            _minAlpha, _maxAlpha, _randomTime).setOnComplete(() =>
            {
                // Cleared so OnDisable has no finished tween to cancel.
                _alphaTween = null;

                // Prevents a restart after the component has been disabled.
                if (_isActive == true)
                {
                    StartAni();
                }
            }).setEase(_tweenType);
        }
    }
}
