// Stand-in for the LeanTween plug-in (LeanTween, LTDescr, LeanTweenType): a small tween engine run on the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static LeanTweenType;

public enum LeanTweenType
{
    notInUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
    easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc,
    easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
    easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve
}

public class LTDescr
{
    public int id;
    public Transform trans;
    public Action onComplete;
    public int loopCount;
    public AnimationCurve animationCurve;
    public Func<float, float> onReplaceFloat;
    public Func<Vector3, Vector3> onReplaceVector3;

    internal GameObject _go;
    internal bool _hasGo, _hasFrom, _done;
    internal float _time;
    internal readonly float[] _from = new float[4], _to = new float[4], _v = new float[4];
    internal Action _read, _apply;
    private Action _onStart;
    private bool _started, _onCompleteOnRepeat, _ignoreTimeScale;
    private float _passed, _delay, _dir = 1;
    private LeanTweenType _ease = linear, _loopType = once;
    private AnimationCurve _additive;
    private UnityEngine.Object _hint;

    public LTDescr setEase(LeanTweenType ease) { _ease = ease; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnStart(Action onStart) { _onStart = onStart; return this; }
    public LTDescr setOnCompleteOnRepeat(bool isOn) { _onCompleteOnRepeat = isOn; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { _ignoreTimeScale = useUnScaledTime; return this; }
    public LTDescr setDelay(float delay) { _delay = delay; return this; }
    public LTDescr setHint(UnityEngine.Object hint) { _hint = hint; return this; }
    public LTDescr setAdditiveCurve(AnimationCurve curve) { _additive = curve; return this; }
    public LTDescr setLoopOnce() { _loopType = once; return this; }
    public LTDescr setLoopType(LeanTweenType loopType) { _loopType = loopType; return this; }
    public LTDescr setLoopClamp() { _loopType = clamp; if (loopCount == 0) loopCount = -1; return this; }
    public LTDescr setLoopClamp(int loops) { _loopType = clamp; loopCount = loops; return this; }
    public LTDescr setLoopPingPong(int loops) { _loopType = pingPong; loopCount = loops == -1 ? loops : loops * 2; return this; }

    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        if ((repeat > 1 || repeat < 0) && _loopType == once) _loopType = clamp;
        return this;
    }

    public LTDescr setFrom(float from) { _from[0] = from; _hasFrom = true; return this; }
    public LTDescr setFrom(Vector3 from) { _from[0] = from.x; _from[1] = from.y; _from[2] = from.z; _hasFrom = true; return this; }
    public LTDescr setFromColor(Color from) { _from[0] = from.r; _from[1] = from.g; _from[2] = from.b; _from[3] = from.a; _hasFrom = true; return this; }

    public void cancel() => cancel(false);

    public void cancel(bool callComplete)
    {
        if (_done) return;
        LeanTween.Remove(this);
        if (callComplete) onComplete?.Invoke();
    }

    internal float F()
    {
        var r = onReplaceFloat;
        return r != null ? r(_v[0]) : _v[0];
    }

    internal Vector3 V3()
    {
        var v = new Vector3(_v[0], _v[1], _v[2]);
        var r = onReplaceVector3;
        return r != null ? r(v) : v;
    }

    internal Color C() => new Color(_v[0], _v[1], _v[2], _v[3]);

    // One frame of this tween; returns true once it is finished or its object is gone.
    internal bool Tick()
    {
        if (_hasGo && _go == null) return true;
        float dt = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delay > 0) { _delay -= dt; return false; }
        if (!_started)
        {
            _started = true;
            _read?.Invoke();
            _onStart?.Invoke();
        }
        _passed += dt * _dir;
        // A small tolerance keeps summed frame times from costing an extra frame.
        bool end = _dir > 0 ? _passed >= _time - 1e-4f : _passed <= 1e-4f;
        float ratio = end ? (_dir > 0 ? 1 : 0) : Math.Clamp(_passed / _time, 0f, 1f);
        float e = animationCurve != null ? animationCurve.Evaluate(ratio) : LeanTween.Ease(_ease, ratio);
        float add = _additive != null ? _additive.Evaluate(ratio) : 0;
        for (int i = 0; i < 4; i++) _v[i] = _from[i] + (_to[i] - _from[i]) * e + add;
        _apply?.Invoke();
        if (!end) return false;
        if (_loopType == once || loopCount == 1)
        {
            _done = true;
            onComplete?.Invoke();
            return true;
        }
        if ((loopCount < 0 && _apply == null) || _onCompleteOnRepeat) onComplete?.Invoke();
        if (loopCount >= 1) loopCount--;
        if (_loopType == pingPong) _dir = -_dir;
        else _passed = 0;
        return false;
    }
}

public static class LeanTween
{
    private sealed class Host : MonoBehaviour
    {
        private void Update() => LeanTween.Update();
    }

    /// <summary>
    /// This list is unbounded here; LeanTween itself holds a fixed number of tween slots set by
    /// init and logs an error when they run out.
    /// </summary>
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static Host _host;
    private static int _lastId;

    private static readonly Func<Transform, Vector3> Pos = t => t.position, LocalPos = t => t.localPosition, Scale = t => t.localScale;
    private static readonly Action<Transform, Vector3> SetPos = (t, v) => t.position = v, SetLocalPos = (t, v) => t.localPosition = v, SetScale = (t, v) => t.localScale = v;

    private static void Update()
    {
        foreach (var d in _tweens.ToArray())
        {
            if (!d._done && d.Tick()) Remove(d);
        }
    }

    internal static void Remove(LTDescr d)
    {
        d._done = true;
        _tweens.Remove(d);
    }

    private static LTDescr Push(GameObject go, float time)
    {
        // The host is gone after the engine was reset: its tweens belonged to the old objects.
        if (_host == null)
        {
            _tweens.Clear();
            var hostObject = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(hostObject);
            _host = hostObject.AddComponent<Host>();
        }
        var d = new LTDescr { id = ++_lastId, _go = go, _hasGo = !ReferenceEquals(go, null), trans = go != null ? go.transform : null, _time = time };
        _tweens.Add(d);
        return d;
    }

    private static LTDescr Float(GameObject go, float to, float time, Func<Transform, float> get, Action<Transform, float> set)
    {
        var d = Push(go, time);
        d._to[0] = to;
        d._read = () => { if (!d._hasFrom) d._from[0] = get(d.trans); };
        d._apply = () => set(d.trans, d.F());
        return d;
    }

    private static LTDescr Vector(GameObject go, Vector3 to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
    {
        var d = Push(go, time);
        d._to[0] = to.x; d._to[1] = to.y; d._to[2] = to.z;
        d._read = () => { if (!d._hasFrom) d.setFrom(get(d.trans)); };
        d._apply = () => set(d.trans, d.V3());
        return d;
    }

    private static LTDescr Axis(GameObject go, int axis, float to, float time, Func<Transform, Vector3> get, Action<Transform, Vector3> set)
    {
        return Float(go, to, time, t => At(get(t), axis), (t, f) => set(t, With(get(t), axis, f)));
    }

    private static float At(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

    private static Vector3 With(Vector3 v, int axis, float f)
    {
        if (axis == 0) v.x = f;
        else if (axis == 1) v.y = f;
        else v.z = f;
        return v;
    }

    // The colour a fade or colour tween drives: a UI Graphic's, else a SpriteRenderer's, else the renderer's material.
    private static void ColorOf(GameObject go, out Func<Color> get, out Action<Color> set)
    {
        var graphic = go.GetComponent<Graphic>();
        var sprite = go.GetComponent<SpriteRenderer>();
        var renderer = go.GetComponent<Renderer>();
        if (graphic != null) { get = () => graphic.color; set = c => graphic.color = c; }
        else if (sprite != null) { get = () => sprite.color; set = c => sprite.color = c; }
        else if (renderer != null) { get = () => renderer.material.color; set = c => renderer.material.color = c; }
        else { get = null; set = null; }
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        if (gameObject.GetComponent<Graphic>() == null && gameObject.GetComponent<CanvasGroup>() != null) return alphaGroup(gameObject, to, time);
        ColorOf(gameObject, out var get, out var set);
        return Float(gameObject, to, time, t => get != null ? get().a : to, (t, a) =>
        {
            if (set == null) return;
            var c = get();
            c.a = a;
            set(c);
        });
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time) => alpha(rectTransform.gameObject, to, time);

    public static LTDescr alphaGroup(GameObject gameObject, float to, float time)
    {
        var group = gameObject.GetComponent<CanvasGroup>();
        return Float(gameObject, to, time, t => group != null ? group.alpha : to, (t, a) => { if (group != null) group.alpha = a; });
    }

    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        ColorOf(gameObject, out var get, out var set);
        var d = Push(gameObject, time);
        d._to[0] = to.r; d._to[1] = to.g; d._to[2] = to.b; d._to[3] = to.a;
        d._read = () => { if (!d._hasFrom) d.setFromColor(get != null ? get() : to); };
        d._apply = () => set?.Invoke(d.C());
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) => delayedCall(null, delayTime, callback);

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) => Push(gameObject, delayTime).setOnComplete(callback);

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) => Vector(gameObject, to, time, Pos, SetPos);
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) => Vector(gameObject, to, time, LocalPos, SetLocalPos);
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Vector(gameObject, to, time, Scale, SetScale);
    public static LTDescr moveX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, to, time, Pos, SetPos);
    public static LTDescr moveY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, to, time, Pos, SetPos);
    public static LTDescr moveZ(GameObject gameObject, float to, float time) => Axis(gameObject, 2, to, time, Pos, SetPos);
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, to, time, LocalPos, SetLocalPos);
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, to, time, LocalPos, SetLocalPos);
    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) => Axis(gameObject, 2, to, time, LocalPos, SetLocalPos);
    public static LTDescr scaleX(GameObject gameObject, float to, float time) => Axis(gameObject, 0, to, time, Scale, SetScale);
    public static LTDescr scaleY(GameObject gameObject, float to, float time) => Axis(gameObject, 1, to, time, Scale, SetScale);
    public static LTDescr scaleZ(GameObject gameObject, float to, float time) => Axis(gameObject, 2, to, time, Scale, SetScale);

    // Turns the shorter way to each target angle.
    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        var d = Vector(gameObject, to, time, t => t.localEulerAngles, (t, v) => t.localEulerAngles = v);
        var read = d._read;
        d._read = () =>
        {
            read();
            for (int i = 0; i < 3; i++)
            {
                float diff = (d._to[i] - d._from[i]) % 360f;
                d._to[i] = d._from[i] + (diff > 180f ? diff - 360f : diff < -180f ? diff + 360f : diff);
            }
        };
        return d;
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Vector3 start = Vector3.zero;
        var d = Push(gameObject, time).setFrom(0f);
        d._to[0] = add;
        d._read = () => start = d.trans.localEulerAngles;
        d._apply = () => d.trans.localEulerAngles = start + axis * d.F();
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        Float(gameObject, to, time, null, (t, f) => callOnUpdate(f)).setFrom(from);

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time) =>
        Vector(gameObject, to, time, null, (t, v) => callOnUpdate(v)).setFrom(from);

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        var d = Push(gameObject, time).setFromColor(from);
        d._to[0] = to.r; d._to[1] = to.g; d._to[2] = to.b; d._to[3] = to.a;
        d._apply = () => callOnUpdate(d.C());
        return d;
    }

    // Shows each sprite on the Image for frameTime seconds.
    public static LTDescr play(RectTransform rectTransform, Sprite[] sprites, float frameTime)
    {
        var image = rectTransform.GetComponent<Image>();
        int count = sprites != null ? sprites.Length : 0;
        var d = Push(rectTransform.gameObject, frameTime * count).setFrom(0f).setRepeat(-1);
        d._to[0] = count;
        d._apply = () => { if (image != null && count > 0) image.sprite = sprites[Math.Min((int)d._v[0], count - 1)]; };
        return d;
    }

    public static void cancel(int uniqueId)
    {
        var d = _tweens.Find(t => t.id == uniqueId);
        if (d != null) Remove(d);
    }

    // Cancels the tween held in the field, if any, and clears the field.
    public static void Clear(ref LTDescr tween, bool callComplete = false)
    {
        var d = tween;
        tween = null;
        d?.cancel(callComplete);
    }

    // Penner's easing equations over a 0..1 ratio.
    internal static float Ease(LeanTweenType ease, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f, c4 = 2f * MathF.PI / 3f, c5 = 2f * MathF.PI / 4.5f, pi = MathF.PI;
        switch (ease)
        {
            case easeInQuad: return In(t, 2);
            case easeOutQuad: return Out(t, 2);
            case easeInOutQuad: return InOut(t, 2);
            case easeInCubic: return In(t, 3);
            case easeOutCubic: return Out(t, 3);
            case easeInOutCubic: return InOut(t, 3);
            case easeInQuart: return In(t, 4);
            case easeOutQuart: return Out(t, 4);
            case easeInOutQuart: return InOut(t, 4);
            case easeInQuint: return In(t, 5);
            case easeOutQuint: return Out(t, 5);
            case easeInOutQuint: return InOut(t, 5);
            case easeInSine: return 1f - MathF.Cos(t * pi / 2f);
            case easeOutSine: return MathF.Sin(t * pi / 2f);
            case easeInOutSine: return -(MathF.Cos(pi * t) - 1f) / 2f;
            case easeInExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * t - 10);
            case easeOutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
            case easeInOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, -20 * t + 10)) / 2;
            case easeInCirc: return 1 - MathF.Sqrt(1 - t * t);
            case easeOutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
            case easeInOutCirc: return t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2;
            case easeInBounce: return 1 - Bounce(1 - t);
            case easeOutBounce: return Bounce(t);
            case easeInOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
            case easeInBack: return c3 * t * t * t - c1 * t * t;
            case easeOutBack: return 1 + c3 * MathF.Pow(t - 1, 3) + c1 * MathF.Pow(t - 1, 2);
            case easeInOutBack: return t < 0.5f ? 4 * t * t * ((c2 + 1) * 2 * t - c2) / 2 : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (2 * t - 2) + c2) + 2) / 2;
            case easeInElastic: return t <= 0 ? 0 : t >= 1 ? 1 : -MathF.Pow(2, 10 * t - 10) * MathF.Sin((10 * t - 10.75f) * c4);
            case easeOutElastic: return t <= 0 ? 0 : t >= 1 ? 1 : MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - 0.75f) * c4) + 1;
            case easeInOutElastic:
                return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? -(MathF.Pow(2, 20 * t - 10) * MathF.Sin((20 * t - 11.125f) * c5)) / 2
                    : MathF.Pow(2, -20 * t + 10) * MathF.Sin((20 * t - 11.125f) * c5) / 2 + 1;
            case easeSpring: return (MathF.Sin(t * pi * (0.2f + 2.5f * t * t * t)) * MathF.Pow(1 - t, 2.2f) + t) * (1 + 1.2f * (1 - t));
            // Shake and punch swing about the start value and settle back on it.
            case easeShake: return MathF.Sin(t * pi * 6) * (1 - t);
            case punch: return MathF.Sin(t * pi * 3) * (1 - t);
            default: return t;
        }
    }

    private static float In(float t, int p) => MathF.Pow(t, p);
    private static float Out(float t, int p) => 1 - MathF.Pow(1 - t, p);
    private static float InOut(float t, int p) => t < 0.5f ? MathF.Pow(2, p - 1) * MathF.Pow(t, p) : 1 - MathF.Pow(2 - 2 * t, p) / 2;

    private static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1 / d) return n * t * t;
        if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
        if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
        return n * (t -= 2.625f / d) * t + 0.984375f;
    }
}
