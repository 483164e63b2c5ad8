/*
 * Controls the main screen's icon buttons and routes their clicks to other screen controllers.
 * SetMainIcon switches the visible button groups to match the current view type.
 * SetDefaultIconEnable and SetEnableTopIcon switch whole groups on and off as panels such as the
 * screenshot UI open and close. Most click handlers ask for confirmation through
 * MessageBoxUtility, then call singletons such as ThumbnailUI, DecorationCharacterController and
 * the decoration list controllers, and log Firebase events. OnClickScreenShotShareBtn also keeps a
 * saved click count in OffLineDataManager's user info, which opens the review popup once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class MainIconUI : CommonBehaviour
    {
        //==================================================================================================
        // Inspector Var
        //==================================================================================================
        [Header("[Default Icon]")]
        [SerializeField]
        private GameObject _bannerOffsetObject;
        [Header("[Default Icon]")]
        [SerializeField]
        private GameObject _defaultIconGroup;
        [SerializeField]
        private GameObject _shopBtnGroup;
        [SerializeField]
        private GameObject _optionBtnGroup;
        [SerializeField]
        private GameObject _decorationSaveBtnGroup;
        [SerializeField]
        private GameObject _initDecorationBtnGroup;
        [SerializeField]
        private GameObject _characterSaveBtnGroup;
        [SerializeField]
        private GameObject _screenShotShareBtnGroup;
        [SerializeField]
        private GameObject _characterGenderChangeBtnGroup;
        [SerializeField]
        private GameObject _characterBackBtnGroup;
        [SerializeField]
        private GameObject _characterInitBtnGroup;
        [SerializeField]
        private GameObject _achieveLeaderBoardShowBtnGroup;
        [SerializeField]
        private GameObject _achieveBtnGroup;
        [SerializeField]
        private GameObject _leaderBoardBtnGroup;
        [Header("[업적 관련 아이콘 이미지 처리]")]
        [SerializeField]
        private Image _achieveLeaderBoardShowBtnImage;
        [SerializeField]
        private Sprite _iosachieveLeaderBoardShowSprite;
        [Header("[Top Btn Group]")]
        [SerializeField]
        private GameObject _topBtnGroup;

        [Header("[BG Back Button]")]
        [SerializeField]
        private GameObject _bgBackButtonObject;
        [Header("[ScreenShot UI]")]
        [SerializeField]
        private ScreenShotUI _screenShotUI;
        [Header("[DecorationObjectScaleUI]")]
        [SerializeField]
        private DecorationObjectScaleRotateUI _decorationScaleRotateUI;
        [Header("[Option Pop]")]
        [SerializeField]
        private OptionPop _optionPop;
        [Header("[PackageItem Pop]")]
        [SerializeField]
        private PackageItemPop _packageItemPop;
        [Header("[Review Pop]")]
        [SerializeField]
        private ReviewPop _reviewPop;

        //==================================================================================================
        // Member Var
        //==================================================================================================
        private static MainIconUI _instance;

        /// <summary>
        /// This starts at the enum's default value, so a first SetMainIcon call with that same
        /// value returns early and changes no buttons.
        /// </summary>
        private MainViewType _currentType;

        /// <summary>
        /// Mirrors whether _defaultIconGroup was last set active. It starts true, so the group is
        /// assumed active in the scene, and a first call with true writes nothing.
        /// </summary>
        private bool _isView = true;

        //==================================================================================================
        // Property
        //==================================================================================================

        public static MainIconUI Instance
        {
            get
            {
                return _instance;
            }
        }
        //==================================================================================================
        // Method
        //==================================================================================================

        private bool _isActiveAchieveLeaderBoardBtns = false;
        /// <summary>
        /// The top icons and the background back button start hidden, and OnClickTopBtn hides them
        /// again after use.
        /// </summary>
        private void Awake()
        {
            _instance = this;

            SetEnableTopIcon(false);

            if (_achieveLeaderBoardShowBtnImage)
            {
            }
        }

        /// <summary>
        /// Each change hides all twelve button groups and then shows the set for the new view. A
        /// call with the current view returns at once.
        /// </summary>
        public void SetMainIcon(MainViewType viewType)
        {
            if (_currentType == viewType)
                return;

            _currentType = viewType;

            // The achievement and leaderboard buttons are hidden below, so the toggle flag is
            // reset to match. Otherwise the next toggle click would hide them instead of showing
            // them.
            _isActiveAchieveLeaderBoardBtns = false;

            // 모든 아이콘을 꺼버린다
            _shopBtnGroup.SetActive(false);
            _optionBtnGroup.SetActive(false);
            _decorationSaveBtnGroup.SetActive(false);
            _initDecorationBtnGroup.SetActive(false);
            _characterSaveBtnGroup.SetActive(false);
            _screenShotShareBtnGroup.SetActive(false);
            _characterGenderChangeBtnGroup.SetActive(false);
            _characterBackBtnGroup.SetActive(false);
            _characterInitBtnGroup.SetActive(false);
            _achieveLeaderBoardShowBtnGroup.SetActive(false);
            _achieveBtnGroup.SetActive(false);
            _leaderBoardBtnGroup.SetActive(false);
            // The character back and init groups are never shown here. Decoration and
            // Decoration_ThumbnailUI show the same six groups, and any other view type leaves
            // every group hidden.
            switch (viewType)
            {
                case MainViewType.Character:
                    _shopBtnGroup.SetActive(true);
                    _characterSaveBtnGroup.SetActive(true);
                    _characterGenderChangeBtnGroup.SetActive(true);
                    _achieveLeaderBoardShowBtnGroup.SetActive(true);
                    break;
                case MainViewType.Decoration:
                    _optionBtnGroup.SetActive(true);
                    _shopBtnGroup.SetActive(true);
                    _screenShotShareBtnGroup.SetActive(true);
                    _decorationSaveBtnGroup.SetActive(true);
                    _initDecorationBtnGroup.SetActive(true);
                    _achieveLeaderBoardShowBtnGroup.SetActive(true);
                    break;
                case MainViewType.Decoration_ThumbnailUI:
                    _optionBtnGroup.SetActive(true);
                    _shopBtnGroup.SetActive(true);
                    _decorationSaveBtnGroup.SetActive(true);
                    _initDecorationBtnGroup.SetActive(true);
                    _screenShotShareBtnGroup.SetActive(true);
                    _achieveLeaderBoardShowBtnGroup.SetActive(true);
                    break;
            }
        }

        public void SetDefaultIconEnable(bool enable)
        {
            if (_isView != enable)
                _defaultIconGroup.SetActive(enable);
            _isView = enable;
        }

        public void SetEnableTopIcon(bool enable)
        {
            _topBtnGroup.SetActive(enable);
            _bgBackButtonObject.SetActive(enable);
        }
        public void ChangeIconPosition(bool isADSkip)
        {
            // The banner offset object is shown only when ads are not skipped.
            _bannerOffsetObject.SetActive(!isADSkip);
        }

        public void OnClickShopBtn()
        {
            // Before login has succeeded, the shop is not opened and no Firebase event is logged;
            // the user only sees the error message.
            if (LoginManager.Instance.IsLoginProcessSuccess == false)
            {
                MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("MAIN_DONOT_STARTLOGIN_ERROR"), btnstringType: BtnStringType.Confirm_Cancel);

                return;
            }
            _packageItemPop.OpenPop();

            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.shop_button_touch);
        }

        /// <summary>
        /// Opens the option popup with no login check, unlike the shop button.
        /// </summary>
        public void OnClickOptionBtn()
        {
            _optionPop.OpenPop();

            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_setting_button_touch);
        }

        public void OnClickDecorationSaveBtn()
        {
            // Both panels are hidden before the thumbnail type is switched to DecorationSave.
            BottomIconScrollController.Instance.DisAppearAction();
            ThumbnailUI.Instance.DisAppearAction();
            ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.DecorationSave);
        }

        public void OnClickCharacterSaveBtn()
        {
            // Confirming logs a gender-specific event and saves the character. Cancelling logs its
            // own event and runs the same three steps as confirming OnClickCharacterBackBtn,
            // returning to the decoration UI with the Character thumbnail panel.
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("CHARACTER_MSG_SAVE"), () =>
            {
                FirebaseEvent saveEvent = (DecorationCharacterController.Instance.GetCurrentGender() == Gender.Male ? FirebaseEvent.male_complete_button_touch : FirebaseEvent.female_complete_button_touch);
                FirebaseLogEvnet.FirebaseEventLog(saveEvent);

                DecorationCharacterController.Instance.SaveCharacter();
            }, () =>
            {
                FirebaseEvent saveEvent = (DecorationCharacterController.Instance.GetCurrentGender() == Gender.Male ? FirebaseEvent.male_cancel_button_touch : FirebaseEvent.female_cancel_button_touch);
                FirebaseLogEvnet.FirebaseEventLog(saveEvent);

                DecorationUIGroup.Instance.SetEnable(true);
                ThumbnailUI.Instance.DisAppearAction();
                ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Character);
            }, btnstringType: BtnStringType.Confirm_Cancel);
        }

        public void OnClickCharacterBackBtn()
        {
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("CHARACTER_EDIT_CANCEL"), () =>
            {


                DecorationUIGroup.Instance.SetEnable(true);
                ThumbnailUI.Instance.DisAppearAction();
                ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Character);
            }, btnstringType: BtnStringType.Confirm_Cancel);
        }

        public void OnClickCharacterInitBtn()
        {
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("PARTS_CLEAR"), () =>
            {
                DecorationCharacterController.Instance.InitParts();
            }, btnstringType: BtnStringType.Confirm_Cancel);
        }

        public void OnClickInitDecorationBtn()
        {
            // Confirming resets the background, deletes every placed object and its UI entry, then
            // resets the object creation position. Cancelling only logs an event.
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("DECORATION_ALL_DELETE"), () =>
            {
                DecorationBGController.Instance.InitBG();
                DecorationObjectListController.Instance.DeleteItemAll();
                DecorationUIListController.Instance.DeleteItemAll();
                if (DecorationObjectListController.Instance)
                    DecorationObjectListController.Instance.InitCreatePosition();
                FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_reset_success_button_touch);
            }, () =>
            {
                FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_reset_cancel_button_touch);
            }, btnstringType: BtnStringType.Confirm_Cancel);
        }

        public void OnClickScreenShotShareBtn()
        {
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.picture_capture_button_touch);

            // The review counter runs only until the review popup has been shown once, after which
            // IsViewReviewPop stops all counting.
            if (OffLineDataManager.Instance.UserInfo.IsViewReviewPop == false)
            {
                // The count is capped at CAPTURE_BUTTON_CLICK_COUNT_MAX. If that constant were 3,
                // clicks would raise it to 1, 2 and 3, saving each change. On the third click the
                // check below opens the review popup and sets IsViewReviewPop.
                if (OffLineDataManager.Instance.UserInfo.ReviewCount < ConstantUtility.CAPTURE_BUTTON_CLICK_COUNT_MAX)
                {
                    OffLineDataManager.Instance.UserInfo.ReviewCount++;
                    OffLineDataManager.Instance.SaveUserInfoData();
                }

                if (OffLineDataManager.Instance.UserInfo.ReviewCount >= ConstantUtility.CAPTURE_BUTTON_CLICK_COUNT_MAX)
                {
                    _reviewPop.OpenPop();
                    OffLineDataManager.Instance.UserInfo.IsViewReviewPop = true;
                    OffLineDataManager.Instance.SaveUserInfoData();
                }
            }

            // Whatever happens with the review popup, the thumbnail panel is hidden and the
            // screenshot UI is opened.
            ThumbnailUI.Instance.DisAppearAction();
            _screenShotUI.AppearAction();
        }

        public void OnClickChangeGenderBtn()
        {
            DecorationCharacterController.Instance.ChangeGender();
        }

        public void OnClickTopBtn()
        {
            // Every hide path resets the panel type to None, so this goes back to the bottom icon bar.
            if (ThumbnailUI.Instance.CurrentThumbnailType != ThumbnailType.None)
            {
                ThumbnailUI.Instance.AppearAction();
            }
            else
            {
                BottomIconScrollController.Instance.AppearAction();
            }
            // Restores the default icons, closes the scale and rotate controls with a null target
            // and a scale of 1, and hides the top icons again.
            SetDefaultIconEnable(true);
            _decorationScaleRotateUI.SetScaleRotateUI(false, null, 1.0f);
            SetEnableTopIcon(false);
        }

        public void OnClickcAchieveLeaderBoardShow()
        {
            // One flag drives both the achievement and leaderboard buttons, so they appear and
            // disappear together.
            _isActiveAchieveLeaderBoardBtns = !_isActiveAchieveLeaderBoardBtns;
            _achieveBtnGroup.SetActive(_isActiveAchieveLeaderBoardBtns);
            _leaderBoardBtnGroup.SetActive(_isActiveAchieveLeaderBoardBtns);
        }
        public void OnClicAchieve()
        {
            // Flips the toggle before opening the platform achievement UI. These buttons are shown
            // only while the toggle is on, so this hides both of them.
            OnClickcAchieveLeaderBoardShow();
            SocialToolUtility.ShowAchievementUI();
        }

        public void OnClcickLeaderBoard()
        {
            // Uses the same toggle step as OnClicAchieve, then opens the leaderboard UI.
            OnClickcAchieveLeaderBoardShow();
            SocialToolUtility.ShowLeaderboardUI();
        }
    }
}
