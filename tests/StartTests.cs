/*
 * Drives the game through the engine host from a fresh start and checks scene flow, message-box
 * gating, pausing, sound pooling and the manager singleton. Each test first calls GameRun.Start,
 * Start with a scene name, or ToMain. It then advances simulated time with EngineHost.Run or
 * RunFrame and asserts on the singletons it reaches. The times passed to Run are picked to land
 * just before or just after fades and scene loads. A longer fade or load delay can therefore put
 * an assertion on the wrong side of a transition. Listener and Ticker are small doubles that count
 * the calls the game makes into them.
 */
using System.Linq;
using AS;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Counts pause and resume callbacks, so a listener registered twice can be checked for a
    /// single call per state change.
    /// </summary>
    class Listener : IPause, IUnPause
    {
        public int Paused, UnPaused;
        public void Pause() { Paused++; }
        public void UnPause() { UnPaused++; }
    }

    /// <summary>
    /// Counts the Update and LateUpdate calls GameManager makes each frame to a manager added with
    /// AddManagerInterface.
    /// </summary>
    class Ticker : BaseManager, ManagerUpdate, ManagerLateUpdate
    {
        public int Updates, LateUpdates;
        public void Update() { Updates++; }
        public void LateUpdate() { LateUpdates++; }
    }

    /// <summary>
    /// Gives the first instance of T that GamePlayer.Active reports, or null when none is active.
    /// </summary>
    static T First<T>() where T : Component => GamePlayer.Active(typeof(T)).Cast<T>().FirstOrDefault();

    /// <summary>
    /// Counts sources under SoundManager that still hold a clip, leaving out the global BGM source.
    /// A result of zero after a one-shot ends or is released means its source was returned with no
    /// clip.
    /// </summary>
    static int PlayingSources() =>
        SoundManager.Instance.GetComponentsInChildren<AudioSource>().Count(s => s.clip != null && s != SoundManager.Instance.GlobalBGM);

    [Fact]
    public void LogoFadesInAndLoadsTitle()
    {
        GameRun.Start();
        Assert.Equal("Logo", GameRun.ActiveScene);
        // Six simulated seconds take the logo sequence through to Title. Finding a single
        // GameManager afterwards shows the persistent manager was not duplicated by the scene
        // load.
        EngineHost.Run(6f);
        Assert.Equal("Title", GameRun.ActiveScene);
        Assert.Equal(SceneType.Title, GameManager.SceneCtr.CurrentScene);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
    }

    [Fact]
    public void TitlePlaysBgmSlidesInItsIntroAndShowsStartAfterLogin()
    {
        GameRun.Start();
        // At 5.5 s Title is loaded but its intro has not moved: it starts 500 units up and reaches
        // local zero within the next 2.5 s.
        EngineHost.Run(5.5f);
        var title = First<TitleScene>();
        var intro = First<AppearDisappearMoveObject>();
        var startGroup = title.transform.Find("StartUIGroup").gameObject;
        Assert.Equal(500f, intro.transform.localPosition.y);
        EngineHost.Run(2.5f);
        Assert.True(intro.IsAppear);
        Assert.Equal(Vector3.zero, intro.transform.localPosition);
        Assert.True(SoundManager.Instance.GlobalBGM.isPlaying);
        Assert.Same(FXSound.BGM.GetAudioClip(), SoundManager.Instance.GlobalBGM.clip);
        Assert.False(startGroup.activeSelf);
        // The download prompt comes once the login has checked the server.
        var box = First<MessageBox>();
        // The server check has no fixed length, so time is stepped until the box actually holds a
        // message.
        GameRun.RunUntil(() => !box.IsEmpty);
        box.ClickConfirmBtn();
        EngineHost.Run(2f);
        Assert.True(startGroup.activeSelf);
    }

    [Fact]
    public void StartFadesOutToLoadingThenMain()
    {
        GameRun.Start("Title");
        EngineHost.Run(3f);
        // Start does not leave Title at once. At 1.5 s Title is still active. One second later
        // Loading is active and Main is queued as the next scene. Loading is not a general scene;
        // Main is.
        First<TitleScene>().OnClickStart();
        EngineHost.Run(1.5f);
        Assert.Equal("Title", GameRun.ActiveScene);
        EngineHost.Run(1f);
        Assert.Equal("Loading", GameRun.ActiveScene);
        Assert.Equal(SceneType.Main, GameManager.SceneCtr.NextSceneType);
        Assert.False(GameManager.SceneCtr.IsGeneralScene());
        EngineHost.Run(2.5f);
        Assert.Equal("Main", GameRun.ActiveScene);
        Assert.Equal(SceneType.Main, GameManager.SceneCtr.CurrentScene);
        Assert.True(GameManager.SceneCtr.IsGeneralScene());
    }

    [Fact]
    public void FadeOutInMainReloadsMainWithOneLoginHandler()
    {
        GameRun.ToMain();
        var first = First<MainScene>();
        // Each pass lets Main settle for 3 s and then fades out, and a fade-out inside Main
        // reloads Main. The first instance then compares false as a destroyed Unity object, and
        // the scene controller holds the new one.
        for (int i = 0; i < 2; i++)
        {
            EngineHost.Run(3f);
            FadeInOut.Instance.FadeOut();
            EngineHost.Run(2.5f);
        }
        var reloaded = First<MainScene>();
        Assert.NotSame(first, reloaded);
        Assert.False(first);
        Assert.Same(reloaded, GameManager.SceneCtr.GetScene<MainScene>());
        Assert.Equal(SceneType.Main, GameManager.SceneCtr.CurrentScene);
        // Two reloads must leave exactly one delegate in LoginDoneCallback's invocation list, not
        // one per load.
        Assert.Single(LoginManager.Instance.LoginDoneCallback.GetInvocationList());

        // The login's reload message stays open over the reloaded Main, and the back key closes it.
        LoginManager.Instance.LoginDoneCallback();
        EngineHost.Run(4f);
        // Invoking the callback reloads Main yet again, so a different MainScene is active four
        // seconds later.
        Assert.NotSame(reloaded, First<MainScene>());
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        // _messageState is read by reflection; false here means the back key closed the box.
        Assert.False(GameRun.Field<bool>(MessageBox.Instance, "_messageState"));
    }

    [Fact]
    public void MessagesWaitForTitleAndItsFadeThenBackClosesThem()
    {
        GameRun.Start();
        int exits = 0;
        EngineHost.Run(1f);
        // The box is raised while the logo plays. It waits, so the back key has no effect and
        // exits stays at zero.
        MessageBoxUtility.MessageBoxConfirm("logo", null, () => exits++);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal(0, exits);
        // By 5.5 s Title is active with its fade still running. One frame after the back key, the
        // waiting box's exit callback has run.
        EngineHost.Run(4.5f);
        Assert.Equal("Title", GameRun.ActiveScene);
        Assert.True(FadeInOut.Instance.IsFade);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.Equal(1, exits);

        // A box raised during Title's fade waits for the fade to end. The back key is ignored
        // until 1.5 s later, when it runs the exit callback.
        MessageBoxUtility.MessageBoxConfirm("fade", null, () => exits++);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(0.5f);
        Assert.Equal(1, exits);
        EngineHost.Run(1.5f);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.Equal(2, exits);
    }

    [Fact]
    public void PauseStopsTimeAndCallsListenersOnce()
    {
        GameRun.Start();
        var listener = new Listener();
        GameManager.Instance.AddPauseResumeInterface(listener);
        // Registering twice and pausing twice (once as a tutorial pause) must still call Pause
        // once. The two UnPause calls together call UnPause once. Pausing sets time scale and BGM
        // pitch to zero, and resuming puts both back to one.
        GameManager.Instance.AddPauseResumeInterface(listener);
        GameManager.Instance.Pause(true);
        GameManager.Instance.Pause();
        EngineHost.RunFrame();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameManager.Instance.IsTutorialPause);
        Assert.Equal(0f, SoundManager.Instance.GlobalBGM.pitch);
        GameManager.Instance.UnPause();
        GameManager.Instance.UnPause();
        EngineHost.RunFrame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, SoundManager.Instance.GlobalBGM.pitch);
        Assert.Equal(1, listener.Paused);
        Assert.Equal(1, listener.UnPaused);
    }

    [Fact]
    public void OneShotsUseThePoolAndTheOptionVolumes()
    {
        GameRun.Start();
        OptionDataManager.Instance.MasterVolume = 0.5f;
        // Master volume scales both channels. At 0.5 the BGM volume is half of BGMVolume and a
        // one-shot's volume is half of SFXVolume.
        Assert.Equal(0.5f * OptionDataManager.Instance.BGMVolume, SoundManager.Instance.GlobalBGM.volume);

        FXSound.Capture.Play();
        var played = SoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.isPlaying);
        Assert.Equal(0.5f * OptionDataManager.Instance.SFXVolume, played.volume);
        // The capture one-shot is over within 0.1 s, and its source goes back to the pool without
        // a clip.
        EngineHost.Run(0.1f);
        Assert.Equal(0, PlayingSources());

        // TakePlay hands out the same pooled source the finished one-shot used. With repeat it is
        // still playing a second later. A second Release after the first changes nothing.
        var taken = FXSound.BGM.TakePlay(repeat: true);
        Assert.Same(played, taken.Value);
        EngineHost.Run(1f);
        Assert.True(taken.Value.isPlaying);
        taken.Release();
        taken.Release();
        Assert.Equal(0, PlayingSources());

        // FX.None has no clip: TakePlay and GetAudioClip return null, and Play or PlayPos start no
        // source.
        Assert.Null(FX.None.TakePlay());
        Assert.Null(FX.None.GetAudioClip());
        FX.None.Play();
        FX.None.PlayPos(new GameObject());
        Assert.Equal(0, PlayingSources());
    }

    [Fact]
    public void SecondGameManagerDestroysItselfAndManagersTickOnce()
    {
        GameRun.Start();
        var manager = GameManager.Instance;
        // A second GameManager destroys itself, so the new component compares false and Instance
        // is unchanged.
        var copy = new GameObject("copy").AddComponent<GameManager>();
        Assert.False(copy);
        Assert.Same(manager, GameManager.Instance);
        var ticker = new Ticker();
        // A registered manager gets one Update and one LateUpdate per frame, and after
        // RemoveManagerInterface its count no longer grows.
        manager.AddManagerInterface(ticker);
        EngineHost.RunFrame();
        Assert.Equal(1, ticker.Updates);
        Assert.Equal(1, ticker.LateUpdates);
        Assert.True(GameManager.NetworkState.IsOnLine);
        manager.RemoveManagerInterface(ticker);
        EngineHost.RunFrame();
        Assert.Equal(1, ticker.Updates);
    }
}
