/*
 * Drives a table view whose rows are package item indexes, and every row has the same fixed
 * height. LoadData rebuilds the rows for one item type and shows an empty-state text when there
 * are none. RefreshList redraws the cells that already exist without changing the row data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    public class PackageScrollController : TableViewController<int>
    {
        [Header("[Icon 가로 영역]")]
        [SerializeField] private Text _emptyText;

        [Header("[Icon 가로 영역]")]
        [SerializeField] private float _baseheight = 100f;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override float CellHeightAtIndex(int index)
        {
            return _baseheight;
        }

        public void LoadData(PackageItemType itemType)
        {
            // A vertical normalized position of 1 is the top of the scroll rect. A new list
            // therefore always starts scrolled to its first row.
            CachedScrollRect.verticalNormalizedPosition = 1.0f;

            _tableData.Clear();

            List<PackageItemCSVData> list = PackageItemUtility.GetPackageItemList(itemType);

            for (int i = 0; i < list.Count; i++)
            {
                var itemData = list[i];
                _tableData.Add(itemData.Index);
            }


            UpdateContents();

            bool isEmptyPackageItem = _tableData.Count == 0;
            _emptyText.enabled = isEmptyPackageItem;
        }

        public void RefreshList()
        {
            // The next node is read before each cell refreshes. The walk visits each cell in the
            // _cells list once and leaves _tableData untouched.
            var cellPtr = _cells.First;
            while (cellPtr != null)
            {
                var nextPtr = cellPtr.Next;
                cellPtr.Value.RefreshContent();
                cellPtr = nextPtr;
            }
        }
    }
}
