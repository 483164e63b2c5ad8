/*
 * Runs the screenshot panel: showing and hiding its UI, taking a capture with a white flash, and
 * optionally sharing the image. AppearAction and DisAppearAction also hide or restore the default
 * main icons and the bottom icon bar. They register or unregister the panel with the current
 * scene's popup list, and the scene can close it through ClosePopUp. Both capture buttons first
 * log an event. Unless a purchase skips ads, they add to a saved ad counter taken from the
 * interstitial ad table and show an interstitial ad before capturing once the counter reaches its
 * threshold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class ScreenShotUI : CommonBehaviour, IPopUp
    {
        //==================================================================================================
        // Static Member Var
        //==================================================================================================
        //==================================================================================================
        // Inspector Var
        //==================================================================================================
        [Header("[UI Group]")]
        [SerializeField]
        private GameObject _uiGroup;
        [Header("[Capture Particle]")]
        [SerializeField]
        private ParticleSystem _captureParticle;
        [Header("[Capture]")]
        [SerializeField]
        private Image _captureBG;
        [SerializeField]
        private float _captureBGMaxAlpha = 0.8f;
        [SerializeField]
        private float _captureBGAniTime;

        [Header("[UI Canvas]")]
        [SerializeField]
        private Canvas[] _canvas;
        [Header("[DependencyObjectList]")]
        [SerializeField]
        private GameObject[] _cameraDependencyObjectList;

        //==================================================================================================
        // Member Var
        //==================================================================================================
        //==================================================================================================
        // Property
        //==================================================================================================

        public Canvas[] canvas { get { return _canvas; } }
        public GameObject[] cameraDependencyObjectList { get { return _cameraDependencyObjectList; } }

        /// <summary>
        /// Registers this panel with the current scene's popup list; AppearAction calls it each
        /// time the panel opens.
        /// </summary>
        public void AddPopUpIInterface()
        {
            SceneBase currentScene = GameManager.SceneCtr.GetScene<SceneBase>();
            currentScene.AddPopUp(this);
        }

        public void RemovePopUpIInterface()
        {
            SceneBase currentScene = GameManager.SceneCtr.GetScene<SceneBase>();
            currentScene.RemovePopUp(this);
        }

        /// <summary>
        /// isUnconditional is ignored, and the panel closes the same way as on a background tap.
        /// </summary>
        public void ClosePopUp(bool isUnconditional = false)
        {
            DisAppearAction();
        }

        //==================================================================================================
        // Method
        //==================================================================================================
        private void Awake()
        {
            // The panel and the flash image start hidden until AppearAction or a capture turns
            // them on.
            _uiGroup.SetActive(false);
            _captureBG.enabled = false;
        }
        public void AppearAction()
        {
            _uiGroup.SetActive(true);
            MainIconUI.Instance.SetDefaultIconEnable(false);
            BottomIconScrollController.Instance.DisAppearAction();
            AddPopUpIInterface();
        }

        public void DisAppearAction()
        {
            _uiGroup.SetActive(false);
            // Closing restores the default icons and the bottom icon bar, which AppearAction hid.
            MainIconUI.Instance.SetDefaultIconEnable(true);
            BottomIconScrollController.Instance.AppearAction();
            RemovePopUpIInterface();
        }

        private void ScreenShotCapture()
        {
            SoundManagerEntryExtension.Play(FXSound.Capture, 1.0f);
            // The flash starts fully transparent and fades to _captureBGMaxAlpha over
            // _captureBGAniTime. It fades back once through the ping-pong loop, and the image is
            // disabled when the tween completes.
            _captureBG.color = Color.white.SetAlpha(0.0f);
            _captureBG.enabled = true;
            LeanTween.alpha(_captureBG.rectTransform, _captureBGMaxAlpha, _captureBGAniTime).setLoopPingPong(1).setOnComplete(() =>
            {
                _captureBG.enabled = false;
            });

            // A successful capture needs no further action here, while a failure shows the
            // returned error message.
            CaptureScreenShotUtility.CaptureScreenShotPicture(TextureFormat.ARGB32, (result, errorMsg) =>
            {
                if (result)
                {

                }
                else
                {
                    MessageBoxUtility.MessageBoxConfirm(errorMsg, btnstringType: BtnStringType.Confirm_Cancel);
                }
            });
        }

        private void ScreenShotCaptureAndShare()
        {
            SoundManagerEntryExtension.Play(FXSound.Capture, 1.0f);
            _captureBG.color = Color.white.SetAlpha(0.0f);
            _captureBG.enabled = true;
            LeanTween.alpha(_captureBG.rectTransform, _captureBGMaxAlpha, _captureBGAniTime).setLoopPingPong(1).setOnComplete(() =>
            {
                _captureBG.enabled = false;
            });

            // Writes the capture to a temporary local file. On success, that file's path from
            // GetTempFilePath is passed to ShareUtility with localized text and title.
            CaptureScreenShotUtility.CaptureScreenShotLocalTemp(TextureFormat.ARGB32, (result, errorMsg) =>
            {
                if (result)
                {
                    ShareUtility.ShareTexture(string.Empty, LanguageUtility.GetDescription("MAIN_SHARE_CONTENTS"), LanguageUtility.GetDescription("SHARE_TITLE"), CaptureScreenShotUtility.GetTempFilePath());
                }
                else
                {
                    MessageBoxUtility.MessageBoxConfirm(errorMsg, btnstringType: BtnStringType.Confirm_Cancel);
                }
            });
        }

        public void OnClickBG()
        {
            DisAppearAction();
        }

        public void OnClickScreenShotPicture()
        {
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.picture_capture_success_button_touch);
            // Purchased ad skipping captures at once and leaves AdCount untouched.
            if (OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
            {
                ScreenShotCapture();
                return;
            }

            LocalUserInfoData userInfo = OffLineDataManager.Instance.UserInfo;
            IntersstitialAdCSVData csv = IntersstitialAdUtility.GetInterstitialADInfo(userInfo.TestType);
            // Without a table row for the user's TestType, the capture runs with no ad counting.
            if (csv != null)
            {
                int addCount = csv.CaptureIncreaseCount;
                int viewAdCount = csv.ViewADCount;

                // Each capture adds CaptureIncreaseCount to AdCount. With an increase of 1 and a
                // ViewADCount of 3, the first two clicks capture directly and save counts 1 and 2.
                // The third click reaches 3 and shows an ad, and after the ad it captures and
                // lowers the count back to 0.
                userInfo.AdCount += addCount;
                if (userInfo.AdCount >= viewAdCount)
                {
                    // The capture and the counter decrease run only in the ad's success callback;
                    // the error callback shows a message without capturing.
                    ADUtility.ShowInterstitialAD(() =>
                    {
                        ScreenShotCapture();
                        userInfo.AdCount -= viewAdCount;
                        OffLineDataManager.Instance.SaveUserInfoData();
                    }, (errorMsg) =>
                    {
                        MessageBoxUtility.MessageBoxConfirm(errorMsg, btnstringType: BtnStringType.Confirm_Cancel);
                    });
                }
                else
                {
                    ScreenShotCapture();
                    OffLineDataManager.Instance.SaveUserInfoData();
                }
            }
            else
            {
                ScreenShotCapture();
            }
        }

        public void OnClickScreenShotAndShare()
        {
            // Uses the same ad counting as OnClickScreenShotPicture and shares its AdCount, but
            // each allowed capture is also shared.
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.picture_share_button_touch);
            if (OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
            {
                ScreenShotCaptureAndShare();
                return;
            }

            LocalUserInfoData userInfo = OffLineDataManager.Instance.UserInfo;
            IntersstitialAdCSVData csv = IntersstitialAdUtility.GetInterstitialADInfo(userInfo.TestType);
            if (csv != null)
            {
                int addCount = csv.CaptureIncreaseCount;
                int viewAdCount = csv.ViewADCount;

                userInfo.AdCount += addCount;
                if (userInfo.AdCount >= viewAdCount)
                {
                    ADUtility.ShowInterstitialAD(() =>
                    {
                        ScreenShotCaptureAndShare();
                        userInfo.AdCount -= viewAdCount;
                        OffLineDataManager.Instance.SaveUserInfoData();
                    }, (errorMsg) =>
                    {
                        MessageBoxUtility.MessageBoxConfirm(errorMsg, btnstringType: BtnStringType.Confirm_Cancel);
                    });
                }
                else
                {
                    ScreenShotCaptureAndShare();
                    OffLineDataManager.Instance.SaveUserInfoData();
                }
            }
            else
            {
                ScreenShotCaptureAndShare();
            }
        }

        public void OnClickInstargram()
        {
            // Opens a URL read from localized text, then logs the tap.
            Application.OpenURL(LanguageUtility.GetDescription("SHARE_INSTARGRAM_URL"));
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.picture_instagram_button_touch);
        }

        public void OnClickTwitter()
        {
            Application.OpenURL(LanguageUtility.GetDescription("SHARE_TWITTER_URL"));
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.picture_twitter_button_touch);
        }
    }
}
