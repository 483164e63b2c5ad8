/*
 * Describes one tween and builds it with LeanTween: one tween per GameObject in targets, or a
 * single tween on the bound owner object when that list is null or empty. Init binds the owner
 * and, with fromOnAwake, snaps the targets to their start values. Play cancels any earlier run and
 * rebuilds each target's tween with delay, easing, looping and completion wiring. The built tweens
 * share one list that Stop cancels, SetAlphaScale rewrites and OnTweenComplete counts against, so
 * OnFinished fires at most once per run, after the last tween completes. PlayReverse swaps the
 * endpoints around a single Play call.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

[System.Serializable]
public class TweenerSession
{
	public string name;
	public bool isContinue = false;

	public TweenSession.TweenType type = TweenSession.TweenType.Move;
    /// <summary>
    /// 플레이 시작시 GameObject 활성화
    /// </summary>
    public bool enableStart = false;
    /// <summary>
    /// 플레이 완료시 GameObject 비활성화
    /// </summary>
    public bool disableEnd = false;

    /// <summary>
    /// Awake 단계에서 From으로 이동
    /// </summary>
    public bool fromOnAwake = false;


	/// <summary>
	/// Init sets this owner object. It is the only target whenever targets is null or empty, and it
	/// stays null until Init runs, so Play builds no tween before then.
	/// </summary>
	private GameObject subTarget;
    public List<GameObject> targets;
    /// <summary>
    /// Name of the material color property that the ColorTarget type writes on every material of
    /// the target's Renderer.
    /// </summary>
    public string typeTarget;

    /// <summary>
    /// from(Type == Move, Rotate, Scale, LocalMove, MoveX, MoveY, RotateX, RotateY, ScaleX, ScaleY)
    /// from color(Type == Color)
    /// </summary>
    public Vector3 from;
    /// <summary>
    /// Color and ColorTarget tween between fromColor and toColor. ColorAlpha and CanvasGroupAlpha
    /// read only the alpha channels.
    /// </summary>
    public Color  fromColor = Color.white;
    /// <summary>
    /// to(Type == Move, Rotate, Scale, LocalMove, MoveX, MoveY, RotateX, RotateY, ScaleX, ScaleY)
    /// to color(Type == Color)
    /// </summary>
    public Vector3 to;
    public Color  toColor   = Color.gray;

    public Object hint;

    /// <summary>
    /// With isMultiDelay, target i waits delays[i] when that entry is positive and the shared delay
    /// otherwise, including for indices past the end of the array. Play then needs delays to be
    /// non-null.
    /// </summary>
    public bool isMultiDelay;
    /// <summary>
    /// delay time
    /// </summary>
    public float delay = 0.0f;
    /// <summary>
    /// multi delay times
    /// </summary>
    public float[] delays;

	public float duration = 0.5f;
    /// <summary>
    /// LocalRotate는 Wrap 문제로 Rotate 실행시 Blend 가능
    /// </summary>
	public float blendTime = 0.1f;

    public TweenSession.LoopType loopType;
    public int loopCount = 0;

    /// <summary>
    /// The animationCurve value makes Play assign the curve field instead of calling setEase. The
    /// additive curve is applied to every tween whenever it is non-null.
    /// </summary>
    public LeanTweenType easing = LeanTweenType.linear;
    public AnimationCurve curve;
    public AnimationCurve additiveCurve;

    /// <summary>
    /// 플레이 시키면서 호출됩니다.
    /// </summary>
    public UnityEvent OnStart = new UnityEvent();
    /// <summary>
    /// 트윈이 끝나는 시점에 호출됩니다. 
    /// </summary>
    public UnityEvent OnFinished = new UnityEvent();

    /// <summary>
    /// Holds one descriptor per target that produced a tween in the current run. OnTweenComplete
    /// compares completedCount against its Count, so a skipped target neither adds a tween nor is
    /// waited for.
    /// </summary>
    private List<LTDescr> tweens = new List<LTDescr>();
    private int completedCount;
    [HideInInspector] public bool     _isStarted;
    [HideInInspector] public bool     _isCompleted;

	public bool isPlaying { get { return _isStarted; } }
    /// <summary>
    /// The hooks that SetAlphaScale installs read this each time they run, so a later call with
    /// another scale below 1 retunes hooks already in place.
    /// </summary>
    private float alphaScale = -1;

    /// <summary>
    /// Example: isMultiDelay with delays {0.2, 0.5} and duration 0.5 gives 1.0. Loops are not
    /// counted.
    /// </summary>
    public float TotalDuration
    {
        get
        {
			// Mathf.Max gives 0 for an empty delays array; a null one throws.
			return  (isMultiDelay ? Mathf.Max(delays) : delay) + duration;
        }
    }

    public TweenerSession()
    {
        duration = 0.5f;
    }

    /// <summary>
    /// Awake 통해서 시작시 Gameobject에서 현재 위치로 이동하는 트윈 시작합니다.
    /// 이후 부터 연결된 타겟 GameObject로 Play에서 연결 됩니다. 
    /// </summary>
    /// <param name="gameObject"></param>
    public void Init(GameObject gameObject)
    {
        // Play falls back to this object only after Init has stored it. _base_tween calls Init
        // from Awake and from Reset.
        subTarget = gameObject;

		// Snap pass: with to set equal to from, zero duration and enableStart off, each target is
		// tweened onto its start values without being activated. Passing isEvent false skips
		// delay, easing, looping, blending and completion wiring. Every overridden field and both
		// events are restored afterwards, so the inspector settings still drive Play.
		if (fromOnAwake)
		{
			//기본 값 백업
            var prevEnableStart = enableStart;
            var prevDisableEnd = disableEnd;
            var prevTo = to;
            var prevToColor = toColor;
            var prevDelay = delay;
            var prevIsMultiDelay = isMultiDelay;
			var prevDuration = duration;
			var prevBlendTime = blendTime;
            var prevLoopType = loopType;
			var prevEasing = easing;

			var onStart = OnStart;
			var onFinished = OnFinished;

			//연결 Event 비활성화
			this.enableStart = false;
			this.disableEnd = false;
			this.to = from;
			this.toColor = fromColor;
            this.delay = 0;
			this.isMultiDelay = false;
			this.duration = 0;
			this.blendTime = 0;
			this.loopType = TweenSession.LoopType.None;
			this.easing = LeanTweenType.linear;

			this.OnStart = new UnityEvent();
			this.OnFinished = new UnityEvent();

			// Same target rule as Play: the owner alone when the list is empty, otherwise each
			// listed object by index.
			if (targets == null || targets.Count == 0)
			{
				this.Play(0, subTarget, false);
			}
			else
			{
				for (int i = 0, max = targets.Count; i < max; i++)
				{
					this.Play(i, targets[i], false);
				}
			}

            //기본 값 복원
            this.enableStart = prevEnableStart;
            this.disableEnd = prevDisableEnd;
            this.to = prevTo;
            this.toColor = prevToColor;
            this.delay = prevDelay;
            this.isMultiDelay = prevIsMultiDelay;
            this.duration = prevDuration;
			this.blendTime = prevBlendTime;
            this.loopType = prevLoopType;
			this.easing = prevEasing;

			this.OnStart = onStart;
			this.OnFinished = onFinished;
		}
    }
    /// <summary>
    /// 타겟의 위치로 Tween을 Play 시킵니다.
    /// Delay/LoopType/Lerp 등이 적용됩니다.
    /// </summary>
    public void Play()
    {
        // Stopping first cancels the previous run's tweens before new ones are built. The counters
        // are reset because OnTweenComplete measures against the rebuilt list.
        Stop();

        _isStarted = false;
        _isCompleted = false;
        completedCount = 0;

        if(targets == null || targets.Count == 0)
        {
            Play(0, subTarget);
        }
		else
		{ 
	        for (int i = 0, max = targets.Count; i < max; i++)
	        {
	            Play(i, targets[i]);
	        }
		}

        _isStarted = true;
        OnStart.Invoke();
    }

    /// <summary>
    /// Builds one tween for one target according to type. It returns without adding anything for a
    /// missing target, an unhandled type, or ToggleRenderer on an object without a Renderer. With
    /// isEvent false it builds only the bare tween.
    /// </summary>
    private void Play(int idx, GameObject target, bool isEvent = true)
    {
        if (!target) {
            return;
        }

        if (enableStart)
        {
            target.SetActive(true);
        }

        LTDescr tween;

        switch (type)
        {
            case TweenSession.TweenType.Move :
                tween = LeanTween.move(target, to, duration).setHint(hint).setFrom(from);
                break;
            case TweenSession.TweenType.Rotate:
            {
                Transform trans = target.transform;
                // The three Euler angles are interpolated as plain numbers and written each
                // update. A linear 0 to 180 on Y therefore passes 90 at the midpoint and never
                // takes a shorter wrapped path.
                tween = LeanTween.value(target, (r) => trans.eulerAngles = r, from, to, duration);
            }
            break;
            case TweenSession.TweenType.Scale:
                tween = LeanTween.scale(target, to, duration).setHint(hint).setFrom(from);
                break;
            case TweenSession.TweenType.LocalMove:
                tween = LeanTween.moveLocal(target, to, duration).setHint(hint).setFrom(from);
                break;
            case TweenSession.TweenType.LocalRotate:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (r) => trans.localEulerAngles = r, from, to, duration);
            }
            break;
            case TweenSession.TweenType.Color:
                tween = LeanTween.color(target, toColor, duration).setHint(hint).setFromColor(fromColor);
                break;
            case TweenSession.TweenType.ColorTarget:
                tween = LeanTween.value(target, (color) => {
                    // The Renderer is looked up on each update, and without one the tween only
                    // keeps time. Reading materials gives this renderer its own material
                    // instances.
                    Renderer renderer = target.GetComponent<Renderer>();
                    if (renderer != null)
                    {
                        foreach (Material mat in renderer.materials)
                        {
                            mat.SetColor(typeTarget, color);
                        }
                    }
                }, fromColor, toColor, duration);
                break;
            case TweenSession.TweenType.ColorAlpha:
                tween = LeanTween.alpha(target, toColor.a, duration).setHint(hint).setFrom(fromColor.a);
                break;
            // This case and every single-axis case below use from.x and to.x as their one value,
            // whatever the axis. A Y move from 0 to 5 is therefore set as from.x 0 and to.x 5.
            case TweenSession.TweenType.MoveX:
                tween = LeanTween.moveX(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.MoveY:
                tween = LeanTween.moveY(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.MoveZ:
                tween = LeanTween.moveZ(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.RotateX:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (v) => {
                    Vector3 temp = trans.eulerAngles;
                    // Sets this axis to the tweened angle; the other two keep their current
                    // values.
                    temp.x = v;
                    trans.eulerAngles = temp;
                }, from.x, to.x, duration);
            }
            break;
            case TweenSession.TweenType.RotateY:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (v) => {
                    Vector3 temp = trans.eulerAngles;
                    temp.y = v;
                    trans.eulerAngles = temp;
                }, from.x, to.x, duration);
            }
            break;
            case TweenSession.TweenType.RotateZ:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (v) => {
                    Vector3 temp = trans.eulerAngles;
                    temp.z = v;
                    trans.eulerAngles = temp;
                }, from.x, to.x, duration);
            }
            break;
            case TweenSession.TweenType.LocalMoveX:
                tween = LeanTween.moveLocalX(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.LocalMoveY:
                tween = LeanTween.moveLocalY(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.LocalMoveZ:
                tween = LeanTween.moveLocalZ(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.LocalRotateX:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (v) => {
                    Vector3 temp = trans.localEulerAngles;
                    temp.x = v;
                    trans.localEulerAngles = temp;
                }, from.x, to.x, duration);
            }
            break;
            case TweenSession.TweenType.LocalRotateY:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (v) => {
                    Vector3 temp = trans.localEulerAngles;
                    temp.y = v;
                    trans.localEulerAngles = temp;
                }, from.x, to.x, duration);
            }
            break;
            case TweenSession.TweenType.LocalRotateZ:
            {
                Transform trans = target.transform;
                tween = LeanTween.value(target, (v) => {
                    Vector3 temp = trans.localEulerAngles;
                    temp.z = v;
                    trans.localEulerAngles = temp;
                }, from.x, to.x, duration);
            }
            break;
            case TweenSession.TweenType.ScaleX:
                tween = LeanTween.scaleX(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.ScaleY:
                tween = LeanTween.scaleY(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.ScaleZ:
                tween = LeanTween.scaleZ(target, to.x, duration).setHint(hint).setFrom(from.x);
                break;
            case TweenSession.TweenType.ToggleActive:
            {
                bool enable = target.activeSelf;
                // The tween updates nothing itself. setOnCompleteOnRepeat makes every finished
                // pass flip the remembered state, so a looping toggle switches the object off, on,
                // off once per duration. With enableStart set, the object was activated just
                // above, so the first flip turns it off.
                tween = LeanTween.value(target, (x)=>{}, 0f, 1f, duration).setOnComplete(()=>{
                    target.SetActive(enable = !enable);
				}).setOnCompleteOnRepeat(true);
            }
            break;
            case TweenSession.TweenType.ToggleRenderer:
            {
                Renderer renderer = target.GetComponent<Renderer>();
                // Returning here leaves tweens unchanged, so this target is not counted for
                // OnFinished.
                if(!renderer)
                    return;

                bool enable = renderer.enabled;
                tween = LeanTween.value(target, (x)=>{}, 0f, 1f, duration).setOnComplete(()=>{
                    renderer.enabled = enable = !enable;
				}).setOnCompleteOnRepeat(true);
            }
            break;
			case TweenSession.TweenType.CanvasGroupAlpha:
				tween = LeanTween.alphaGroup(target, toColor.a, duration).setHint(hint).setFrom(fromColor.a);
				break;
            default: return;
        }

        if (isEvent)
        {
			// InitBlend records its start time now, before the delay is set, so blending is
			// measured from Play rather than from when a delayed tween begins to move.
			InitBlend(tween);

            // Example with delays {0.3, 0} and delay 0.1: target 0 waits 0.3, while target 1 and
            // any target at index 2 or above wait 0.1.
            if (isMultiDelay && idx < delays.Length)
            {
                if (delays[idx] > 0)
                {
                    tween.setDelay(delays[idx]);
                }
                else
                {
                    tween.setDelay(delay);
                }
            }
            else
            {
                tween.setDelay(delay);
            }

            if (easing == LeanTweenType.animationCurve)
            {
                tween.animationCurve = curve;
            }
            else
            {
                tween.setEase(easing);
            }

            // None copies loopCount straight onto the tween, LoopOnce ignores it, and Clamp and
            // PingPong pass it to LeanTween.
            switch (loopType)
            {
                case TweenSession.LoopType.None:
                    tween.loopCount = loopCount;
                    break;
                case TweenSession.LoopType.LoopOnce:
                    tween.setLoopOnce();
                    break;
                case TweenSession.LoopType.Clamp:
                    tween.setLoopClamp(loopCount).setLoopClamp();
                    break;
                case TweenSession.LoopType.PingPong:
                    tween.setLoopPingPong(loopCount);
                    break;
            }

            if (additiveCurve != null)
            {
                tween.setAdditiveCurve(additiveCurve);
            }

            // A completion callback already set by the type case, as the toggles set, runs first,
            // then the disableEnd deactivation, then the shared counter. disableEnd is copied
            // here, so PlayReverse restoring the field afterwards does not change tweens already
            // built.
            if (tween.onComplete != null || disableEnd)
            {
                var act         = tween.onComplete;
                var isDisabled  = disableEnd;
                tween.onComplete = () =>
                {
                    if (act != null)
                    {
                        act();
                    }
                    if (isDisabled)
                    {
                        target.SetActive(false);
                    }
					OnTweenComplete();
                };
            }
            else
            {
                tween.onComplete = OnTweenComplete;
            }
        }

        // Tweens are added even when isEvent is false, so the Init snap tweens stay in the list
        // until Play's Stop cancels them.
        tweens.Add(tween);
    }

    /// <summary>
    /// Swaps from and to, the two colors, and enableStart with disableEnd, then plays and swaps
    /// back. The run goes from end to start, activation and deactivation trade places, and the
    /// fields end as they were. Delay, easing and loop settings are not reversed.
    /// </summary>
    public void PlayReverse()
    {
        Vector3 originFrom = from;
        from = to;
        to = originFrom;
        Color originFromColor = fromColor;
        fromColor = toColor;
        toColor = originFromColor;
        bool originEnableStart = enableStart;
        enableStart = disableEnd;
        disableEnd = originEnableStart;

        Play();

        to = from;
        from = originFrom;
        toColor = fromColor;
        fromColor = originFromColor;
        disableEnd = enableStart;
        enableStart = originEnableStart;
    }

    public void Stop()
    {
        // An empty list returns at once and leaves _isStarted unchanged. Otherwise each tween is
        // cancelled by id and the list is emptied.
        if (tweens.Count == 0) { return; }

        for (int i = 0, max = tweens.Count; i < max; i++)
        {
            LeanTween.cancel(tweens[i].id);
        }

        tweens.Clear();
        _isStarted = false;
    }

	/// <summary>
	/// With three targets, the first two completions only raise completedCount. The third brings it
	/// to 3, equal to tweens.Count, and finishes the run, and _isCompleted then turns away any
	/// later call.
	/// </summary>
	private void OnTweenComplete()
	{
        // Every target's tween calls this; only the last of them to complete fires OnFinished and
        // clears the list, so until then Stop can still cancel the others.
        if (_isCompleted || ++completedCount < tweens.Count)
            return;

        _isCompleted = true;
		// Cleared first, so a listener that plays the session again keeps its new run.
		tweens.Clear();
		_isStarted = false;
		OnFinished.Invoke();
	}

    /// <summary>
    /// Works only on tweens already in the list, so tweens built by a later Play have no hook. A
    /// scale of 1 or more removes every onReplaceFloat, blend hooks included. Below 1, a hook is
    /// added only where none exists, so a tween still blending keeps its blend hook instead. At
    /// scale 0.5 a tweened 0.8 becomes 0.4.
    /// </summary>
    public void SetAlphaScale(float scale)
    {
        alphaScale = scale;
        for (int i = 0, max = tweens.Count; i < max; i++)
        {
            LTDescr tween = tweens[i];
            if (scale >= 1f)
                tween.onReplaceFloat = null;
            else if (tween.onReplaceFloat == null)
                tween.onReplaceFloat = (val) => Mathf.Min(val * alphaScale, 1f);
        }
    }

	/// <summary>
	/// For the move types, Rotate, LocalRotate and Scale, this captures the target's current value
	/// so the first blendTime seconds ease from where the object is toward the tween's value
	/// instead of jumping to from. Other types, or a blendTime of 0, get no hook.
	/// </summary>
	private void InitBlend(LTDescr lt)
	{
        if (blendTime == 0)
            return;

		Vector3 vect = Vector3.zero;

		switch(type) 
        {
		    case TweenSession.TweenType.Move : vect = lt.trans.position; break;
		    case TweenSession.TweenType.Rotate : vect = lt.trans.eulerAngles; break;
		    case TweenSession.TweenType.Scale : vect = lt.trans.localScale; break;
		    case TweenSession.TweenType.LocalMove : vect = lt.trans.localPosition; break;
		    case TweenSession.TweenType.LocalRotate : vect = lt.trans.localEulerAngles; break;
            case TweenSession.TweenType.MoveX : vect.x = lt.trans.position.x; break;
            case TweenSession.TweenType.MoveY : vect.x = lt.trans.position.y; break;
            case TweenSession.TweenType.MoveZ : vect.x = lt.trans.position.z; break;
		    case TweenSession.TweenType.LocalMoveX : vect.x = lt.trans.localPosition.x; break;
		    case TweenSession.TweenType.LocalMoveY : vect.x = lt.trans.localPosition.y; break;
		    case TweenSession.TweenType.LocalMoveZ : vect.x = lt.trans.localPosition.z; break;
		    default : return;
		}

		float startTime = Time.time;
		float blend = blendTime;
		
        switch (type) 
        {
		    case TweenSession.TweenType.Move :
		    case TweenSession.TweenType.LocalMove :
		    case TweenSession.TweenType.Rotate :
		    case TweenSession.TweenType.LocalRotate :
		    case TweenSession.TweenType.Scale : 
            {
				// factor is elapsed time divided by blendTime. With blendTime 0.1, the output 0.05
				// s after Play is halfway between the captured value and the tweened one; from 0.1
				// s on, the hook clears itself and values pass straight through.
				lt.onReplaceVector3 = (val) => {
                    float factor = (Time.time - startTime) / blend;
                    if (factor < 1)
                    {
                        return Vector3.Lerp(vect, val, factor);
                    }

                    lt.onReplaceVector3 = null;
                    return val;
	            };
			    break;
            }
			case TweenSession.TweenType.MoveX : 
		    case TweenSession.TweenType.MoveY : 
		    case TweenSession.TweenType.MoveZ : 
		    case TweenSession.TweenType.LocalMoveX : 
		    case TweenSession.TweenType.LocalMoveY : 
		    case TweenSession.TweenType.LocalMoveZ : 
			case TweenSession.TweenType.RotateX : 
		    case TweenSession.TweenType.RotateY : 
		    case TweenSession.TweenType.RotateZ : 
		    case TweenSession.TweenType.LocalRotateX : 
		    case TweenSession.TweenType.LocalRotateY : 
		    case TweenSession.TweenType.LocalRotateZ : 
            {
				lt.onReplaceFloat = (val) => {
                    float factor = (Time.time - startTime) / blend;
                    if (factor < 1)
                    {
                        return Mathf.Lerp(vect.x, val, factor);
                    }

                    lt.onReplaceFloat = null;
					return val;
	            };
			    break;
            }
 		}
	}

    public override string ToString()
    {
        return name;
    }
}
