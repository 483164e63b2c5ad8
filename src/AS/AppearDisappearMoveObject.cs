/*
 * Slides an object with LeanTween between its starting local position and that position shifted by
 * _disAppearPosition, and keeps it registered with the current SceneBase while it is shown.
 * AppearAction and DisAppearAction each set the state first, which adds this object to or removes
 * it from the scene's appear/disappear list. They then switch the _directOnOffObj objects at once
 * and run TweenAction from one end to the other. _isAction is true from the start of a move until
 * its tween completes. Awake must run before either action, because both read the position
 * captured there.
 */
namespace AS
{
    using UnityEngine;
    using System;

    public class AppearDisappearMoveObject : CommonBehaviour, IAppearDisappearObject
    {
        [Header("[퇴장 위치(현재 위치에서 이동할만큼)]")]
        [SerializeField]
        private Vector3 _disAppearPosition;

        [SerializeField]
        private LeanTweenType _tweenType = LeanTweenType.linear;

        [SerializeField]
        private float _defaultMoveTime = 0.2f;

        [SerializeField]
        private bool _startDisAppear = false;

        [Header("[등/퇴장시 바로 키고 꺼야 되는 오브젝트]")]
        [SerializeField]
        private GameObject[] _directOnOffObj;

        [SerializeField]
        private bool _ignoreTimeScale;

        /// <summary>
        /// Local position captured in Awake; both ends of every move are computed from it, not from
        /// wherever the object currently sits.
        /// </summary>
        private Vector3 _originePos;

        private bool _isAction;

        /// <summary>
        /// The early returns in both actions compare against this, so repeating the current state's
        /// action does nothing.
        /// </summary>
        private MoveObjectState _state;

        #region Properties

        public bool IsAction
        {
            get
            {
                return this._isAction;
            }
        }

        public bool IsAppear
        {
            get
            {
                return this._state == MoveObjectState.Appear;
            }
        }

        /// <summary>
        /// Returns the same value as DurationTime.
        /// </summary>
        public float DuRationTime
        {
            get
            {
                return _defaultMoveTime;
            }
        }

        public LeanTweenType TweenType
        {
            get
            {
                return this._tweenType;
            }
        }

        public float DurationTime
        {
            get
            {
                return _defaultMoveTime;
            }
        }

        #endregion Properties

        #region Methods

        public void AddInterface()
        {
            // Does nothing when there is no current SceneBase, so the object simply stays
            // unregistered.
            var scene = GameManager.SceneCtr.GetScene<SceneBase>();
            if (scene != null)
            {
                scene.AddAppearDisappear(this);
            }
        }

        public void RemoveInterface()
        {
            var scene = GameManager.SceneCtr.GetScene<SceneBase>();
            if (scene != null)
            {
                scene.RemoveAppearDisappear(this);
            }
        }

        /// <summary>
        /// isUnconditional is not used; the move uses the default time, no delay and no callback.
        /// </summary>
        public void DisAppear(bool isUnconditional = false)
        {
           this.DisAppearAction();
        }

        private void Awake()
        {
            _originePos = this.transform.localPosition;
        }

        private void Start()
        {
            // Jumps straight to the hidden position without tweening and marks the state
            // Disappear, so the first AppearAction is not skipped as a repeat.
            if (_startDisAppear)
            {
                this.transform.localPosition = this._originePos + this._disAppearPosition;
                SetState(MoveObjectState.Disappear);
            }
        }

        public void AppearAction(float actionTime = -1f, float delayTime = 0f, Action doneCallback = null)
        {
            // A repeated call returns at once, so the tween is not restarted and doneCallback is
            // not invoked.
            if (_state == MoveObjectState.Appear) { return; }

            for (int i = 0; i < _directOnOffObj.Length; i++)
            {
                _directOnOffObj[i].SetActive(true);
            }

            _isAction = true;

            this.SetState(MoveObjectState.Appear);

            // -1 selects the default; for example, AppearAction() with _defaultMoveTime 0.2 moves
            // for 0.2 s, while any other value, including 0, is used as given.
            if (actionTime == -1f)
            {
                actionTime = _defaultMoveTime;
            }

            // Appearing always starts from the hidden offset; for example, origin (0,0,0) and
            // offset (0,-500,0) move from (0,-500,0) to (0,0,0).
            Vector3 startPos = _originePos;
            startPos += this._disAppearPosition;

            var endPos = this._originePos;

            this.TweenAction(this.gameObject, startPos, endPos, actionTime, delayTime, doneCallback);
        }

        public void DisAppearAction(float actionTime = -1f, float delayTime = 0f, Action doneCallback = null)
        {
            // Mirrors AppearAction with the two ends swapped; the direct objects turn off before
            // the tween starts rather than after it.
            if (_state == MoveObjectState.Disappear) { return; }

            for (int i = 0; i < _directOnOffObj.Length; i++)
            {
                _directOnOffObj[i].SetActive(false);
            }

            this.SetState(MoveObjectState.Disappear);

            _isAction = true;

            if (actionTime == -1f)
            {
                actionTime = _defaultMoveTime;
            }

            var startPos = this._originePos;

            var endPos = this._originePos;
            endPos += this._disAppearPosition;

            this.TweenAction(this.gameObject, startPos, endPos, actionTime, delayTime, doneCallback);
        }

        /// <summary>
        /// Snaps obj to startPos immediately, waits delayTime, then tweens its local position to
        /// endPos with _tweenType; both the delay and the move honour _ignoreTimeScale, so they
        /// keep running while Time.timeScale is 0 when that flag is set.
        /// </summary>
        private void TweenAction(GameObject obj, Vector3 startPos, Vector3 endPos, float durationTime, float delayTime, Action doneCallback = null)
        {
            obj.transform.localPosition = startPos;
            LeanTween.delayedCall(obj, delayTime, () =>
                {
                    LeanTween.moveLocal(obj, endPos, durationTime).setEase(this._tweenType).setOnComplete(()=>
                        {
                            // The callback runs before the final position is forced and before
                            // _isAction is cleared, so code inside it still sees IsAction as true.
                            if (doneCallback != null)
                            {
                                doneCallback();
                            }
                            obj.transform.localPosition = endPos;
                            this._isAction = false;
                        }).setIgnoreTimeScale(this._ignoreTimeScale);
                }).setIgnoreTimeScale(this._ignoreTimeScale);
        }

        /// <summary>
        /// The state is stored before the scene list is touched, so IsAppear already reflects the
        /// new state when SceneBase receives this object.
        /// </summary>
        private void SetState(MoveObjectState state)
        {
            _state = state;

            switch (state)
            {
                case MoveObjectState.Appear:
                    AddInterface();
                    break;

                case MoveObjectState.Disappear:
                    RemoveInterface();
                    break;
            }
        }

        #endregion Methods
    }
}
