/*
 * Runs the options popup: BGM and SFX volume sliders, a language picker, logout and purchase
 * restore. Awake wires the sliders to OptionDataManager and builds one OptionPopLanguageUI row per
 * _languageInfoList entry from the template, and clicking a row selects its language. OpenPop
 * registers the popup with the current SceneBase, refreshes the sliders and flag from saved
 * options, then plays the open tween. ClosePop unregisters the popup first and deactivates the
 * object when the close tween finishes. A confirmed language change saves the choice, changes
 * fonts, points SceneLoader at the current scene and starts the screen FadeOut.
 */
namespace AS
{
    using System;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using Firebase.Analytics;

    public class OptionPop : CommonBehaviour, IPopUp
    {
        #region Variables
        [Header("[UI Group]")]
        [SerializeField]
        private GameObject _uiGroup;

        [Header("[UI Group]")]
        [SerializeField]
        private Image _bg;

        [Header("[Slider]")]
        [SerializeField]
        private Slider _bgmSlider;

        [SerializeField]
        private Slider _sfxSlider;

        [Header("[언어 선택 관련]")]
        [SerializeField]
        private GameObject _languagePop;

        [SerializeField]
        private Image _languageSelectImage;

        [SerializeField]
        private OptionPopLanguageUI _languageUI;

        [SerializeField]
        private Transform _languageUIParent;

        private bool _isOpenLanguageSelectPop = false;

        [Header("[언어 선택 정보]")]
        [SerializeField]
        private LanguageInfo[] _languageInfoList;

        private List<OptionPopLanguageUI> _languageUIList = new List<OptionPopLanguageUI>();

        [Serializable]
        public class LanguageInfo
        {
            public LanguageType LanguageType;
            public Sprite LanguageSprite;
            public string LanguageCode;
        }
        #endregion Variables


        #region Virables PopUp BackButton
        [Header("[UI Canvas]")]
        [SerializeField]
        private Canvas[] _canvas;

        [Header("[DependencyObjectList]")]
        [SerializeField]
        private GameObject[] _cameraDependencyObjectList;
        #endregion Virables PopUp BackButton

        #region Properties

        public Canvas[] canvas
        {
            get { return this._canvas; }
        }

        public GameObject[] cameraDependencyObjectList
        {
            get { return this._cameraDependencyObjectList; }
        }

        #endregion Properties

        #region IPopUpWindow Methods
        public void AddPopUpIInterface()
        {
            // Requires a current SceneBase, since the result is used without a null check.
            var scene = GameManager.SceneCtr.GetScene<SceneBase>();
            scene.AddPopUp(this);
        }

        public void RemovePopUpIInterface()
        {
            var scene = GameManager.SceneCtr.GetScene<SceneBase>();
            scene.RemovePopUp(this);
        }

        /// <summary>
        /// isUnconditional is not used; this closes through the same path as OnClickClose.
        /// </summary>
        public void ClosePopUp(bool isUnconditional = false)
        {
            this.ClosePop();
        }

        #endregion IPopUpWindow Methods

        private void Awake()
        {
            // Each listener both stores the value in OptionDataManager and writes it back to its
            // slider, and OpenPop calls them directly to push saved volumes into the sliders.
            _bgmSlider.onValueChanged.AddListener(this.BGMSliderEvent);
            _sfxSlider.onValueChanged.AddListener(this.SFXSliderEvent);

            // Read once here to mark the initially selected row; OnClickLanguagePop refreshes the
            // marks later.
            LanguageType languageType = OptionDataManager.Instance.LanguageType;

            for (int i = 0; i < _languageInfoList.Length; i++)
            {
                // Each row is a clone of the template, parented with worldPositionStays false so
                // it takes the parent's local layout; the template itself is hidden after the
                // loop.
                var popLanguage = Instantiate(_languageUI);

                if (popLanguage)
                {
                    popLanguage.SetLanguageUI(_languageInfoList[i].LanguageType, languageType ,_languageInfoList[i].LanguageSprite);
                    popLanguage.transform.SetParent(_languageUIParent ,false);
                    // The type is copied into a local so each lambda captures its own language;
                    // capturing i would read the shared loop variable, which equals the array
                    // length once the loop ends.
                    var type = _languageInfoList[i].LanguageType;
                    popLanguage.SelectButton.onClick.AddListener(() => OnClickSelectLanguage(type));
                    _languageUIList.Add(popLanguage);
                }
            }

            _languageUI.gameObject.SetActive(false);
        }

        private void ClosePop()
        {
            this.RemovePopUpIInterface();
            // Unregistering before the tween means the scene stops treating the popup as open at
            // once, while the object stays active until the close tween's callback deactivates it.
            TweenAnimationUtility.ClosePopUpTween(_uiGroup, _bg, 0f, () =>
                {
                    this.gameObject.SetActive(false);
                }, TweenAnimationUtility.CLOSE_POP_DURATION_TIME);
        }

        /// <summary>
        /// Linear search that returns the first matching code, or an empty string when the type is
        /// not listed.
        /// </summary>
        private string GetLanguageCode(LanguageType type)
        {
            for (int i = 0; i < _languageInfoList.Length; i++)
            {
                LanguageInfo info = _languageInfoList[i];

                if (info.LanguageType == type)
                {
                    return info.LanguageCode;
                }
            }

            return string.Empty;
        }

        private void SetLanguageSprite(LanguageType type)
        {
            _languageSelectImage.sprite = GetLanguageSprite(type);
        }

        /// <summary>
        /// Returns the first match, or null, which leaves the select image with no sprite.
        /// </summary>
        private Sprite GetLanguageSprite(LanguageType type)
        {
            for (int i = 0; i < _languageInfoList.Length; i++)
            {
                LanguageInfo info = _languageInfoList[i];

                if (info.LanguageType == type)
                {
                    return info.LanguageSprite;
                }
            }

            return null;
        }

        #region Event
        private void BGMSliderEvent(float value)
        {
            _bgmSlider.value = value;
            OptionDataManager.Instance.BGMVolume = value;
        }

        private void SFXSliderEvent(float value)
        {
            _sfxSlider.value = value;
            OptionDataManager.Instance.SFXVolume = value;
        }
        #endregion Event

        #region ButtonClick
        /// <summary>
        /// Registers the popup, syncs the sliders and flag from OptionDataManager and closes any
        /// leftover language list, and only then activates and tweens, so the popup appears with
        /// current values.
        /// </summary>
        public void OpenPop()
        {
            this.AddPopUpIInterface();

            BGMSliderEvent(OptionDataManager.Instance.BGMVolume);
            SFXSliderEvent(OptionDataManager.Instance.SFXVolume);
            SetLanguageSprite(OptionDataManager.Instance.LanguageType);

            _isOpenLanguageSelectPop = false;
            _languagePop.SetActive(false);

            this.gameObject.SetActive(true);
            TweenAnimationUtility.OpenPopUpTween(_uiGroup, _bg, 0f, null ,TweenAnimationUtility.OPEN_POP_DURATION_TIME);
        }

        /// <summary>
        /// Toggles the language list; the selection marks are refreshed only when it opens, and the
        /// row for the current language becomes non-interactable.
        /// </summary>
        public void OnClickLanguagePop()
        {
            _isOpenLanguageSelectPop = !_isOpenLanguageSelectPop;

            if (_isOpenLanguageSelectPop)
            {
                LanguageType languageType = OptionDataManager.Instance.LanguageType;

                for (int i = 0; i < _languageUIList.Count; i++)
                {
                    var popLanguage = _languageUIList[i];

                    if (popLanguage)
                    {
                        popLanguage.SetSelect(languageType);
                    }
                }
            }

            _languagePop.SetActive(_isOpenLanguageSelectPop);
        }

        public void OnClickSelectLanguage(LanguageType languageType)
        {
            _isOpenLanguageSelectPop = false;

            _languagePop.SetActive(false);

            // Looks up the localized name of the chosen language through its code and formats it
            // into the confirmation text; nothing changes unless the user confirms.
            var descriptionLanguage = LanguageUtility.GetDescription(GetLanguageCode(languageType));
            var txt = string.Format(LanguageUtility.GetDescription("MSG_POP_LANGUAGE_CHANGE"), descriptionLanguage);

            MessageBoxUtility.MessageBoxConfirmCancel(txt, () =>
            {
                // On confirm, the sprite and saved language update first, then message-box titles
                // and fonts, and the current scene is set as the load target before the fade out.
                SetLanguageSprite(languageType);
                OptionDataManager.Instance.LanguageType = languageType;
                MessageBoxUtility.RefreshMessageBoxTitleText(languageType);

                FontUtility.ChangeFont();

                SceneLoader.Instance.LoadsceneType = GameManager.SceneCtr.CurrentScene;
                FadeInOut.Instance.FadeOut();
            });
        }

        public void OnClickLogout()
        {
            // Confirm requests quit and logs the success event; cancel only logs the cancel event.
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("OPTION_MSG_LOG_OUT"), () =>
                {
                    Application.Quit();
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_setting_exit_success_button_touch);
                }, () =>
                    {
                        FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_setting_exit_cancel_button_touch);
                    });
        }

        public void OnClickRestore()
        {
            // Restore is refused with a message until LoginManager reports a successful login.
            if (!LoginManager.Instance.IsLoginProcessSuccess)
            {
                MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("MAIN_DONOT_STARTLOGIN_ERROR"));
                return;
            }
            
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_setting_restore_button_touch);

            //광고제거 리스트 복구
            var purchaseDataList = Purchaser.PurchaseDataList;
            // Each purchase whose productId maps to a package item adds that item's Index to the
            // saved purchase info; null entries and unmapped product ids are skipped.
            for (int i = 0; i < purchaseDataList.Count; i++)
            {
                var purchaseData = purchaseDataList[i];

                if (purchaseData != null)
                {
                    PackageItemCSVData info = PackageItemUtility.GetPackageItemInfo(purchaseData.productId);

                    if (info != null)
                    {
                        OffLineDataManager.Instance.PurchaseInfo.AddPackageItem(info.Index);
                    }
                }
            }

            // Saves once after the loop and shows the success message even when nothing matched,
            // then repositions the main icons and hides the banner if the purchase info now grants
            // ad skipping.
            OffLineDataManager.Instance.SavePurchaseInfoData();
            MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("PURCHASE_IAPRESTORE_SUCCESS"));
            MainIconUI.Instance.ChangeIconPosition(OffLineDataManager.Instance.PurchaseInfo.IsADSkip);

            if (OffLineDataManager.Instance.PurchaseInfo.IsADSkip)
            {
                ADUtility.EnableBanner(false);
            }
        }

        public void OnClickClose()
        {
            this.ClosePop();
        }

        
        #endregion
    }
}
