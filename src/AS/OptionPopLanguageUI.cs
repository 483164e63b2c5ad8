/*
 * One row of the language list, with a flag image, a selected marker and a button. SetSelect shows
 * the marker and disables the button when the row's language is the current one, so the active
 * language cannot be picked again.
 */
namespace AS
{
    using UnityEngine;
    using UnityEngine.UI;

    public class OptionPopLanguageUI : CommonBehaviour
    {
        [SerializeField]
        private Image _languageImage;

        [SerializeField]
        private GameObject _selectObject;

        [SerializeField]
        private Button _selectButton;

        public LanguageType CurrentLanguageType { get; private set; }

        public Button SelectButton { get { return _selectButton; } }

        public void SetLanguageUI(LanguageType type, LanguageType selectLanguageType, Sprite languageSprite)
        {
            // The row's language must be stored before SetSelect compares against it.
            CurrentLanguageType = type;
            _languageImage.sprite = languageSprite;
            SetSelect(selectLanguageType);
        }

        public void SetSelect(LanguageType selectLanguageType)
        {
            var isSelect = CurrentLanguageType == selectLanguageType;
            _selectObject.SetActive(isSelect);
            _selectButton.interactable = !isSelect;
        }
    }
}
