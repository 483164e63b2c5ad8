/*
 * One cell of the bottom icon bar, showing an icon's sprites on a button. The button is made
 * non-interactable while its icon equals the selected one, so its disabled sprite marks the
 * selection. A click forwards the cell's icon to BottomIconScrollController.SelectIcon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class BottomIconScrollItem : TableViewCell<BottomIconInfo>
    {
        [SerializeField, Header("[아이콘 버튼]")] private Button _button;

        public BottomIconInfo _info;
        public BottomIconInfo _selectinfo;

        private bool IsSelect
        {
            get { return _info == _selectinfo; }
        }

        public override void UpdateContent(BottomIconInfo info)
        {
            _info = info;

            // A None icon returns before any button state is touched, so the button keeps its
            // previous look.
            if (_info.IconType == BottomIcon_Type.None)
            {
                return;
            }

            


            bool isSelect = IsSelect;

            // A selected icon disables its own button, which also stops it from being picked a
            // second time.
            _button.interactable = !isSelect;

            var spriteState = _button.spriteState;
            spriteState.disabledSprite = _info.DisableButtonSprite;
            _button.spriteState = spriteState;

            _button.image.sprite = _info.EnableButtonSprite;
        }

        public override void RefreshContent()
        {
            UpdateContent(_info);
        }

        public override void DisableContent()
        {
        }

        public override void SelectContent(BottomIconInfo selectInfo)
        {
            // Changes only the interactable flag; the sprites stay as UpdateContent last set them.
            _selectinfo = selectInfo;

            bool isSelect = IsSelect;

            _button.interactable = !isSelect;

        }

        public void OnClickIcon()
        {
            BottomIconScrollController.Instance.SelectIcon(_info);
        }
    }
}
