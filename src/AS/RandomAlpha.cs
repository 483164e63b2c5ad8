/*
 * Repeatedly tweens the alpha of a set of UI Images with LeanTween, choosing a new random duration
 * and easing for each pass. OnEnable starts the chain. Each tween's completion starts the next one
 * while _isActive is true. OnDisable clears the flag and cancels the running tween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// 알파 랜덤 처리
    /// </summary>
    public class RandomAlpha : CommonBehaviour
    {
        /// <summary>
        /// The update loop writes to every entry without a null check.
        /// </summary>
        [Header("[Alpha Image List]")]
        [SerializeField] private Image[] _alphaImageList;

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
        /// <summary>
        /// Holds the running tween so it can be cancelled; set to null once the tween completes.
        /// </summary>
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
            // A fresh duration is drawn for every pass, between min and max inclusive.
            float _randomTime = Random.Range(_minAniTime, _maxAniTime);

            LeanTweenType _tweenType = LeanTweenType.linear;
            if (0 < _tweenTypeList.Length)
            {
                // Integer Random.Range excludes the upper bound, so the index stays within the
                // array.
                _tweenType = _tweenTypeList[Random.Range(0, _tweenTypeList.Length)];
            }

            // Cancels any tween still running, so two tweens never write alpha at once.
            LeanTween.Clear(ref _alphaTween);

            _alphaTween = LeanTween.value(gameObject, (value) =>
            {
                if (_isPingpong == true)
                {
                    // The written alpha is sin(value·π), not value. For example, with min 0 and
                    // max 1 it rises 0→1 and falls back to 0 within one pass.
                    value = Mathf.Sin(value * Mathf.PI);
                }

                // The same value goes to every image, so they all fade in step.
                for (int i = 0; i < _alphaImageList.Length; i++)
                {
                    _alphaImageList[i].color = _alphaImageList[i].color.SetAlpha(value);
                }
            },
            _minAlpha, _maxAlpha, _randomTime).setOnComplete(() =>
            {
                _alphaTween = null;
                // Checked so the chain does not restart after OnDisable has cleared the flag.
                if (_isActive == true)
                {
                    StartAni();
                }
            }).setEase(_tweenType);
        }
    }
}
