/*
 * Logo splash scene. Awake hides both logo images so nothing is drawn before the sequence starts.
 * StartLogoScene fades the screen in, fades the logo image up, holds it, fades it out, and then
 * calls SceneLoader to move on. With the default values the sequence takes the fade duration plus
 * 3 seconds: 1 s fade-up, 1 s hold, 1 s fade-out.
 */
using System.Collections;
using System.Collections.Generic;
using AS;
using UnityEngine;
using UnityEngine.UI;

[SceneInfoAttribute(SceneType.Logo, "Logo")]
public class LogoScene : SceneBase
{
    [Header("[Logo]")]
    [SerializeField]
    private Image _naverlogoImage = null;
    [SerializeField]
    private Image _bluelogoImage = null;
    [SerializeField]
    private float _logoAlphaAniTime = 1.0f;
    [SerializeField]
    private float _logoDelayTime = 1.0f;

    public LogoScene() : base("Logo", SceneType.Logo)
    {
    }
    protected override void Awake()
    {
        base.Awake();
        Application.targetFrameRate = 40;

        _naverlogoImage.enabled = false;
        _naverlogoImage.color = Color.white.SetAlpha(0);

        _bluelogoImage.enabled = false;
        _bluelogoImage.color = Color.white.SetAlpha(0);
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine(StartLogoScene());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private IEnumerator StartLogoScene()
    {
        FadeInOut.Instance.FadeIn();
        yield return WaitSecond.Get(FadeInOut.Instance._fadeDurationTime);

        // The image is enabled just before its alpha tween starts, so it becomes visible from zero
        // alpha.
        _bluelogoImage.enabled = true;
        LeanTween.alpha(_bluelogoImage.rectTransform, 1f, _logoAlphaAniTime);
        // The wait equals the tween time, so the hold starts once the logo is fully opaque.
        yield return WaitSecond.Get(_logoAlphaAniTime);

        yield return WaitSecond.Get(_logoDelayTime);

        LeanTween.alpha(_bluelogoImage.rectTransform, 0f, _logoAlphaAniTime);
        yield return WaitSecond.Get(_logoAlphaAniTime);

        // Runs only after the fade-out wait has finished.
        SceneLoader.Instance.SceneLoad();
    }

}
