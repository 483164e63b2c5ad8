/*
 * Runs the popup that hosts every thumbnail list and picks which scroll controller to load and
 * show from a ThumbnailType. SetThumbnailUI looks up the title entry, stores _type, sets the
 * header, loads the matching controller and then calls AppearAction. AppearAction shows that
 * controller, sets the main icons and registers the popup with the current scene. Closing goes
 * through ClosePopUp or OnClickClose into DisAppearAction, which hides the same controller and
 * unregisters the popup. _type links these steps: it is read while opening and closing and set
 * back to None at the end.
 */
using Firebase.Analytics;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class ThumbnailUI : CommonBehaviour, IPopUp
    {
        [Header("[Title UI Group]")]
        [SerializeField]
        private GameObject _titleUIGroup;

        [Header("[PartsType List UI Group]")]
        [SerializeField]
        private GameObject _partsTypeListUIGroup;

        [Header("[Icon Image]")]
        [SerializeField]
        private Image _iconImage;

        [Header("[Title Text]")]
        [SerializeField]
        private Text _titleText;

        [Header("[Title Info]")]
        [SerializeField]
        private ThumbnailTitleInfo[] _thumbnailTitleInfoList;

        [Header("[BG Back Button]")]
        [SerializeField]
        private GameObject _bgBackButtonObject;

        [SerializeField]
        private PartsTypeListScrollController _partsTypeListController;

        /// <summary>
        /// Set by SetThumbnailUI and reset to ThumbnailType.None by DisAppearAction and
        /// OnClickClose; the show, hide and close paths all branch on it.
        /// </summary>
        private ThumbnailType _type;

        /// <summary>
        /// True between AppearAction and DisAppearAction.
        /// </summary>
        private bool _isOpen;
        public bool IsOpen => _isOpen;

        public ThumbnailType CurrentThumbnailType => _type;

        #region Singleton

        private static ThumbnailUI _instance;

        public static ThumbnailUI Instance => _instance;

        #endregion Singleton

        #region IPopUp

        [SerializeField]
        [Header("[UI Canvas]")]
        private Canvas[] _canvas;
        /// <summary>
        /// Exposes the inspector arrays through the IPopUp members.
        /// </summary>
        public Canvas[] canvas => _canvas;

        [SerializeField]
        [Header("[DependencyObjectList]")]
        private GameObject[] _cameraDependencyObjectList;
        public GameObject[] cameraDependencyObjectList => _cameraDependencyObjectList;

        #endregion IPopUp

        #region IPopUp

        /// <summary>
        /// Registers with whatever SceneBase the scene controller returns. It is called on every
        /// AppearAction and paired with RemovePopUpIInterface in DisAppearAction.
        /// </summary>
        public void AddPopUpIInterface()
        {
            SceneBase scene = GameManager.SceneCtr.GetScene<SceneBase>();
            scene.AddPopUp(this);
        }

        public void RemovePopUpIInterface()
        {
            SceneBase scene = GameManager.SceneCtr.GetScene<SceneBase>();
            scene.RemovePopUp(this);
        }

        /// <summary>
        /// Only the Parts list with a character set asks before closing; every other state closes
        /// straight away through OnClickClose.
        /// </summary>
        public void ClosePopUp(bool isUnconditional = false)
        {
            if (_type == ThumbnailType.Parts && DecorationCharacterController.Instance.IsSetCharacter)
            {
                // Confirm saves, and the save's capture callback closes the popup; cancel closes it
                // without saving.
                MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("CHARACTER_MSG_SAVE"), () =>
                {
                    // The logged event depends on the gender currently held by the character
                    // controller.
                    FirebaseEvent firebaseEvent = DecorationCharacterController.Instance.GetCurrentGender() == Gender.Male ? FirebaseEvent.Change_Avatar_Confirm_Male : FirebaseEvent.Change_Avatar_Confirm_Female;
                    FirebaseLogEvnet.FirebaseEventLog(firebaseEvent);

                    DecorationCharacterController.Instance.SaveCharacter();
                }, () =>
                {
                    FirebaseEvent firebaseEvent = DecorationCharacterController.Instance.GetCurrentGender() == Gender.Male ? FirebaseEvent.Change_Avatar_Cancel_Male : FirebaseEvent.Change_Avatar_Cancel_Female;
                    FirebaseLogEvnet.FirebaseEventLog(firebaseEvent);

                    OnClickClose();
                }, btnstringType: BtnStringType.Confirm_Cancel);
            }
            else
            {
                OnClickClose();
            }
        }

        #endregion IPopUp


        private void Awake()
        {
            // Stored before hiding, so SetThumbnailUI can be reached through Instance while the
            // popup is inactive. The BG back button also starts hidden.
            _instance = this;

            this.gameObject.SetActive(false);

            _bgBackButtonObject.SetActive(false);
        }

        /// <summary>
        /// Linear search that returns the first entry whose Type matches, or null when none does.
        /// </summary>
        private ThumbnailTitleInfo GetThumbnailTitleInfo(ThumbnailType type)
        {
            for(int i = 0; i < _thumbnailTitleInfoList.Length; i++)
            {
                var itemInfo = _thumbnailTitleInfoList[i];
                if(itemInfo.Type == type)
                {
                    return itemInfo;
                }
            }

            return null;
        }

        #region Common Action

        public void AppearAction()
        {
            // The Y position is reset on every appearance, so a DecorationSave offset does not
            // carry over to the next type.
            this.transform.localPosition = this.transform.localPosition.SetY(_type == ThumbnailType.DecorationSave ? 317f : 0f);
            // The back button is shown for every type except Parts and is hidden again in
            // DisAppearAction.
            if(_type != ThumbnailType.Parts)
            {
                _bgBackButtonObject.SetActive(true);
            }
            // BG and Preset use the three-per-row big controller. This routing has to match the
            // routing in SetThumbnailUI and DisAppearAction, or a list would be loaded in one
            // controller but shown or hidden in another.
            switch (_type)
            {
                case ThumbnailType.Parts:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Motion:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    ThumbnailScrollController.Instance.AppearAction();
                    break;
                case ThumbnailType.BG:
                case ThumbnailType.Preset:
                    ThumbnailBigScrollController.Instance.AppearAction();
                    break;
                case ThumbnailType.Character:
                    CharacterScrollController.Instance.AppearAction();
                    break;
                case ThumbnailType.DecorationSave:
                    DecorationThumbnailScrollController.Instance.AppearAction();
                    break;
            }

            this.gameObject.SetActive(true);

            // Parts switches the main icon to the character view; all other types use the
            // decoration view.
            MainIconUI.Instance.SetMainIcon(_type == ThumbnailType.Parts ? MainViewType.Character : MainViewType.Decoration);
            MainIconUI.Instance.SetEnableTopIcon(false);

            AddPopUpIInterface();

            _isOpen = true;
        }

        public void DisAppearAction()
        {
            this.gameObject.SetActive(false);

            _bgBackButtonObject.SetActive(false);

            // Relies on _type still holding the opened type, which is why _type is reset only
            // after this switch.
            switch (_type)
            {
                case ThumbnailType.Parts:
                    // Parts also disables the character controller before hiding its list.
                    DecorationCharacterController.Instance.SetEnable(false);
                    ThumbnailScrollController.Instance.DisAppearAction();
                    break;

                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Motion:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    ThumbnailScrollController.Instance.DisAppearAction();
                    break;

                case ThumbnailType.BG:
                case ThumbnailType.Preset:
                    ThumbnailBigScrollController.Instance.DisAppearAction();
                    break;

                case ThumbnailType.Character:
                    CharacterScrollController.Instance.DisAppearAction();
                    break;
                case ThumbnailType.DecorationSave:
                    DecorationThumbnailScrollController.Instance.DisAppearAction();
                    break;
            }

            RemovePopUpIInterface();

            _isOpen = false;

            _type = ThumbnailType.None;
        }

        /// <summary>
        /// A type with no title entry returns before anything changes. Every type opened here,
        /// Parts included, therefore needs an entry in _thumbnailTitleInfoList, even though Parts
        /// hides the title group.
        /// </summary>
        public void SetThumbnailUI(ThumbnailType type, Gender gender = Gender.None, Parts parts = Parts.None)
        {
            var thumbnailTitleInfo = GetThumbnailTitleInfo(type);
            if (thumbnailTitleInfo == null)
            {
                return;
            }

            _type = type;

            var isEnablePartsUI = (type == ThumbnailType.Parts);
            _titleUIGroup.SetActive(!isEnablePartsUI);
            _partsTypeListUIGroup.SetActive(isEnablePartsUI);

            // Defaults the part slot to Hair; the value is used only by the Parts branches below.
            if (parts == Parts.None)
            {
                parts = Parts.Hair;
            }

            // Parts shows the parts-type tab list instead of the icon and the localized title.
            if (isEnablePartsUI)
            {
                _partsTypeListController.LoadData(parts);
            }
            else
            {
                _iconImage.sprite = thumbnailTitleInfo.IconSprite;
                _titleText.text = LanguageUtility.GetDescription(thumbnailTitleInfo.TitleTextCode);
            }

            switch (type)
            {
                case ThumbnailType.Parts:
                    ThumbnailScrollController.Instance.LoadData(type, gender, parts);
                    break;

                case ThumbnailType.BG:
                case ThumbnailType.Preset:
                    ThumbnailBigScrollController.Instance.LoadData(type);
                    break;

                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Motion:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    // Only the type is passed, so these lists load with Gender.None and
                    // Parts.None.
                    ThumbnailScrollController.Instance.LoadData(type);
                    break;

                case ThumbnailType.Character:
                    CharacterScrollController.Instance.LoadData();
                    break;
                case ThumbnailType.DecorationSave:
                    DecorationThumbnailScrollController.Instance.LoadData();
                    break;
            }

            // Called last so that AppearAction sees the _type stored above.
            AppearAction();
        }


        #endregion Common Action

        #region Event

        /// <summary>
        /// Hides the current list and the popup, then sets the main icon back to decoration, even
        /// when Parts had set it to character. It also shows the bottom icon bar again.
        /// </summary>
        public void OnClickClose()
        {
            DisAppearAction();

            MainIconUI.Instance.SetEnableTopIcon(false);
            MainIconUI.Instance.SetMainIcon(MainViewType.Decoration);

            BottomIconScrollController.Instance.AppearAction();

            _type = ThumbnailType.None;
        }

        #endregion Event
    }
}
