/*
 * Drives the project's tween, animation and UI helper components through a simulated engine clock
 * and checks what they visibly do. Each test calls GameRun.Start, builds bare GameObjects and
 * attaches the component under test with Make, which writes its serialized fields before Awake
 * runs. It then moves time forward with EngineHost.Run or RunFrame and reads transforms, colours,
 * texts and active flags. Shared helpers compare vectors by distance and angles by signed
 * difference, so Euler angles that wrap past 360 still compare. Several tests set Time.timeScale
 * to zero to show that an effect runs on unscaled time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AS;
using AS.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The tests share engine-wide state such as the current scene, Time.timeScale and singletons, so
/// each one begins with GameRun.Start before it creates any objects.
/// </summary>
public class EffectsTests
{
    /// <summary>A component whose inspector fields are set before Awake, as a scene build does.</summary>
    internal static T Make<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // The object is switched off while the component is added, so Awake does not run yet.
        // Unity defers Awake on an inactive object's components until the object first becomes
        // active.
        bool active = go.activeSelf;
        go.SetActive(false);
        // An existing component of the type is reused, so a second Make on the same object
        // rewrites fields on that instance instead of adding another one.
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        foreach (var (field, value) in fields) Scenes.Set(c, field, value);
        // Restoring the earlier active state is what runs Awake and OnEnable, with the fields
        // already set. An object that started inactive stays inactive, and its component does not
        // wake.
        go.SetActive(active);
        return c;
    }

    /// <summary>
    /// Puts the component on a new object named after its type. New objects start active, so the
    /// component wakes before Make returns.
    /// </summary>
    internal static T Make<T>(params (string field, object value)[] fields) where T : Component => Make<T>(new GameObject(typeof(T).Name), fields);

    /// <summary>
    /// Compares by Euclidean distance rather than axis by axis, so the 1e-3 tolerance limits the
    /// combined error of all three axes.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    /// <summary>
    /// Plain Euclidean distance; for example, (0,0,0) to (3,4,0) gives 5.
    /// </summary>
    internal static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

    // The signed difference of two angles in degrees, in (-180, 180].
    static float Turn(float from, float to) => (float)Math.IEEERemainder(to - from, 360);

    /// <summary>
    /// Read from the scene controller on every use, so it always reflects whichever scene the last
    /// GameRun.Start loaded.
    /// </summary>
    static SceneBase CurrentScene => GameManager.SceneCtr.GetScene<SceneBase>();

    // --- Tweens ---

    [Fact]
    public void PopUpOpensAndClosesOnUnscaledTime()
    {
        GameRun.Start();
        // With time frozen, both tweens still reach their ends, which shows they advance on
        // unscaled time.
        Time.timeScale = 0f;
        var group = new GameObject("UIGroup");
        // The group and its background both start inactive. OpenPopUpTween must switch the group
        // on at once, starting from a scale of zero.
        group.SetActive(false);
        var bg = new GameObject("BG").AddComponent<Image>();
        bg.gameObject.SetActive(false);
        int opened = 0, closed = 0;

        // The completion counters show that each callback runs exactly once when its tween ends.
        TweenAnimationUtility.OpenPopUpTween(group, bg, 0, () => opened++);
        Assert.True(group.activeSelf);
        Assert.Equal(Vector3.zero, group.transform.localScale);
        EngineHost.Run(0.2f);
        Assert.Equal(Vector3.one, group.transform.localScale);
        // By the end of the open tween the background has faded in to an alpha of 0.6.
        Assert.Equal(0.6f, bg.color.a, 3);
        Assert.Equal(1, opened);

        // Closing hides the group at once. The background keeps fading and is switched off only
        // after its alpha reaches zero.
        TweenAnimationUtility.ClosePopUpTween(group, bg, 0, () => closed++);
        Assert.False(group.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(bg.gameObject.activeSelf);
        Assert.Equal(0f, bg.color.a, 3);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void ClockHandTurnsThenWobblesBackToItsAngle()
    {
        GameRun.Start();
        Time.timeScale = 0f;
        var hand = new GameObject("Hand");
        // The hand swings to -45 degrees within 0.2 s, then overshoots and settles back.
        TweenAnimationUtility.ClockRotateTween(hand);
        EngineHost.Run(0.2f);
        // Turn is needed because localEulerAngles reports -45 as 315. For example, Turn(315, -45)
        // is IEEERemainder(-360, 360), which is 0.
        Assert.Equal(0f, Turn(hand.transform.localEulerAngles.z, -45f), 2);
        var wobble = new List<float>();
        // Twenty single frames sample the wobble. Its lowest point must lie 1 to 5 degrees beyond
        // -45, and its highest point must come back to -45 without passing it.
        for (int i = 0; i < 20; i++)
        {
            EngineHost.RunFrame();
            wobble.Add(Turn(-45f, hand.transform.localEulerAngles.z));
        }
        Assert.InRange(wobble.Min(), -5.01f, -1f);
        Assert.InRange(wobble.Max(), -0.01f, 0.01f);
        // Half a second later the hand must be resting on -45 again.
        EngineHost.Run(0.5f);
        Assert.Equal(0f, Turn(hand.transform.localEulerAngles.z, -45f), 2);
    }

    /// <summary>
    /// Builds a half-second session with no blend, empty curves, an empty target list and an empty
    /// delay array, and lets the caller adjust it. It then attaches a _base_tween carrying that
    /// session. When playOnAwake is true, OnStart has already fired by the time this returns.
    /// </summary>
    static _base_tween MakeTween(GameObject go, TweenSession.TweenType type, Action<TweenerSession> setup = null, bool playOnAwake = true)
    {
        var session = new TweenerSession { type = type, duration = 0.5f, blendTime = 0f, curve = new AnimationCurve(), additiveCurve = new AnimationCurve(), targets = new List<GameObject>(), delays = new float[0] };
        // The setup callback runs before the component exists, so every change it makes is in
        // place when the component wakes.
        setup?.Invoke(session);
        return Make<_base_tween>(go, ("session", session), ("playOnAwake", playOnAwake));
    }

    [Fact]
    public void BaseTweenMovesAfterItsDelayAndFinishesOnce()
    {
        GameRun.Start();
        var go = new GameObject("Moving");
        go.transform.position = new Vector3(5, 5, 5);
        int started = 0, finished = 0;
        // Moves from (5,5,5) to (1,1,1) over 0.5 s, after a 0.2 s delay and with a 0.1 s blend.
        var tween = MakeTween(go, TweenSession.TweenType.Move, s =>
        {
            s.to = Vector3.one;
            s.delay = 0.2f;
            s.blendTime = 0.1f;
            s.OnStart.AddListener(() => started++);
            s.OnFinished.AddListener(() => finished++);
        });
        // OnStart fires as soon as play begins, before the delay has run out.
        Assert.Equal(1, started);
        // At 0.15 s the 0.2 s delay is still running, so the object has not moved yet.
        EngineHost.Run(0.15f);
        Near(new Vector3(5, 5, 5), go.transform.position);
        EngineHost.Run(0.3f);
        Assert.InRange(go.transform.position.x, 0.1f, 0.9f);
        // By 0.75 s the 0.2 s delay and the 0.5 s move have both passed, so the object sits on its
        // target and OnFinished has fired once.
        EngineHost.Run(0.3f);
        Near(Vector3.one, go.transform.position);
        Assert.Equal(1, finished);

        // Playing again fires OnStart a second time. Stopping at 0.45 s, before the delayed move
        // can end, freezes the position, and OnFinished never fires for this run.
        tween.Play();
        EngineHost.Run(0.45f);
        tween.Stop();
        var stopped = go.transform.position;
        EngineHost.Run(0.5f);
        Assert.Equal(stopped, go.transform.position);
        Assert.Equal(1, finished);
        Assert.Equal(2, started);
    }

    [Fact]
    public void EachTweenTypeEndsOnItsTarget()
    {
        GameRun.Start();
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        // Each object below gets one tween type with the half-second default. They all start
        // together, so after 0.6 s every one must sit on its end value.
        MakeTween(sprite.gameObject, TweenSession.TweenType.Color, s => { s.fromColor = Color.white; s.toColor = new Color(1, 0, 0, 1); });
        var image = new GameObject("Image").AddComponent<Image>();
        MakeTween(image.gameObject, TweenSession.TweenType.ColorAlpha, s => { s.fromColor = Color.white; s.toColor = new Color(1, 1, 1, 0.25f); });
        var group = new GameObject("Group").AddComponent<CanvasGroup>();
        MakeTween(group.gameObject, TweenSession.TweenType.CanvasGroupAlpha, s => { s.fromColor = Color.white; s.toColor = new Color(0, 0, 0, 0); });
        var rotate = new GameObject("Rotate");
        MakeTween(rotate, TweenSession.TweenType.LocalRotate, s => s.to = new Vector3(0, 0, 90));
        var scale = new GameObject("Scale");
        // ScaleY takes its start and end from the x components of from and to, so y is expected to
        // go from 1 to 3.
        MakeTween(scale, TweenSession.TweenType.ScaleY, s => { s.from = new Vector3(1, 0, 0); s.to = new Vector3(3, 0, 0); });
        var rotateX = new GameObject("RotateX");
        MakeTween(rotateX, TweenSession.TweenType.RotateX, s => s.to = new Vector3(90, 0, 0));
        var rotateZ = new GameObject("LocalRotateZ");
        // LocalRotateZ also reads the x component of to, so z is expected to end on 45 degrees.
        MakeTween(rotateZ, TweenSession.TweenType.LocalRotateZ, s => s.to = new Vector3(45, 0, 0));
        var moveX = new GameObject("LocalMoveX");
        MakeTween(moveX, TweenSession.TweenType.LocalMoveX, s => s.to = new Vector3(4, 0, 0));
        var eased = new GameObject("Eased");
        // With easeInQuad, progress is t squared. At 0.25 s, half the duration, y is 2 × 0.5² =
        // 0.5, which the next check brackets between 0.4 and 0.6. A linear move would be at 1.
        MakeTween(eased, TweenSession.TweenType.LocalMoveY, s => { s.to = new Vector3(2, 0, 0); s.easing = LeanTweenType.easeInQuad; });

        EngineHost.Run(0.25f);
        Assert.InRange(eased.transform.localPosition.y, 0.4f, 0.6f);
        EngineHost.Run(0.35f);
        Assert.Equal(new Color(1, 0, 0, 1), sprite.color);
        Assert.Equal(0.25f, image.color.a, 3);
        Assert.Equal(0f, group.alpha, 3);
        Assert.Equal(90f, rotate.transform.localEulerAngles.z, 2);
        // RotateX is checked in world angles and the others in local space. None of these objects
        // has a parent, so world and local agree.
        Assert.Equal(90f, rotateX.transform.eulerAngles.x, 2);
        Assert.Equal(45f, rotateZ.transform.localEulerAngles.z, 2);
        Assert.Equal(3f, scale.transform.localScale.y, 3);
        Assert.Equal(4f, moveX.transform.localPosition.x, 3);
        Assert.Equal(2f, eased.transform.localPosition.y, 3);
    }

    [Fact]
    public void TweenSessionOptions()
    {
        GameRun.Start();
        // PingPong once with disableEnd: out and back, then each target switches itself off; OnFinished fires once, after the last.
        var a = new GameObject("A");
        var b = new GameObject("B");
        int finished = 0;
        // Target a starts at once and b after 0.25 s. Each moves out to x = 2 in 0.5 s and back in
        // another 0.5 s.
        MakeTween(new GameObject("Owner"), TweenSession.TweenType.LocalMoveX, s =>
        {
            s.targets = new List<GameObject> { a, b };
            s.to = new Vector3(2, 0, 0);
            s.loopType = TweenSession.LoopType.PingPong;
            s.loopCount = 1;
            s.disableEnd = true;
            s.isMultiDelay = true;
            s.delays = new[] { 0f, 0.25f };
            s.OnFinished.AddListener(() => finished++);
        });
        // At 0.5 s target a has reached the far end of its first leg.
        EngineHost.Run(0.5f);
        Assert.Equal(2f, a.transform.localPosition.x, 3);
        // At 1.05 s target a is back at 0 and switched off. Target b, started 0.25 s later, is
        // still on, and OnFinished has not fired.
        EngineHost.Run(0.55f);
        Assert.Equal(0f, a.transform.localPosition.x, 3);
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);
        Assert.Equal(0, finished);
        // Target b's round trip ends at 0.25 + 1.0 = 1.25 s, so by 1.35 s it is off and the single
        // OnFinished has followed it.
        EngineHost.Run(0.3f);
        Assert.False(b.activeSelf);
        Assert.Equal(1, finished);

        // Stop after the first target has finished still stops the later one.
        var late = new GameObject("Late");
        // Early runs from 0 to 0.5 s. Late waits 0.5 s, so at 0.6 s it is mid-move when Stop is
        // called, after Early has already finished.
        var pair = MakeTween(new GameObject("Pair"), TweenSession.TweenType.LocalMoveX, s =>
        {
            s.targets = new List<GameObject> { new GameObject("Early"), late };
            s.to = new Vector3(2, 0, 0);
            s.isMultiDelay = true;
            s.delays = new[] { 0f, 0.5f };
        });
        EngineHost.Run(0.6f);
        pair.Stop();
        float held = late.transform.localPosition.x;
        EngineHost.Run(0.5f);
        Assert.Equal(held, late.transform.localPosition.x);

        // A listener that plays the session again keeps the new run.
        TweenerSession again = null;
        // again captures the session so the OnFinished listener can call Play on it. After 0.6 s
        // the first run has ended, and the restart must leave _isStarted set.
        MakeTween(new GameObject("Again"), TweenSession.TweenType.LocalMoveX, s =>
        {
            again = s;
            s.to = new Vector3(2, 0, 0);
            s.OnFinished.AddListener(() => again.Play());
        });
        EngineHost.Run(0.6f);
        Assert.True(again._isStarted);

        // fromOnAwake snaps to from before any Play; enableStart activates the target.
        var snap = new GameObject("Snap");
        snap.transform.localScale = new Vector3(5, 5, 5);
        var target = new GameObject("Target");
        target.SetActive(false);
        // playOnAwake is false, so waking only applies fromOnAwake, which snaps the scale from
        // (5,5,5) to from.
        var tween = MakeTween(snap, TweenSession.TweenType.Scale, s => { s.from = new Vector3(2, 2, 2); s.to = Vector3.one; s.fromOnAwake = true; }, false);
        EngineHost.RunFrame();
        Near(new Vector3(2, 2, 2), snap.transform.localScale);
        // The extra target and enableStart are added after waking. Play must switch the inactive
        // target on before it returns.
        tween.session.targets.Add(target);
        tween.session.enableStart = true;
        tween.Play();
        Assert.True(target.activeSelf);

        // ToggleActive flips the object on each loop.
        var blink = new GameObject("Blink");
        // Three 0.2 s loops in Clamp mode. Sampling after each loop shows the active flag
        // alternating, starting from on, so the first flip turns it off.
        MakeTween(new GameObject("Blinker"), TweenSession.TweenType.ToggleActive, s =>
        {
            s.targets.Add(blink);
            s.duration = 0.2f;
            s.loopType = TweenSession.LoopType.Clamp;
            s.loopCount = 3;
        });
        var states = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            EngineHost.Run(0.2f);
            states.Add(blink.activeSelf);
        }
        Assert.Equal(new[] { false, true, false }, states);

    }

    [Fact]
    public void BlendHookClearsItselfSoAlphaScaleApplies()
    {
        GameRun.Start();
        var go = new GameObject("Fader");
        // A one-second move to x = 1 with a 0.1 s blend.
        var tween = MakeTween(go, TweenSession.TweenType.LocalMoveX, s => { s.to = new Vector3(1, 0, 0); s.duration = 1f; s.blendTime = 0.1f; });
        EngineHost.Run(0.3f);
        // The alpha scale is set part-way through the move, after the blend has ended. It must
        // still take effect, halving the final position to 0.5.
        tween.session.SetAlphaScale(0.5f);
        EngineHost.Run(0.8f);
        Assert.Equal(0.5f, go.transform.localPosition.x, 3);
    }

    // --- Slide in / out ---

    static AppearDisappearMoveObject MakeSlider(bool startDisAppear, GameObject direct)
    {
        // The shown position is (10,20,0), and the hidden offset (0,-300,0) is added to it, so the
        // hidden place is (10,-280,0).
        var go = new GameObject("Slider");
        go.transform.localPosition = new Vector3(10, 20, 0);
        // _startDisAppear decides which place the slider wakes in. direct is the one object
        // switched on and off together with it.
        return Make<AppearDisappearMoveObject>(go,
            ("_disAppearPosition", new Vector3(0, -300, 0)),
            ("_defaultMoveTime", 0.2f),
            ("_startDisAppear", startDisAppear),
            ("_directOnOffObj", new[] { direct }));
    }

    [Fact]
    public void HudObjectSlidesInAndOut()
    {
        GameRun.Start();
        // The scene's private _appearDisappearList is read by reflection, to check that showing
        // registers the slider and hiding removes it.
        var list = GameRun.Field<System.Collections.IList>(CurrentScene, "_appearDisappearList");
        var direct = new GameObject("Direct");
        direct.SetActive(false);
        var slider = MakeSlider(true, direct);
        // After one frame the hidden-start slider sits at its hidden place and reports that it is
        // not shown.
        EngineHost.RunFrame();
        Near(new Vector3(10, -280, 0), slider.transform.localPosition);
        Assert.False(slider.IsAppear);

        int done = 0;
        // The slider still holds its hidden place after 0.1 s and reaches (10,20,0) by 0.35 s.
        // That fits a 0.1 s wait followed by the 0.2 s default move. direct switches on at once,
        // and the callback runs once.
        slider.AppearAction(-1, 0.1f, () => done++);
        Assert.True(direct.activeSelf);
        Assert.Contains(slider, list.Cast<object>());
        EngineHost.Run(0.1f);
        Near(new Vector3(10, -280, 0), slider.transform.localPosition);
        EngineHost.Run(0.25f);
        Near(new Vector3(10, 20, 0), slider.transform.localPosition);
        Assert.False(slider.IsAction);
        Assert.Equal(1, done);

        // Calling AppearAction again while the slider is already shown does not run the new
        // callback, so done stays at 1.
        slider.AppearAction(-1, 0, () => done++);
        EngineHost.Run(0.3f);
        Assert.Equal(1, done);

        // DisAppear switches direct off and unregisters the slider at once, then slides it back to
        // the hidden place.
        slider.DisAppear();
        Assert.False(direct.activeSelf);
        Assert.DoesNotContain(slider, list.Cast<object>());
        EngineHost.Run(0.3f);
        Near(new Vector3(10, -280, 0), slider.transform.localPosition);

        // A slider that starts shown must still complete an appear call and clear IsAction
        // afterwards.
        var shown = MakeSlider(false, new GameObject("Other"));
        EngineHost.RunFrame();
        shown.AppearAction();
        EngineHost.Run(0.3f);
        Near(new Vector3(10, 20, 0), shown.transform.localPosition);
        Assert.False(shown.IsAction);
    }

    // --- Ambient loops ---

    static readonly LeanTweenType[] Eases = { LeanTweenType.linear, LeanTweenType.easeInOutSine };

    // Runs the loop for a while: every sample stays within bounds and the values keep changing;
    // after a disable they stop, and after an enable they change again.
    static void AssertLoop(Component c, Func<float> read, float min, float max)
    {
        // Samples are rounded to three decimals before counting, so float noise cannot inflate the
        // count. More than 20 distinct values in 120 frames counts as moving.
        var seen = new HashSet<float>();
        for (int i = 0; i < 120; i++)
        {
            EngineHost.RunFrame();
            float v = read();
            // The bounds get 1e-3 of slack for rounding at the ends of the range.
            Assert.InRange(v, min - 1e-3f, max + 1e-3f);
            seen.Add((float)Math.Round(v, 3));
        }
        Assert.True(seen.Count > 20, c.GetType().Name + " did not keep changing");
        // Switching the object off must freeze the value for a full second. Switching it back on
        // must start the value changing again.
        c.gameObject.SetActive(false);
        float frozen = read();
        EngineHost.Run(1f);
        Assert.Equal(frozen, read());
        c.gameObject.SetActive(true);
        EngineHost.Run(1f);
        Assert.NotEqual(frozen, read());
    }

    [Fact]
    public void RandomLoopsStayInBoundsAndRestart()
    {
        // Title stays put (Logo moves on after 5 s, destroying the scene's objects).
        GameRun.Start("Title");
        var image = new GameObject("Image").AddComponent<Image>();
        // An alpha loop between 0.2 and 0.8 on one image, easing with the two entries in Eases,
        // without ping-pong.
        var alpha = Make<RandomAlpha>(("_alphaImageList", new[] { image }), ("_minAlpha", 0.2f), ("_maxAlpha", 0.8f),
            ("_minAniTime", 0.3f), ("_maxAniTime", 0.5f), ("_tweenTypeList", Eases), ("_isPingpong", false));
        AssertLoop(alpha, () => image.color.a, 0.2f, 0.8f);

        // A ping-pong loop with an empty easing list on the same image. The first loop is switched
        // off beforehand, so only this one drives the alpha.
        var pulse = Make<RandomAlpha>(("_alphaImageList", new[] { image }), ("_minAlpha", 0f), ("_maxAlpha", 1f),
            ("_minAniTime", 0.3f), ("_maxAniTime", 0.5f), ("_tweenTypeList", new LeanTweenType[0]), ("_isPingpong", true));
        alpha.gameObject.SetActive(false);
        AssertLoop(pulse, () => image.color.a, 0f, 1f);
        pulse.gameObject.SetActive(false);

        var mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
        // The mesh's alpha is read through its material colour.
        var alphaObject = Make<RandomAlphaObject>(("_alphaObjectList", new Renderer[] { mesh }), ("_minAlpha", 0.1f), ("_maxAlpha", 0.6f),
            ("_minAniTime", 0.3f), ("_maxAniTime", 0.5f), ("_tweenTypeList", Eases), ("_isPingpong", false));
        AssertLoop(alphaObject, () => mesh.material.color.a, 0.1f, 0.6f);

        var spriteObject = new GameObject("Colour");
        var sprite = spriteObject.AddComponent<SpriteRenderer>();
        sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        // Red is checked on every sample against its 0.2–0.6 range. Blue is checked at the end
        // against its own 0.4–0.8 range.
        var color = Make<RandomColorObject>(spriteObject, ("_minColorTime", 0.3f), ("_maxColorTime", 0.5f),
            ("_minColor", new Color(0.2f, 0.3f, 0.4f, 1f)), ("_maxColor", new Color(0.6f, 0.7f, 0.8f, 1f)), ("_aniTweenType", Eases));
        AssertLoop(color, () => sprite.color.r, 0.2f, 0.6f);
        Assert.InRange(sprite.color.b, 0.4f, 0.8f);

        var moving = new GameObject("Moving");
        moving.transform.localPosition = new Vector3(100, 50, 0);
        // With _moveDistance (20,10) around the start (100,50), x must stay within ±10 and y
        // within ±5, half of each distance.
        var move = Make<RandomMoveObject>(moving, ("_moveDistance", new Vector2(20, 10)), ("_minMoveTime", 0.2f), ("_maxMoveTime", 0.3f),
            ("_AniTweenType", Eases), ("_isSpline", false));
        AssertLoop(move, () => moving.transform.localPosition.x, 90f, 110f);
        Assert.InRange(moving.transform.localPosition.y, 45f, 55f);

        var curving = new GameObject("Curving");
        curving.transform.localPosition = new Vector3(100, 50, 0);
        // The spline variant must respect the same x bounds as the straight moves.
        var curve = Make<RandomMoveObject>(curving, ("_moveDistance", new Vector2(20, 10)), ("_minMoveTime", 0.2f), ("_maxMoveTime", 0.3f),
            ("_AniTweenType", Eases), ("_isSpline", true));
        AssertLoop(curve, () => curving.transform.localPosition.x, 90f, 110f);

        // The rotation stays between 10 and 40 degrees on z, where localEulerAngles never wraps,
        // so z is read directly.
        var rotate = Make<RandomRotate>(("_minRotate", new Vector3(0, 0, 10)), ("_maxRotate", new Vector3(0, 0, 40)),
            ("_minAniTime", 0.3f), ("_maxAniTime", 0.5f), ("_tweenTypeList", Eases), ("_isPingpong", false));
        AssertLoop(rotate, () => rotate.transform.localEulerAngles.z, 0f, 40f);

        // The minimum (1,2,1) and maximum (2,4,1) both have y at twice x. The closing check
        // expects every frame to keep that ratio, for example x = 1.5 with y = 3, so the axes move
        // together.
        var scale = Make<RandomScaleObject>(("_minScaleTime", 0.3f), ("_maxScaleTime", 0.5f), ("_minScale", new Vector3(1, 2, 1)),
            ("_maxScale", new Vector3(2, 4, 1)), ("_aniTweenType", Eases));
        AssertLoop(scale, () => scale.transform.localScale.x, 1f, 2f);
        var s = scale.transform.localScale;
        Assert.Equal(2 * s.x, s.y, 3);
    }

    [Fact]
    public void ShakeJittersThenRestoresPositions()
    {
        GameRun.Start();
        var world = new GameObject("World").transform;
        world.localPosition = new Vector3(1, 2, 3);
        var ui = new GameObject("UI").transform;
        // One world transform starting at (1,2,3) and one UI transform starting at the origin are
        // shaken together.
        var shake = Make<ShakeObject>(
            ("_shakeObjectList", new[] { new ShakeObject.ShakeObjectInfo { transform = world }, new ShakeObject.ShakeObjectInfo { transform = ui, isUI = true } }),
            ("_shakeDistance", 0.1f), ("_shakeMoveTime", 0.5f));
        shake.StartShake();
        bool moved = false;
        for (int i = 0; i < 15; i++)
        {
            EngineHost.RunFrame();
            var w = world.localPosition - new Vector3(1, 2, 3);
            // The world jitter must stay within the 0.1 shake distance on x and y, while the UI
            // jitter may reach 10 units.
            Assert.InRange(Math.Max(Math.Abs(w.x), Math.Abs(w.y)), 0f, 0.1f);
            Assert.InRange(Math.Max(Math.Abs(ui.localPosition.x), Math.Abs(ui.localPosition.y)), 0f, 10f);
            moved |= Distance(w, Vector3.zero) > 0;
        }
        Assert.True(moved);
        // After 15 frames plus 0.3 s the 0.5 s shake is over, and both transforms must be back
        // exactly where they started.
        EngineHost.Run(0.3f);
        Assert.Equal(new Vector3(1, 2, 3), world.localPosition);
        Assert.Equal(Vector3.zero, ui.localPosition);
    }

    // --- Labels and gauges ---

    [Fact]
    public void CounterCountsUpWithAPulseAndEndsExact()
    {
        GameRun.Start();
        var text = new GameObject("Count").AddComponent<Text>();
        // The pulse rises from 0 to 1 at the midpoint and falls back to 0, with flat tangents.
        var pulse = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(0.5f, 1, 0, 0), new Keyframe(1, 0, 0, 0));
        var counter = Make<TextCountAnimation>(("_animationText", text), ("_sclaeCurve", pulse));
        // A fresh counter shows an empty string rather than "0".
        Assert.Equal("", text.text);
        counter.SetCount(100);
        EngineHost.Run(0.6f);
        Assert.Equal("100", text.text);

        // Halfway from 100 to 150 the text shows an intermediate value and the scale is above 1.5.
        // When the count ends the scale is back to exactly one.
        counter.SetCount(150);
        EngineHost.Run(0.25f);
        Assert.InRange(int.Parse(text.text), 101, 149);
        Assert.True(text.transform.localScale.x > 1.5f);
        EngineHost.Run(0.3f);
        Assert.Equal("150", text.text);
        Assert.Equal(Vector3.one, text.transform.localScale);

        // Calling SetCount while a count is running snaps the text to the old target, 200, before
        // counting on toward 300.
        counter.SetCount(200);
        EngineHost.Run(0.1f);
        counter.SetCount(300);
        Assert.Equal("200", text.text);
        EngineHost.Run(0.6f);
        Assert.Equal("300", text.text);
    }

    [Fact]
    public void CounterTextFormats()
    {
        GameRun.Start();
        var culture = CultureInfo.CurrentCulture;
        // Invariant culture makes the thousands separator a comma, so "1,234" does not depend on
        // the machine's locale. The finally block restores the previous culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            var text = new GameObject("Count").AddComponent<Text>();
            var counter = Make<TextCountAnimation>(("_animationText", text), ("_sclaeCurve", new AnimationCurve()));
            // Zero is hidden unless viewZero is set.
            counter.SetCountText(0);
            Assert.Equal("", text.text);
            counter.viewZero = true;
            counter.SetCountText(0);
            Assert.Equal("0", text.text);
            counter._useComma = true;
            counter.SetCountText(1234);
            Assert.Equal("1,234", text.text);
            // _usePlusMark adds a plus sign to positive values. Negative values keep their own
            // minus sign.
            counter._usePlusMark = true;
            counter.SetCountText(5);
            Assert.Equal("+5", text.text);
            counter.SetCountText(-5);
            Assert.Equal("-5", text.text);
            // With _valueChangeAnimation off, SetCount writes the final text at once, still
            // applying the plus and comma options.
            counter._valueChangeAnimation = false;
            counter.SetCount(7);
            Assert.Equal("+7", text.text);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void MarqueeScrollsWideTextAndWraps()
    {
        GameRun.Start();
        var maskObject = new GameObject("Mask");
        // The mask is 200 wide and the text 500 wide, so the text overflows and scrolling must
        // start.
        var mask = maskObject.AddComponent<RectTransform>();
        mask.sizeDelta = new Vector2(200, 50);
        var text = new GameObject("Text").AddComponent<Text>();
        text.text = "a long notice";
        text.rectTransform.SetParent(mask, false);
        text.rectTransform.sizeDelta = new Vector2(500, 50);
        var scroll = Make<TextScrollAnimation>(maskObject, ("_originObject", text), ("_moveSpeed", 100f));
        EngineHost.Run(0.1f);
        // The component adds a second Text with the same string under the mask. It is found as the
        // child that is not text.
        var clone = mask.GetComponentsInChildren<Text>().Single(t => t != text);
        Assert.Equal("a long notice", clone.text);
        float x = text.rectTransform.anchoredPosition.x, cloneX = clone.rectTransform.anchoredPosition.x;
        EngineHost.RunFrame();
        // Both copies move left by 2.5 in one frame at speed 100, so one frame here lasts 0.025 s.
        Assert.Equal(x - 2.5f, text.rectTransform.anchoredPosition.x, 3);
        Assert.Equal(cloneX - 2.5f, clone.rectTransform.anchoredPosition.x, 3);

        // From -599, one more step carries the text past -600. It is expected to jump to +600
        // instead of moving further left.
        text.rectTransform.anchoredPosition = new Vector2(-599f, 0);
        EngineHost.RunFrame();
        Assert.Equal(600f, text.rectTransform.anchoredPosition.x, 3);

        // Narrowed to 150, the text fits inside the 200-wide mask. It must return to x = 0, and
        // the copy must be removed.
        text.rectTransform.sizeDelta = new Vector2(150, 50);
        EngineHost.Run(0.1f);
        Assert.Equal(0f, text.rectTransform.anchoredPosition.x);
        Assert.Single(mask.GetComponentsInChildren<Text>());
    }

    [Fact]
    public void BusyGaugeSweepsAcrossItsWidth()
    {
        GameRun.Start();
        var go = new GameObject("Gauge");
        var rect = go.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(200, 20);
        Make<LevelupGaugeAnimation>(go);
        // Time is frozen after setup, so the sweep has to run on unscaled time.
        Time.timeScale = 0f;
        var xs = new List<float>();
        var widths = new List<float>();
        // Forty frames sample the gauge. Its x must come within 20 units of both ends of the ±100
        // range, and its width must shrink to about zero and grow to about 100.
        for (int i = 0; i < 40; i++)
        {
            EngineHost.RunFrame();
            xs.Add(rect.localPosition.x);
            widths.Add(rect.sizeDelta.x);
        }
        Assert.InRange(xs.Min(), -100.01f, -80f);
        Assert.InRange(xs.Max(), 80f, 100.01f);
        Assert.InRange(widths.Min(), -0.01f, 10f);
        Assert.InRange(widths.Max(), 90f, 110f);
    }

    [Fact]
    public void CharacterImageSwapsHalfwayThroughTheFlash()
    {
        GameRun.Start();
        var images = Enumerable.Range(0, 3).Select(i => new GameObject("Character" + i)).ToArray();
        var flash = new GameObject("Flash").AddComponent<ParticleSystem>();
        flash.gameObject.SetActive(false);
        Make<CharacterChangeUI>(("_characterImageList", images), ("_characterChangeFlashEffectObject", flash),
            ("_characterChangeTime", 2f), ("_characterChangeDelayTime", 2f));
        // Exactly one of the three images is on at wake. At 0.5 s the flash has started but the
        // image is unchanged. By 1.1 s a different single image is on, and by 2.1 s the flash is
        // off.
        var first = Array.FindIndex(images, g => g.activeSelf);
        Assert.Single(images, g => g.activeSelf);
        EngineHost.Run(0.5f);
        Assert.True(flash.gameObject.activeSelf);
        Assert.Equal(first, Array.FindIndex(images, g => g.activeSelf));
        EngineHost.Run(0.6f);
        Assert.Single(images, g => g.activeSelf);
        Assert.NotEqual(first, Array.FindIndex(images, g => g.activeSelf));
        EngineHost.Run(1f);
        Assert.False(flash.gameObject.activeSelf);
    }

    // --- Sorting, cameras, hit areas ---

    [Fact]
    public void SortingControllersStackOnTheSceneMaximum()
    {
        GameRun.Start();
        int layer = SortingLayer.NameToID("Forward");
        // max is the scene's highest sorting order on the Forward layer before any controller
        // exists. Each controller moves its renderers onto that layer and adds the current maximum
        // to their own orders.
        int max = CurrentScene.GetMaxSortingOrder(layer);
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        canvas.sortingOrder = 2;
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        sprite.sortingOrder = 5;
        var first = Make<SortingLayerController>(("_canvas", new[] { canvas }), ("_spriteRenderer", new[] { sprite }),
            ("_particleSystemRenderer", new ParticleSystemRenderer[0]), ("_meshRenderer", new MeshRenderer[0]));
        EngineHost.RunFrame();
        Assert.Equal(layer, canvas.sortingLayerID);
        Assert.Equal(max + 2, canvas.sortingOrder);
        // The canvas's 2 becomes max+2 and the sprite's 5 becomes max+5, which raises the scene
        // maximum to max+5.
        Assert.Equal(max + 5, sprite.sortingOrder);

        var mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
        mesh.sortingOrder = 1;
        // The second controller stacks on the new maximum, so the mesh's order 1 becomes (max+5)+1
        // = max+6.
        Make<SortingLayerController>(("_canvas", new Canvas[0]), ("_spriteRenderer", new SpriteRenderer[0]),
            ("_particleSystemRenderer", new ParticleSystemRenderer[0]), ("_meshRenderer", new[] { mesh }));
        EngineHost.RunFrame();
        Assert.Equal(layer, mesh.sortingLayerID);
        Assert.Equal(max + 6, mesh.sortingOrder);

        // After the first controller is destroyed, the maximum stays at max+6, which the second
        // controller still holds.
        Object.Destroy(first.gameObject);
        EngineHost.RunFrame();
        Assert.Equal(max + 6, CurrentScene.GetMaxSortingOrder(layer));

        var fixedMesh = new GameObject("Fixed").AddComponent<MeshRenderer>();
        fixedMesh.sortingOrder = 3;
        // With _fixLayerAndOrder set, the mesh keeps the default layer id 0 and its own order of
        // 3.
        Make<SortingLayerController>(("_fixLayerAndOrder", true), ("_canvas", new Canvas[0]), ("_spriteRenderer", new SpriteRenderer[0]),
            ("_particleSystemRenderer", new ParticleSystemRenderer[0]), ("_meshRenderer", new[] { fixedMesh }));
        EngineHost.RunFrame();
        Assert.Equal(0, fixedMesh.sortingLayerID);
        Assert.Equal(3, fixedMesh.sortingOrder);
    }

    static CameraManager Cameras()
    {
        // Reuses the CameraManager singleton if an earlier test made one, and otherwise creates
        // one with three new cameras.
        var cameras = DontDestroyOnLoadObject<CameraManager>.Instance;
        if (cameras == null)
        {
            cameras = Make<CameraManager>(("_defaultCamera", new GameObject("Default").AddComponent<Camera>()),
                ("_objectCamera", new GameObject("Object").AddComponent<Camera>()), ("_uiCamera", new GameObject("UI").AddComponent<Camera>()));
        }
        return cameras;
    }

    [Fact]
    public void CanvasesTakeTheirCameraAndScalerSettings()
    {
        GameRun.Start();
        var cameras = Cameras();
        CanvaseDataUtility.ClearCanvasData();
        var scalers = new List<CanvasScaler>();
        CanvasCamera follower = null;
        for (int i = 0; i < 2; i++)
        {
            var go = new GameObject("Canvas" + i);
            go.AddComponent<Canvas>();
            scalers.Add(go.AddComponent<CanvasScaler>());
            // Both canvases use the UI camera, but only the second has _isChangeCamera set. That
            // canvas is the one expected to switch to the pop-up camera and back.
            follower = Make<CanvasCamera>(go, ("_cameraType", UICameraType.UICamera), ("_isChangeCamera", i == 1));
        }
        var canvas = follower.GetComponent<Canvas>();
        Assert.NotNull(cameras.GetCamera(UICameraType.UICamera));
        Assert.Same(cameras.GetCamera(UICameraType.UICamera), canvas.worldCamera);
        Assert.Same(cameras.GetCamera(UICameraType.UICamera), scalers[0].GetComponent<Canvas>().worldCamera);

        cameras.EnablePopUpCameraCallback(true);
        Assert.Same(cameras.PopUpUICamera, canvas.worldCamera);
        Assert.NotNull(canvas.worldCamera);
        cameras.EnablePopUpCameraCallback(false);
        Assert.Same(cameras.GetCamera(UICameraType.UICamera), canvas.worldCamera);

        // SetCanvasSetting must reach both scalers on the UI camera, setting the match value and
        // the match mode.
        CanvaseDataUtility.SetCanvasSetting(UICameraType.UICamera, 0.7f, CanvasScaler.ScreenMatchMode.Expand);
        Assert.All(scalers, s => Assert.Equal(0.7f, s.matchWidthOrHeight));
        Assert.All(scalers, s => Assert.Equal(CanvasScaler.ScreenMatchMode.Expand, s.screenMatchMode));
        CanvaseDataUtility.ClearCanvasData();
    }

    [Fact]
    public void HitAreaIsTheColliderBox()
    {
        GameRun.Start();
        var go = new GameObject("Button");
        var rect = go.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(200, 100);
        // RayCastFilter must leave a BoxCollider2D on its object, which is read back here and
        // resized to 100 by 50.
        var filter = Make<RayCastFilter>(go);
        var box = go.GetComponent<BoxCollider2D>();
        box.size = new Vector2(100, 50);
        // With the default centred pivot the box spans ±50 by ±25 around the centre, so (40,20) is
        // inside and (60,0) is outside on x.
        Assert.True(filter.IsRaycastLocationValid(new Vector2(40, 20), null));
        Assert.False(filter.IsRaycastLocationValid(new Vector2(60, 0), null));

        // With the pivot at the bottom-left, the hits match a box centred on the rect's centre
        // (100,50). It spans x 50–150 and y 25–75, so (140,70) is inside and (10,10) is outside.
        rect.pivot = Vector2.zero;
        box.offset = Vector2.zero;
        Assert.True(filter.IsRaycastLocationValid(new Vector2(140, 70), null));
        Assert.False(filter.IsRaycastLocationValid(new Vector2(10, 10), null));
    }

    [Fact]
    public void TrackerFollowsUnfrozenAxesWithItsOffset()
    {
        GameRun.Start();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 3);
        // y is frozen, so the tracker keeps its own y of 7 while x and z follow the target plus
        // the offset: (1+10, 7, 3+10) = (11,7,13).
        var tracker = Make<ObjectPositionTracker>(("target", target), ("freezeY", true), ("offSet", new Vector3(10, 10, 10)));
        tracker.transform.position = new Vector3(0, 7, 0);
        EngineHost.Run(0.1f);
        Assert.Equal(new Vector3(11, 7, 13), tracker.transform.position);
        // After the target moves to (-1,5,0), one frame is enough to reach (-1+10, 7, 0+10) =
        // (9,7,10).
        target.position = new Vector3(-1, 5, 0);
        EngineHost.RunFrame();
        Assert.Equal(new Vector3(9, 7, 10), tracker.transform.position);
    }

    [Fact]
    public void SmallComponentsApplyTheirSettings()
    {
        GameRun.Start();
        var events = new GameObject("EventSystem").AddComponent<EventSystem>();
        // DragThreshold must set the event system's drag threshold to 62 as soon as it wakes.
        Make<DragThreshold>(("_eventSystem", events));
        Assert.Equal(62, events.pixelDragThreshold);

        var animated = new GameObject("Animated");
        // The object has no Animator beforehand, so AnimatorSpeed must supply one and set its
        // speed to 1.5.
        Make<AnimatorSpeed>(animated, ("_speed", 1.5f));
        Assert.Equal(1.5f, animated.GetComponent<Animator>().speed);

        var follow = new GameObject("Follow").transform;
        follow.eulerAngles = new Vector3(0, 0, 90);
        var particles = new GameObject("Particles").AddComponent<ParticleSystem>();
        // A follow object turned 90 degrees on z gives a start rotation of -1.5708, which is 90
        // degrees in radians with the sign flipped.
        Make<ParticleFollowRotate>(particles.gameObject, ("_followObject", follow));
        EngineHost.RunFrame();
        Assert.Equal(-1.5708f, particles.main.startRotationMultiplier, 3);

        // Without a _followObject, the component switches its own object off.
        var lonely = Make<ParticleFollowRotate>();
        Assert.False(lonely.gameObject.activeSelf);

        // The scratch component wakes without an action set and fills its collections.
        var scratch = Make<TestListDic>(("ListCount", 10));
        EngineHost.RunFrame();
        Assert.Equal(10, GameRun.Field<System.Collections.IList>(scratch, "_list").Count);
    }
}
