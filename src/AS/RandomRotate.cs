/*
 * Repeatedly rotates this object toward a random local Euler rotation with LeanTween, choosing a
 * new target, duration and easing for each pass. OnEnable starts the chain. Each completion picks
 * the next target while _isActive is true. OnDisable stops the chain and cancels the running
 * tween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// 랜덤 회전 처리
    /// </summary>
    public class RandomRotate : CommonBehaviour
    {
        /// <summary>
        /// Per-axis bounds in degrees for the random target.
        /// </summary>
        [Header("[Rotate Min Max]")]
        [SerializeField] private Vector3 _minRotate;
        [SerializeField] private Vector3 _maxRotate;

        [Header("[Random AniTime Min Max]")]
        [SerializeField] private float _minAniTime;
        [SerializeField] private float _maxAniTime;

        [Header("[Random TweenType]")]
        [SerializeField] private LeanTweenType[] _tweenTypeList;

        [Header("[Is PingPong]")]
        [SerializeField] private bool _isPingpong = false;

        //====================================================================================================================

        private bool _isActive;
        private LTDescr _rotateTween;
        /// <summary>
        /// Reused target vector, overwritten by Set on each pass.
        /// </summary>
        private Vector3 _rotate;
        private void OnEnable()
        {
            _isActive = true;
            StartAni();
        }

        private void OnDisable()
        {
            _isActive = false;
            LeanTween.Clear(ref _rotateTween);
        }

        private void StartAni()
        {
            // Random duration for this pass, between min and max inclusive.
            float _randomTime = Random.Range(_minAniTime, _maxAniTime);

            LeanTweenType _tweenType = LeanTweenType.linear;
            if (0 < _tweenTypeList.Length)
            {
                // The integer overload excludes the upper bound; an empty list keeps linear
                // easing.
                _tweenType = _tweenTypeList[Random.Range(0, _tweenTypeList.Length)];
            }

            // Cancels any running rotation so two tweens never fight over the transform.
            LeanTween.Clear(ref _rotateTween);

            // Each axis is drawn independently. For example, min (0,0,-10) and max (0,0,10) gives
            // only a z tilt within ±10°.
            _rotate.Set(Random.Range(_minRotate.x, _maxRotate.x),
                Random.Range(_minRotate.y, _maxRotate.y),Random.Range(_minRotate.z, _maxRotate.z));

            _rotateTween = LeanTween.rotateLocal(gameObject, _rotate, _randomTime).setOnComplete(() =>
            {
                _rotateTween = null;

                // Guards against restarting after OnDisable.
                if (_isActive == true)
                {
                    StartAni();
                }
            }).setEase(_tweenType);
        }
    }
}
