/*
 * Fades a full-screen Image with LeanTween and exposes the last-awakened instance as a static
 * singleton. FadeIn tweens alpha from 1 to 0 and disables the image at the end. FadeOut tweens
 * alpha from 0 to 1 and leaves the image enabled, covering the screen. Each direction runs its
 * start and end EventDelegateList when the tween starts and completes, and IsFade stays true in
 * between. OptionPop calls FadeOut after a language change.
 */
namespace AS
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using System.Collections.Generic;

    public class FadeInOut : CommonBehaviour
    {
        public Image _fadeImage;

        public float _fadeDurationTime = 2f;

        public Color _defaultColor = Color.black;

        public EventDelegateList _fadeInStart = new EventDelegateList();

        public EventDelegateList _fadeInEnd = new EventDelegateList();

        public EventDelegateList _fadeOutStart = new EventDelegateList();

        public EventDelegateList _fadeOutEnd = new EventDelegateList();

        private static FadeInOut _instance = null;

        private bool _isFade = false;

        public static FadeInOut Instance
        {
            get { return _instance; }
        }

        public bool IsFade
        {
            get { return _isFade; }
        }

        #region Methods
        public void Awake()
        {
            // Each Awake overwrites the static field, so the newest instance becomes Instance.
            _instance = this;

            _fadeImage.color = _defaultColor;
        }

        [Button]
        public void FadeIn()
        {
            StartCoroutine(SetFadeInOut(true));
        }

        [Button]
        public void FadeOut()
        {
            StartCoroutine(SetFadeInOut(false));
        }

        /// <summary>
        /// The coroutine only starts the tween and ends after one frame; completion is signalled
        /// through _isFade and the end lists, not by the coroutine.
        /// </summary>
        private IEnumerator SetFadeInOut(bool isFadeIn)
        {
            _isFade = true;

            if (isFadeIn)
            {
                // setFrom forces the starting alpha, so a fade in always begins fully opaque,
                // whatever the image currently shows.
                LeanTween.alpha(_fadeImage.gameObject, 0f, _fadeDurationTime).setOnStart(() =>
                {
                    _fadeImage.enabled = true;
                    _fadeInStart.Execute();
                }).setOnComplete(() =>
                {
                    _fadeImage.enabled = false;
                    _fadeInEnd.Execute();
                    _isFade = false;
                }).setFrom(1f);
            }
            else
            {
                LeanTween.alpha(_fadeImage.gameObject, 1f, _fadeDurationTime).setOnStart(() => 
                {                
                    _fadeImage.enabled = true;
                    _fadeOutStart.Execute();
                }).setOnComplete(()=>
                {
                    _fadeOutEnd.Execute();
                    _isFade = false;
                }).setFrom(0f);
            }

            yield return null;
        }
        #endregion Methods
    }

}
