/*
 * Starts a transition to the configured scene, either directly or through a loading scene, using
 * the scene controller's async and mode settings. The most recent SceneLoader to run Awake is
 * exposed as the static Instance. IsSceneLoad turns true once a load has been requested.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace AS
{
    public class SceneLoader : CommonBehaviour
    {
        [Header("[다음 씬]")]
        public SceneType LoadsceneType;

        [Header("[비동기 로드 사용 여부]")]
        public bool UseAsync;

        [Header("[현재는 Single 만 지원함]")]
        public LoadSceneMode LoadSceneMode;

        [Header("[로딩 씬의 사용여부]")]
        public bool UseLoadScene;
        [Header("[로딩 씬의 종류]")]
        public SceneType LoadingSceneType = SceneType.Loading;


        [Header("[Raycast Image]")]
        [SerializeField] private Image _rayCastImage;

        private bool _isSceneLoad = false;

        private static SceneLoader _instance;

        public static SceneLoader Instance
        {
            get
            {
                return _instance;
            }
        }

        public bool IsSceneLoad { get => _isSceneLoad; }

        private void Awake()
        {
            // Each Awake overwrites the static reference, so Instance points to whichever loader
            // woke last.
            _instance = this;

            if (_rayCastImage)
            {
                _rayCastImage.enabled = false;
            }
        }

        [ButtonAttribute]
        public void SceneLoad()
        {
            StartCoroutine(SceneLoadCheck());
        }

        /// <summary>
        /// The raycast image, disabled in Awake, is enabled before the load call. IsSceneLoad is
        /// set and is not reset here. The coroutine ends one frame after it issues the load
        /// request.
        /// </summary>
        IEnumerator SceneLoadCheck()
        {
            _isSceneLoad = true;
            if (_rayCastImage)
            {
                _rayCastImage.enabled = true;
            }
            if (UseLoadScene)
            {
                GameManager.SceneCtr.LoadLoadingScene(LoadingSceneType, LoadsceneType, UseAsync, LoadSceneMode);
            }
            else
            {
                GameManager.SceneCtr.LoadScene(LoadsceneType, UseAsync, LoadSceneMode);
            }
            yield return null;
        }
    }
}
