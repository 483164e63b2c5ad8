/*
 * Runs the title screen. Awake caps the frame rate and hides the start UI. Start launches a
 * coroutine that fades in, plays each object's appear action, loops the BGM and starts login, and
 * the start UI is shown once either login flag becomes true. The start button only fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Title Scene
    /// </summary>
    [SceneInfo(SceneType.Title, "Title")]
    public class TitleScene : SceneBase
    {
        /// <summary>
        /// 등, 퇴장 Object 목록
        /// </summary>
        [Header("[등, 퇴장 Object]")]
        [SerializeField]
        public AppearDisappearMoveObject[] _appearDisappearObject;

        /// <summary>
        /// start 버튼 UI 그룹
        /// </summary>
        [Header("[Start UI]")]
        [SerializeField]
        private GameObject _startUIGroup;

        public TitleScene() : base("Title", SceneType.Title)
        {
        }

        /// <summary>
        /// awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // The frame cap is set in Awake, so it is already in place when the title coroutine
            // starts.
            Application.targetFrameRate = 40;

            // Hidden until login reports a usable state, so the start button can't be pressed
            // earlier.
            _startUIGroup.SetActive(false);
        }

        /// <summary>
        /// start
        /// </summary>
        protected override void Start()
        {
            base.Start();
            StartCoroutine(StartTitleScene());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Title Scene 시작
        /// </summary>
        /// <returns></returns>
        IEnumerator StartTitleScene()
        {
            // Waits one frame before starting the fade.
            yield return null;

            FadeInOut.Instance.FadeIn();
            // Waits for the full fade duration, so the objects start appearing only after the
            // fade-in ends.
            yield return WaitSecond.Get(FadeInOut.Instance._fadeDurationTime);

            // object 등장 모션 처리
            for (int i = 0; i < _appearDisappearObject.Length; i++)
            {
                _appearDisappearObject[i].AppearAction();
            }

            SoundManager.Instance.GlobalBGM.clip = SoundManager.Instance.GetAudioClip(FXSound.BGM);
            SoundManager.Instance.GlobalBGM.loop = true;
            SoundManager.Instance.GlobalBGM.Play();

            // 그동안 로그인 보냄
            LoginManager.Instance.StartLogin();
            // Checked every frame and ends when either login flag is true. The start UI is shown
            // after that, whatever the result of the network check.
            while(!LoginManager.Instance.IsLoginProcessSuccess && !LoginManager.Instance.IsValidStateLogin)
            {
                yield return null;
            }

            _startUIGroup.SetActive(true);
        }

        /// <summary>
        /// start click
        /// </summary>
        public void OnClickStart()
        {
            // Only triggers the fade-out. This class has no scene change after it.
            FadeInOut.Instance.FadeOut();
        }

        /// <summary>
        /// Opens a fixed web page through the platform's URL handler.
        /// </summary>
        public void OnClickWeb()
        {
            //웹페이지 링크에 접속
            Application.OpenURL("www.google.com");
        }
    }
}
