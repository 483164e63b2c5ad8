/*
 * Moves the object endlessly to random local positions inside a box centered on where it started.
 * Each step picks a duration and an ease. It then either tweens straight to one random point, or
 * follows a quadratic Bezier curve through two random points at twice the duration. Each tween's
 * completion clears _isMoving and starts the next step while the object is active. OnDisable stops
 * the chain by clearing both flags and cancelling the stored tween. Targets always have z = 0.
 */
using UnityEngine;

namespace AS
{
    public class RandomMoveObject : CommonBehaviour
    {
        [Header("[이동 거리(+,-)]")]
        [SerializeField] private Vector2 _moveDistance;

        [Header("[이동 시간]")]
        [SerializeField] private float _minMoveTime = 2.0f;
        [SerializeField] private float _maxMoveTime = 3.0f;
        [Header("[트윈 타입(여러개일 경우 랜덤으로 적용)]")]
        [SerializeField] private LeanTweenType[] _AniTweenType;

        [Header("[Spline으로 이동(이건 버틸 수 있을랑가??)]")]
        [SerializeField] private bool _isSpline;

        private bool _isActive = false;
        private bool _isMoving = false;

        private Vector2 _minPosition;
        private Vector2 _maxPosition;

        private Bounds _bound;

        private Vector2 _prevDistance;

        private LTDescr _moveTween;

        private Vector3 _movePos;

        private Vector3[] _splinePos = new Vector3[3];

        private void Awake()
        {
            // _moveDistance is the full box size, so the object strays half of it each way. For
            // example, a start of (0,0) with _moveDistance (100,50) gives x in [-50,50] and y in
            // [-25,25]. The center is fixed at the position the object had in Awake.
            _bound = new Bounds(this.transform.localPosition, _moveDistance);
            _prevDistance = _moveDistance;
        }

        private void OnEnable()
        {
            _isActive = true;
            MoveStart();
        }

        private void OnDisable()
        {
            _isActive = false;
            _isMoving = false;

            if (_moveTween != null)
            {
                _moveTween.cancel();
                _moveTween = null;
            }
        }

        private void MoveStart()
        {
            // This guard keeps a second call from starting a parallel chain while a step is still
            // running.
            if (_isMoving == true)
            {
                return;
            }
            _isMoving = true;

            var tweenTime = Random.Range(_minMoveTime, _maxMoveTime);
            var tweenType = LeanTweenType.linear;
            if (_AniTweenType.Length > 0)
            {
                tweenType = _AniTweenType[Random.Range(0, _AniTweenType.Length)];
            }

            // The curve starts at the current position, so the path has no jump. The other two
            // control points are random points in the box, and the last one is where the curve
            // ends.
            if (_isSpline)
            {
                _splinePos[0] = this.transform.localPosition;
                for (int i = 1; i < _splinePos.Length; i++)
                {
                    var x = Random.Range(_bound.min.x, _bound.max.x);
                    var y = Random.Range(_bound.min.y, _bound.max.y);
                    _splinePos[i].Set(x, y, 0);
                }

                // Stored in _moveTween like the straight move, so OnDisable cancels it and a
                // re-enable starts one new chain.
                _moveTween = LeanTween.value(this.gameObject, (value) =>
                {
                    this.transform.localPosition = BezierCurve(value, _splinePos[0], _splinePos[1], _splinePos[2]);
                }, 0, 1f, tweenTime * 2.0f).setOnComplete(() =>
                {
                    _moveTween = null;
                    _isMoving = false;

                    if (_isActive)
                    {
                        MoveStart();
                    }
                }).setEase(tweenType);
            }
            else
            {
                var x = Random.Range(_bound.min.x, _bound.max.x);
                var y = Random.Range(_bound.min.y, _bound.max.y);
                _movePos.Set(x, y, 0);

                _moveTween = LeanTween.moveLocal(this.gameObject, _movePos, tweenTime).setOnComplete(() =>
                {
                    _moveTween = null;
                    _isMoving = false;

                    if (_isActive)
                    {
                        MoveStart();
                    }
                }).setEase(tweenType);
            }
        }

        private Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1)
        {
            return (1 - t) * p0 + t * p1;
        }

        /// <summary>
        /// De Casteljau form of a quadratic Bezier curve. For example, with t = 0.5 and points
        /// (0,0), (10,0), (10,10): a = (5,0), b = (10,5), and the result is (7.5,2.5).
        /// </summary>
        private Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            Vector3 a = BezierCurve(t, p0, p1);
            Vector3 b = BezierCurve(t, p1, p2);
            return BezierCurve(t, a, b);
        }
    }
}
