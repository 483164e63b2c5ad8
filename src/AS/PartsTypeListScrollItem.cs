/*
 * Draws one part-category button and reports clicks back to PartsTypeListScrollController. A cell
 * counts as selected when its category's part type equals the one passed to SelectContent. The
 * selected button is made non-interactable so it cannot be pressed again, and with a sprite-swap
 * transition it shows its disabled sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class PartsTypeListScrollItem : TableViewCell<PartsIconIconInfo>
    {
        //==================================================================================================
        // Inspector Var
        //==================================================================================================
        [SerializeField]
        [Header("[아이콘 버튼]")]
        private Button _button;
        //==================================================================================================
        // Member Var
        //==================================================================================================
        public PartsIconIconInfo _info;
        public PartsIconIconInfo _selectInfo;
        //==================================================================================================
        // Property
        //==================================================================================================
        private bool IsSelect
        {
            get
            {
                // Compares part types rather than references, so an equal info from another array
                // still matches. If either side is null, nothing is selected.
                if (_info != null && _selectInfo != null)
                {
                    return _info.PartsType == _selectInfo.PartsType;
                }

                return false;
            }
        }
        //==================================================================================================
        // Method
        //==================================================================================================
        public override void UpdateContent(PartsIconIconInfo info)
        {
            _info = info;

            bool isSelect = IsSelect;
            _button.interactable = isSelect == false;
            SpriteState spriteState = _button.spriteState;
            // The info's disabled sprite becomes the button's disabled state, which marks the
            // selected category.
            spriteState.disabledSprite = info.DisableButtonSprite;
            _button.spriteState = spriteState;
            _button.image.sprite = info.EnableButtonSprite;
        }

        public override void RefreshContent()
        {
            UpdateContent(_info);
        }

        public override void DisableContent()
        {
        }

        public override void SelectContent(PartsIconIconInfo selectInfo)
        {
            // Only interactability changes here; the sprites set by UpdateContent are left as they
            // are.
            _selectInfo = selectInfo;

            bool isSelect = IsSelect;
            _button.interactable = isSelect == false;
        }

        public void OnClickIcon()
        {
            // Goes through the controller, so the selection and the thumbnail list reload share
            // one path.
            PartsTypeListScrollController.Instance.SelectIcon(_info);
        }
    }
}
