/*
 * Main screen setup. Start launches StartMainScene and subscribes a login-done handler. On login
 * it shows a confirmation box, then after one second sets SceneLoader's target to the current
 * scene and fades out. StartMainScene first makes sure the default characters exist, then prepares
 * the bottom icons and main icon, fades in and plays the appear animations. It shows a banner ad
 * only when the purchase info does not mark ads as skipped. OnDestroy removes the same stored
 * delegate it added.
 */
using System.Collections;
using System.Collections.Generic;
using AS;
using UnityEngine;
using UnityEngine.UI;
using static LanguageUtility;

[SceneInfo(SceneType.Main, "Main")]
public class MainScene : SceneBase
{
    [Header("[등, 퇴장 Object]")]
    [SerializeField]
    private AppearDisappearMoveObject[] _appearDisappearObject = null;

    [Header("[배너관련]")]
    [SerializeField]
    private RectTransform _baseRectTransform = null;

    private System.Action _loginDoneCallback = null;

    public MainScene() : base("Main", SceneType.Main)
    {
    }
    protected override void Awake()
    {
        base.Awake();
        Application.targetFrameRate = 40;
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine(StartMainScene());

        // The lambda is kept in a field so that OnDestroy can remove this exact delegate instance
        // from LoginDoneCallback.
        _loginDoneCallback = () =>
        {
            MessageBoxUtility.MessageBoxConfirm(GetDescription("MAIN_SCENE_RELOAD"), null, null, BtnStringType.Confirm_Cancel);

            CommonUtility.InvokeDelay(() =>
            {
                SceneLoader.Instance.LoadsceneType = GameManager.SceneCtr.CurrentScene;
                FadeInOut.Instance.FadeOut();
            }, 1.00f);
        };
        LoginManager.Instance.LoginDoneCallback += _loginDoneCallback;
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Without this, a login finishing after the scene is destroyed would still run the
        // handler.
        LoginManager.Instance.LoginDoneCallback -= _loginDoneCallback;
    }

    private IEnumerator StartMainScene()
    {
        yield return null;
        // Yielding the IEnumerator runs DefaultCharacterSetting as a nested coroutine, so the rest
        // waits until the character captures finish.
        yield return DefaultCharacterSetting();

        FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_screen_visit);

        // BottomIconScrollController 기본값 만들어놓기..
        BottomIconScrollController.Instance.LoadData();

        // 기본..
        var viewType = MainViewType.Decoration;
        MainIconUI.Instance.SetMainIcon(viewType);



        FadeInOut.Instance.FadeIn();

        yield return WaitSecond.Get(FadeInOut.Instance._fadeDurationTime);


        for (int i = 0; i < _appearDisappearObject.Length; ++i)
        {
            _appearDisappearObject[i].AppearAction();
        }

        BottomIconScrollController.Instance.AppearAction();

        // The icon layout depends on the same IsADSkip flag that decides whether the banner is
        // shown.
        MainIconUI.Instance.ChangeIconPosition(OffLineDataManager.Instance.PurchaseInfo.IsADSkip);
        if (!OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
        {
            // Only the success callback does something: it enables the banner; the error callback
            // ignores its message.
            ADUtility.ShowBanner(() => {
                ADUtility.EnableBanner();
            }, (errorMsg) => {
            });
        }
    }


    /// <summary>
    /// Runs once per install: the DefaultCharacterCreate flag is set even when characters already
    /// exist.
    /// </summary>
    private IEnumerator DefaultCharacterSetting()
    {
        yield return null;
        if (!OptionDataManager.Instance.DefaultCharacterCreate)
        {
            bool isCharacter = OffLineDataManager.Instance.CharacterInfo.CharacterList.Count > 0;
            if (!isCharacter)
            {
                // The female capture finishes before the male capture starts, because each capture
                // is yielded in turn.
                yield return DecorationCharacterController.Instance.DefaultCharacterCapture(Gender.Female);
                yield return DecorationCharacterController.Instance.DefaultCharacterCapture(Gender.Male);
                DecorationCharacterController.Instance.SetEnable(false);
            }
            OptionDataManager.Instance.DefaultCharacterCreate = true;
        }
    }
}
