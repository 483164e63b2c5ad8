/*
 * One row cell of the character grid, which passes each slot's info to its CharacterItemUI in
 * order. Slots beyond the row's entries are hidden. For example, a last row of two entries with
 * three UIs hides the third.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    public class CharacterScrollItem : TableViewCell<List<CharacterScrollInfo>>
    {
        [Header("[케릭터 아이템 UI]")]
        [SerializeField] private CharacterItemUI[] _characterItemUIList;

        /// <summary>
        /// Kept so RefreshContent can redraw the same row without new data.
        /// </summary>
        List<CharacterScrollInfo> _currentData = null;

        public override void UpdateContent(List<CharacterScrollInfo> characterInfoList)
        {
            _currentData = characterInfoList;
            for (int i = 0; i < _characterItemUIList.Length; i++)
            {
                CharacterItemUI ui = _characterItemUIList[i];
                if (i < characterInfoList.Count)
                {
                    ui.SetCharacterItem(characterInfoList[i]);
                }
                else
                {
                    // Only hides the slot; SetCharacterItem shows it again on a later update.
                    ui.EnableUI(false);
                }
            }

        }

        public override void RefreshContent()
        {
            UpdateContent(_currentData);
        }

        public override void DisableContent()
        {
        }
    }
}
