/*
 * Shows preset and decoration thumbnails in a vertical table of fixed-height rows, three
 * thumbnails per row. LoadData collects item indices for the requested ThumbnailType in a fixed
 * order. TableSettingAndUpdate then chunks those indices into rows in the base class's _tableData
 * and calls UpdateContents. The component hides itself in Awake and becomes visible again through
 * LoadData or AppearAction, which ThumbnailUI calls for the BG and Preset types. RefreshList
 * redraws the existing cells from the rows they already hold.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    [RequireComponent(typeof(ScrollRect))]
    public class ThumbnailBigScrollController : TableViewController<List<ThumbnailScrollInfo>>
    {
        private ThumbnailType _type;

        #region Singleton

        /// <summary>
        /// Assigned in Awake, so it points at the most recently woken instance.
        /// </summary>
        private static ThumbnailBigScrollController _instance;

        public static ThumbnailBigScrollController Instance => _instance;

        #endregion Singleton

        #region Inspecter

        /// <summary>
        /// Height used for every row, whatever the index.
        /// </summary>
        [Header("[UI 세로 영역]")]
        [SerializeField]
        private float _baseHeight = 280.0f;

        #endregion Inspecter

        protected override void Awake()
        {
            base.Awake();
            // The singleton is stored before the object is hidden, so callers can reach
            // Instance.LoadData while the list is inactive.
            _instance = this;

            this.gameObject.SetActive(false);
        }

        protected override float CellHeightAtIndex(int index)
        {
            return _baseHeight;
        }

        protected override float CellWidthAtIndex(int index)
        {
            return 0;
        }

        /// <summary>
        /// Splits dataList into rows of groupCount entries and appends each row to _tableData,
        /// keeping the input order. With seven indices a to g and three per row, the rows are
        /// [a,b,c], [d,e,f] and [g]. An empty list adds no rows, but UpdateContents is still
        /// called. The method appends rather than replaces, so callers clear _tableData first, as
        /// LoadData does.
        /// </summary>
        private void TableSettingAndUpdate(ThumbnailType type, List<int> dataList)
        {
            int _idx = 0;
            List<int> groupItemIndex = new List<int>();
            int groupCount = 3;
            for (int i = 0; i < dataList.Count; i++)
            {
                groupItemIndex.Add(dataList[i]);
                _idx++;

                if (_idx == groupCount)
                {
                    _idx = 0;

                    // A fresh list is built for each row because groupItemIndex is cleared and
                    // reused for the next row.
                    List<ThumbnailScrollInfo> itemInfoList = new List<ThumbnailScrollInfo>();
                    for (int j = 0; j < groupItemIndex.Count; j++)
                    {
                        itemInfoList.Add(new ThumbnailScrollInfo()
                        {
                            Type = type,
                            Index = groupItemIndex[j],
                        });
                    }

                    _tableData.Add(itemInfoList);
                    groupItemIndex.Clear();
                }
            }

            // Flushes the short final row that is left when the count is not a multiple of
            // groupCount.
            if (groupItemIndex.Count > 0)
            {
                List<ThumbnailScrollInfo> itemInfoList = new List<ThumbnailScrollInfo>();
                for (int j = 0; j < groupItemIndex.Count; j++)
                {
                    itemInfoList.Add(new ThumbnailScrollInfo()
                    {
                        Type = type,
                        Index = groupItemIndex[j],
                    });
                }
                _tableData.Add(itemInfoList);
            }

            UpdateContents();
        }

        /// <summary>
        /// Rebuilds the whole list for one type. A type with no case in the switch produces an
        /// empty table. Within a type, entries appear in the order each utility call returns them,
        /// group by group.
        /// </summary>
        public void LoadData(ThumbnailType type)
        {
            _type = type;
            // Clearing first is required because TableSettingAndUpdate only appends.
            _tableData.Clear();

            List<int> itemIndexList = new List<int>();
            switch (type)
            {
                case ThumbnailType.Preset:
                    // Presets list free items first, then ad items; no package items are included.
                    //기본 구매
                    List<PresetItemCSVData> defaultInfoListDefault = PresetItemUtility.GetPresetItemInfoList(PurchaseType.Free, true);
                    for (int i = 0; i < defaultInfoListDefault.Count; i++)
                    {
                        PresetItemCSVData info = defaultInfoListDefault[i];
                        itemIndexList.Add(info.Index);
                    }

                    List<PresetItemCSVData> adInfoListDefault = PresetItemUtility.GetPresetItemInfoList(PurchaseType.AD, true);
                    for (int i = 0; i < adInfoListDefault.Count; i++)
                    {
                        PresetItemCSVData info = adInfoListDefault[i];
                        itemIndexList.Add(info.Index);
                    }
                    break;

                case ThumbnailType.BG:
                case ThumbnailType.SpeechBubble:
                case ThumbnailType.Decoration_2D:
                case ThumbnailType.Decoration_3D:
                    List<DecorationItemType> itemTypeList = new List<DecorationItemType>();
                    if (type == ThumbnailType.BG)
                    {
                        itemTypeList.Add(DecorationItemType.BG);
                    }
                    else if (type == ThumbnailType.Decoration_2D)
                    {
                        itemTypeList.Add(DecorationItemType.UI);
                    }
                    else if (type == ThumbnailType.Decoration_3D)
                    {
                        // Decoration_3D merges vehicle and pet items into one query and one list.
                        itemTypeList.Add(DecorationItemType.Vehicle);
                        itemTypeList.Add(DecorationItemType.Pet);
                    }
                    else if (type == ThumbnailType.SpeechBubble)
                    {
                        itemTypeList.Add(DecorationItemType.Speech_Bubble);
                    }

                    // Owned package decorations come first. A package item is listed only when the
                    // purchase info reports its package as bought; the others are dropped.
                    List<DecorationItemCSVData> packageItemInfoList = DecorationItemUtility.GetDecorationItemInfoList(itemTypeList, PurchaseType.Package, true);
                    for (int i = 0; i < packageItemInfoList.Count; i++)
                    {
                        DecorationItemCSVData itemInfo = packageItemInfoList[i];
                        //패키지 구매 여부 확인
                        bool isPackageItem = OffLineDataManager.Instance.PurchaseInfo.IsPurchasePackageItem(itemInfo.PackageItemIndex);
                        if (isPackageItem == true)
                        {
                            itemIndexList.Add(itemInfo.Index);
                        }
                    }

                    List<DecorationItemCSVData> defaultInfoList = DecorationItemUtility.GetDecorationItemInfoList(itemTypeList, PurchaseType.Free, true);
                    List<DecorationItemCSVData> adInfoList = DecorationItemUtility.GetDecorationItemInfoList(itemTypeList, PurchaseType.AD, true);

                    for (int i = 0; i < defaultInfoList.Count; i++)
                    {
                        DecorationItemCSVData itemInfo = defaultInfoList[i];

                        itemIndexList.Add(itemInfo.Index);
                    }

                    for (int i = 0; i < adInfoList.Count; i++)
                    {
                        DecorationItemCSVData itemInfo = adInfoList[i];

                        itemIndexList.Add(itemInfo.Index);
                    }
                    break;
            }

            // Activated before the scroll position is reset and the rows are built, so the object
            // hidden in Awake becomes visible.
            this.gameObject.SetActive(true);
            // A value of 1.0 is the top of a vertical ScrollRect, so every load starts at the
            // first row.
            CachedScrollRect.verticalNormalizedPosition = 1.0f;
            TableSettingAndUpdate(type, itemIndexList);
        }

        /// <summary>
        /// Redraws each live cell with the row it already holds, because
        /// ThumbnailScrollItem.RefreshContent reuses its stored data. _tableData is not rebuilt,
        /// and the next node is read before each call.
        /// </summary>
        public void RefreshList()
        {
            var node = _cells.First;
            while (node != null)
            {
                var next = node.Next;
                node.Value.RefreshContent();
                node = next;
            }
        }

        #region Common Action

        /// <summary>
        /// Only toggles visibility; the rows from the last LoadData are kept.
        /// </summary>
        public void AppearAction()
        {
            this.gameObject.SetActive(true);
        }

        public void DisAppearAction()
        {
            this.gameObject.SetActive(false);
        }

        #endregion Common Action
    }
}
