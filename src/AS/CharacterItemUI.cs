/*
 * Shows one slot of the character grid: either a "plus" slot for creating a character or a saved
 * character's thumbnail. SetCharacterItem picks the layout from the slot's scroll type and loads
 * the thumbnail from OffLineDataManager. The button handlers start creating, editing, deleting, or
 * placing a character. Creating and editing hide the thumbnail panel, open the character editor on
 * the parts page, and turn the decoration UI off. Placing a character adds it to the scene and
 * turns the decoration UI back on.
 */
using UnityEngine;
using UnityEngine.UI;
namespace AS
{

    public class CharacterItemUI : CommonBehaviour
    {
        [Header("[UI Group]")]
        [SerializeField] private GameObject _uiGroup;

        [Header("[Plus UI Group]")]
        [SerializeField] private GameObject _plusUIGroup;

        [Header("[Character UI Group]")]
        [SerializeField] private GameObject _characterUIGroup;

        [Header("[Character Image]")]
        [SerializeField] private Image _characterImage;

        private CharacterScrollInfo _characterInfo = null;

        /// <summary>
        /// Cached visibility of _uiGroup. It starts true, so an initial EnableUI(true) changes
        /// nothing.
        /// </summary>
        bool _isEnable = true;

        public void SetCharacterItem(CharacterScrollInfo characterInfo)
        {
            _characterInfo = characterInfo;
            // A null entry hides the whole slot; the rows use this for empty places.
            if (_characterInfo == null)
            {
                EnableUI(false);
                return;
            }
            EnableUI(true);


            bool isCharacterType = characterInfo.ScrollType == CharacterScrollType.Character;

            _plusUIGroup.SetActive(!isCharacterType);
            _characterUIGroup.SetActive(isCharacterType);

            if (isCharacterType)
            {
                // If no saved character matches the index, the image keeps whatever sprite it had
                // before.
                LocalCharacter info = OffLineDataManager.Instance.CharacterInfo.GetCharacterInfo(_characterInfo.CharacterIndex);
                if (info != null)
                {
                    _characterImage.sprite = info.Thumbnail;
                }
            }
        }

        public void RefreshCharacterItem()
        {
            SetCharacterItem(_characterInfo);
        }

        public void EnableUI(bool enable)
        {
            // Skips SetActive when the requested state equals the cached one.
            if (_isEnable == enable)
            {
                return;
            }
            _isEnable = enable;

            _uiGroup.SetActive(enable);
        }

        public void OnClickCharacterPlusBtn()
        {
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_character_plus_button_touch);
            int characterCount = OffLineDataManager.Instance.CharacterInfo.CharacterList.Count;
            // Creation stops at the cap. For example, with CHARACTER_MAX_COUNT of 6 and 6 saved
            // characters, only the message box appears.
            if (characterCount >= ConstantUtility.CHARACTER_MAX_COUNT)
            {
                MessageBoxUtility.MessageBoxConfirm(LanguageUtility.GetDescription("EXCEED_CHARACTER_COUNT"));
                return;
            }

            // New characters always start as Female; the same gender is passed to both the editor
            // and the parts page.
            Gender gender = Gender.Female;
            ThumbnailUI.Instance.DisAppearAction();
            int characterIndex = OffLineDataManager.Instance.CharacterInfo.GetNextCharacterIndex();

            // The third argument is true here and false in OnClickChangeCharacterBtn, the only
            // difference between creating and editing in the editor call.
            DecorationCharacterController.Instance.SetCharacterDecoration(characterIndex, gender, true);
            ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Parts, gender);
            DecorationUIGroup.Instance.SetEnable(false);

        }

        public void OnClickCharacterDeleteBtn()
        {
            MessageBoxUtility.MessageBoxConfirmCancel(LanguageUtility.GetDescription("MAIN_CHARACTER_MSG_DELETE")
                , () => {
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_character_delete_success_button_touch);
                    // Deletes, saves, and then reloads the grid, so the rows are rebuilt without
                    // the removed character.
                    OffLineDataManager.Instance.CharacterInfo.DeleteCharacter(_characterInfo.CharacterIndex);
                    OffLineDataManager.Instance.SaveCharacterInfoData();
                    CharacterScrollController.Instance.LoadData();
                }
                , () => {
                    FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_character_delete_cancel_button_touch);
                });
        }

        public void OnClickChangeCharacterBtn()
        {
            FirebaseLogEvnet.FirebaseEventLog(FirebaseEvent.main_character_modify_button_touch);
            LocalCharacter info = OffLineDataManager.Instance.CharacterInfo.GetCharacterInfo(_characterInfo.CharacterIndex);

            if (info != null)
            {
                ThumbnailUI.Instance.DisAppearAction();
                // Passes the saved parts and motion so the editor opens on the existing look.
                DecorationCharacterController.Instance.SetCharacterDecoration(info.CharacterIndex, info.Gender, false, info.PartsList, info.MotionIndex);
                ThumbnailUI.Instance.SetThumbnailUI(ThumbnailType.Parts, info.Gender);

                DecorationUIGroup.Instance.SetEnable(false);
            }
        }

        public void OnClickCharacterBtn()
        {
            LocalCharacter info = OffLineDataManager.Instance.CharacterInfo.GetCharacterInfo(_characterInfo.CharacterIndex);

            if (info != null)
            {
                // Placing a character closes the editor first and then adds an avatar copy of the
                // saved parts to the scene's object list.
                DecorationCharacterController.Instance.SetEnable(false);

                DecorationObjectListController.Instance.AddAvatar(info.Gender, false, info.PartsList, info.MotionIndex);

                DecorationUIGroup.Instance.SetEnable(true);

            }

        }
    }
}
