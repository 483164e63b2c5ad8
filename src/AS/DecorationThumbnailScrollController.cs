/*
 * Builds the data for a vertical, recycled list of decoration thumbnails and keeps its cells up to
 * date. LoadData reads the decoration index list from OffLineDataManager and puts one leading
 * NoneItem entry in front. It splits that sequence into rows of at most three
 * DecorationThumbnailScrollInfo items and hands the rows to the TableViewController base through
 * _tableData and UpdateContents. The object hides itself in Awake and becomes visible only once
 * LoadData or AppearAction activates it. RefreshList redraws the cells already on screen from the
 * row each one last received, without rebuilding _tableData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    /// <summary>
    /// Vertical list where each row holds up to three decoration thumbnails; the first slot of the
    /// first row is always the save slot.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class DecorationThumbnailScrollController : TableViewController<List<DecorationThumbnailScrollInfo>>
    {
        //==================================================================================================
        // Static Member Var
        //==================================================================================================
        //==================================================================================================
        // Inspector Var
        //==================================================================================================
        [Header("[UI 세로 영역]")]
        [SerializeField]
        private float _baseHeight = 100.0f;

        //==================================================================================================
        // Member Var
        //==================================================================================================
        private static DecorationThumbnailScrollController _instance;

        //==================================================================================================
        // Property
        //==================================================================================================
        public static DecorationThumbnailScrollController Instance
        {
            get
            {
                return _instance;
            }
        }
        //==================================================================================================
        // Method
        //==================================================================================================
        protected override void Awake()
        {
            base.Awake();

            // This is set after base.Awake, so whichever instance ran Awake last is the one
            // Instance returns. Instance is null before any instance has run Awake.
            _instance = this;

            // The list starts hidden, and LoadData turns it back on after filling the rows.
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Every row gets the same inspector height, whatever its index or how many of its three
        /// slots are filled.
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            return _baseHeight;
        }

        /// <summary>
        /// Returns zero for every index, because only row heights are supplied for this vertical
        /// list.
        /// </summary>
        protected override float CellWidthAtIndex(int index)
        {
            return 0.0f;
        }

        public void LoadData()
        {
            // A normalized vertical position of 1 is the top of a ScrollRect, so each reload
            // starts at the first row.
            CachedScrollRect.verticalNormalizedPosition = 1;
            // Old rows are dropped, so calling LoadData again rebuilds the list instead of
            // appending to it.
            _tableData.Clear();

            List<int> copyData = new List<int>();
            // The leading entry is an enum value stored as an int, so it can share one list with
            // the plain decoration indices.
            copyData.Add((int)DecorationThumbnailScrollType.NoneItem);
            List<DecorationInfoData> dataList = OffLineDataManager.Instance.DecorationInfo.DecorationInfoDataList;
            for (int i = 0; i < dataList.Count; i++)
            {
                copyData.Add(dataList[i].Index);
            }

            // Packs the indices into rows of three. For example, 7 decorations plus the save slot
            // give 8 values, which become rows of 3, 3 and 2.
            int count = 0;
            List<int> chkList = new List<int>();
            for (int i = 0; i < copyData.Count; i++)
            {
                chkList.Add(copyData[i]);
                count++;

                // A row is emitted each time three values have gathered, and resetting count and
                // clearing chkList makes the next row start empty.
                if (count == 3)
                {
                    count = 0;
                    List<DecorationThumbnailScrollInfo> addList = new List<DecorationThumbnailScrollInfo>();
                    for (int j = 0; j < chkList.Count; j++)
                    {
                        // An entry below zero is read as an enum value and cast back to the scroll
                        // type with no data index. Zero becomes None, and any positive index
                        // becomes Item with that index kept.
                        if (chkList[j] < 0)
                        {
                            addList.Add(new DecorationThumbnailScrollInfo()
                            {
                                ScrollType = (DecorationThumbnailScrollType)chkList[j]
                            });
                        }
                        else
                        {
                            addList.Add(new DecorationThumbnailScrollInfo()
                            {
                                ScrollType = chkList[j] == 0 ? DecorationThumbnailScrollType.None : DecorationThumbnailScrollType.Item,
                                DecorationDataIndex = chkList[j]
                            });
                        }

                    }
                    _tableData.Add(addList);
                    chkList.Clear();
                }
            }

            // This branch holds the remaining one or two values when the total is not a multiple
            // of three. With 5 decorations plus the leading entry the total is 6, so it is
            // skipped. With an empty decoration list it builds a single row that holds only the
            // leading entry.
            if (chkList.Count > 0)
            {
                List<DecorationThumbnailScrollInfo> addList = new List<DecorationThumbnailScrollInfo>();
                for (int j = 0; j < chkList.Count; j++)
                {
                    if (chkList[j] < 0)
                    {
                        addList.Add(new DecorationThumbnailScrollInfo()
                        {
                            ScrollType = (DecorationThumbnailScrollType)chkList[j]
                        });
                    }
                    else
                    {
                        addList.Add(new DecorationThumbnailScrollInfo()
                        {
                            ScrollType = chkList[j] == 0 ? DecorationThumbnailScrollType.None : DecorationThumbnailScrollType.Item,
                            DecorationDataIndex = chkList[j]
                        });
                    }
                }
                _tableData.Add(addList);
            }

            gameObject.SetActive(true);

            // 부분갱신 없이 한번에 몽창 갱신
            UpdateContents();
        }

        public void RefreshList()
        {
            // The loop walks the visible cells, not _tableData, and has each cell redraw from its
            // cached row. The next node is taken before RefreshContent, so the walk does not rely
            // on the current node afterwards.
            for (LinkedListNode<TableViewCell<List<DecorationThumbnailScrollInfo>>> updateCell = _cells.First; updateCell != null;)
            {
                LinkedListNode<TableViewCell<List<DecorationThumbnailScrollInfo>>> next = updateCell.Next;

                updateCell.Value.RefreshContent();

                updateCell = next;
            }
        }

        public void AppearAction()
        {
            gameObject.SetActive(true);
        }

        public void DisAppearAction()
        {
            gameObject.SetActive(false);
        }
    }
}
