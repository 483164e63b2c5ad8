/*
 * Keeps scaling the object toward random target scales while it is enabled. Each round picks a
 * duration, an ease from the list (linear if it is empty), and a target, then starts the next
 * round on completion while _isActive holds. OnDisable clears the flag and cancels the current
 * tween.
 */
using UnityEngine;

namespace AS
{
    public class RandomScaleObject : CommonBehaviour
    {
        [Header("[Scale Time]")]
        [SerializeField] private float _minScaleTime;
        [SerializeField] private float _maxScaleTime;

        [SerializeField] private Vector3 _minScale;
        [SerializeField] private Vector3 _maxScale;

        [Header("[트윈 타입(여러개일 경우 랜덤으로 적용)]")]
        [SerializeField] private LeanTweenType[] _aniTweenType;

        private bool _isActive = false;
        private LTDescr _scaleTween;


        private void OnEnable()
        {
            _isActive = true;

            StartScale();
        }

        private void OnDisable()
        {
            _isActive = false;

            if (_scaleTween != null)
            {
                _scaleTween.cancel();
                _scaleTween = null;
            }
        }

        private void StartScale()
        {
            var tweenTime = Random.Range(_minScaleTime, _maxScaleTime);
            var tweenType = LeanTweenType.linear;
            if (_aniTweenType.Length > 0)
            {
                tweenType = _aniTweenType[Random.Range(0, _aniTweenType.Length)];
            }

            // The target scale lies on the straight line between _minScale and _maxScale. For
            // example, 0.5 between (1,1,1) and (2,2,2) gives (1.5,1.5,1.5), so the axes never vary
            // on their own.
            var interpolation = Random.Range(0f, 1f);

            LeanTween.Clear(ref _scaleTween);
            _scaleTween = LeanTween.scale(this.gameObject, Vector3.Lerp(_minScale, _maxScale, interpolation), tweenTime).setEase(tweenType).setOnComplete(() =>
            {
                _scaleTween = null;

                if (_isActive)
                {
                    StartScale();
                }
            });
        }
    }
}
