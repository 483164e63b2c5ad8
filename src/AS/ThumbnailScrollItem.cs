/*
 * Renders one table row. Each ThumbnailScrollItem holds a fixed array of thumbnail slots and fills
 * them from a row of ThumbnailScrollInfo built by the scroll controllers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// One slot in a row: the list type and the data index, or -100 for the "none" entry.
    /// </summary>
    public class ThumbnailScrollInfo
    {
        public ThumbnailType Type;
        public int Index;
    }

    public class ThumbnailScrollItem : TableViewCell<List<ThumbnailScrollInfo>>
    {
        #region Inspecter

        [Header("[썸네일 UI]")]
        [SerializeField]
        private ThumbnailScrollUI[] _thumbnailItemUIList;

        #endregion Inspecter

        /// <summary>
        /// Kept so RefreshContent can redraw without the controller passing the row again.
        /// </summary>
        private List<ThumbnailScrollInfo> _currentData;

        public override void UpdateContent(List<ThumbnailScrollInfo> infoList)
        {
            _currentData = infoList;
            for (int i = 0; i < _thumbnailItemUIList.Length; i++)
            {
                ThumbnailScrollUI thumbnailItemUI = _thumbnailItemUIList[i];
                // Slot i shows infoList[i]. Extra slots, or every slot when the row is null, are
                // hidden. For example, a two-entry last row in a six-slot cell hides slots 2 to 5.
                if (infoList != null && i < infoList.Count)
                {
                    thumbnailItemUI.SetThumbnailItem(infoList[i]);
                }
                else
                {
                    thumbnailItemUI.EnableUI(false);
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
