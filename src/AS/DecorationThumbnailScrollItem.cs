/*
 * Draws one row of the decoration thumbnail list by spreading a list of up to three thumbnail
 * infos over a fixed set of item UIs. UpdateContent keeps the list it was given, so RefreshContent
 * can redraw the same row later, as the controller's RefreshList does for every visible cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class DecorationThumbnailScrollItem : TableViewCell<List<DecorationThumbnailScrollInfo>>
    {
        //==================================================================================================
        // Inspector Var
        //==================================================================================================
        [Header("[케릭터 아이템 UI]")]
        [SerializeField]
        private DecorationThumbnailItemUI[] _itemUIList;

        //==================================================================================================
        // Member Var
        //==================================================================================================
        private List<DecorationThumbnailScrollInfo> _currentData;
        //==================================================================================================
        // Property
        //==================================================================================================
        //==================================================================================================
        // Method
        //==================================================================================================
        public override void UpdateContent(List<DecorationThumbnailScrollInfo> infoList)
        {
            _currentData = infoList;
            for (int i = 0; i < _itemUIList.Length; i++)
            {
                DecorationThumbnailItemUI itemUI = _itemUIList[i];
                // Slots beyond the row's length are hidden, so a final row of 2 infos shows the
                // first two item UIs and disables the third. Infos beyond the number of item UIs
                // are not shown.
                if (i < infoList.Count)
                {
                    itemUI.EnableUI(true);
                    itemUI.SetDecorationThumbnailItem(infoList[i]);
                }
                else
                {
                    itemUI.EnableUI(false);
                }
            }
        }

        public override void RefreshContent()
        {
            // Re-runs UpdateContent on the row stored by the last call, without new data from the
            // controller.
            UpdateContent(_currentData);
        }

        public override void DisableContent()
        {
        }
    }
}
