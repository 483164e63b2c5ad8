/*
 * Loading screen that sits between scenes. In Awake it picks a random background sprite and shows
 * one random character object. Start runs a looping sprite animation and starts LoadingProcess.
 * That coroutine fades in, waits for the fade, then asks the scene controller to load the scene
 * stored as NextSceneType.
 */
using System.Collections;
using System.Collections.Generic;
using AS;
using UnityEngine;
using UnityEngine.UI;

[SceneInfoAttribute(SceneType.Loading, "Loading")]
public class LoadingScene : SceneBase
{
    [Header("[BG]")]
    [SerializeField]
    private Image _bgImage = null;
    [SerializeField]
    private Sprite[] _bgSpriteList = null;

    [Header("[Character]")]
    [SerializeField]
    private GameObject[] _characterObjectList = null;

    [Header("[Loading Ani]")]
    [SerializeField]
    private Image _loadingImage = null;
    [SerializeField]
    private Sprite[] _loadingSprite = null;
    [SerializeField]
    private float _loadingAniValue = 0.1f;

    private string[] _loadingAniText = null;

    private Coroutine _loadingTextAniCoroutine = null;

    public LoadingScene() : base("Loading", SceneType.Loading)
    {
    }
    protected override void Awake()
    {
        base.Awake();
        Application.targetFrameRate = 30;

        SetRandomBg();

        SetRandomCharacterImage();
    }

    protected override void Start()
    {
        base.Start();

        StartCoroutine(LoadingProcess());

        // Plays _loadingSprite frames every _loadingAniValue seconds. The clamp loop type restarts
        // from the first frame, so the frames loop while the scene is shown.
        LeanTween.play(_loadingImage.rectTransform, _loadingSprite, _loadingAniValue).setLoopType(LeanTweenType.clamp);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void NextSceneProgress(float progress)
    {
    }


    /// <summary>
    /// Waits one frame, fades in and waits the fade duration, then loads the next scene, so the
    /// loading screen is fully visible before the load begins.
    /// </summary>
    private IEnumerator LoadingProcess()
    {
        yield return null;

        FadeInOut.Instance.FadeIn();

        yield return WaitSecond.Get(FadeInOut.Instance._fadeDurationTime);

        switch (GameManager.SceneCtr.NextSceneType)
        {
            case SceneType.Title:
                {

                }
                break;
            default:
                break;
        }

        yield return null;

        GameManager.SceneCtr.LoadScene(GameManager.SceneCtr.NextSceneType, true);
    }
    private void SetRandomBg()
    {
        if (_bgSpriteList.Length > 0)
        {
            // Random.Range with int bounds excludes the maximum, so with 3 sprites the index is 0,
            // 1 or 2.
            _bgImage.sprite = _bgSpriteList[Random.Range(0, _bgSpriteList.Length)];
        }
    }
    /// <summary>
    /// Deactivates every character object first, so that exactly one stays active; with an empty
    /// array all stay hidden.
    /// </summary>
    private void SetRandomCharacterImage()
    {
        for (int i = 0; i < _characterObjectList.Length; ++i)
        {
            _characterObjectList[i].SetActive(false);
        }

        if (_characterObjectList.Length > 0)
        {
            var rValue = Random.Range(0, _characterObjectList.Length);
            _characterObjectList[rValue].SetActive(true);
        }
    }
}
