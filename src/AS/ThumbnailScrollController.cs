/*
 * Shows parts, motion, decoration, background and preset thumbnails in a vertical table. Item
 * indices are packed into rows of three for BG and Preset, and six for every other type. LoadData
 * records the type, gender and parts, collects indices for that type in a fixed order, and
 * TableSettingAndUpdate chunks them into the base class's _tableData before calling
 * UpdateContents. The stored _type also drives CellHeightAtIndex, so the number of items per row
 * and the row height change together. The object hides itself in Awake and is shown by LoadData or
 * AppearAction; ThumbnailUI uses it for Parts, Motion, SpeechBubble and the decoration types.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace AS
{
    [RequireComponent(typeof(ScrollRect))]
    public class ThumbnailScrollController : TableViewController<List<ThumbnailScrollInfo>>
    {
        /// <summary>
        /// Type from the last LoadData, read by CellHeightAtIndex for every row.
        /// </summary>
        private ThumbnailType _type;
        /// <summary>
        /// Gender and parts from the last LoadData, exposed through CurrentGender and CurrentParts.
        /// They stay Gender.None and Parts.None when a caller passes only the type.
        /// </summary>
        private Gender _gender;
        private Parts _parts;

        #region Singleton

        private static ThumbnailScrollController _instance;
        public static ThumbnailScrollController Instance => _instance;

        public Gender CurrentGender => _gender;
        public Parts CurrentParts => _parts;

        #endregion Singleton

        #region Inspecter

        /// <summary>
        /// Row height for the six-per-row types.
        /// </summary>
        [Header("[UI 세로 영역]")]
        [SerializeField]
        private float _baseHeight = 100.0f;

        /// <summary>
        /// Row height for BG and Preset, which use three per row.
        /// </summary>
        [SerializeField]
        private float _bgHeight = 100.0f;

        #endregion Inspecter

        protected override void Awake()
        {
            base.Awake();
            // Stored before hiding, so ThumbnailUI can call Instance.LoadData while the list is
            // inactive.
            _instance = this;

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Uses the _type set by the latest LoadData. LoadData assigns _type before building rows,
        /// so the heights match the new layout.
        /// </summary>
        protected override float CellHeightAtIndex(int index)
        {
            if (_type == ThumbnailType.BG || _type == ThumbnailType.Preset)
            {
                return _bgHeight;
            }

            return _baseHeight;
        }

        protected override float CellWidthAtIndex(int index)
        {
            return 0;
        }

        /// <summary>
        /// Appends rows of groupCount indices to _tableData in input order, then calls
        /// UpdateContents. For Parts, the -100 entry plus seven items makes eight entries, which at
        /// six per row gives a row of six and a row of two. For BG, eight entries at three per row
        /// give rows of 3, 3 and 2. An empty list adds nothing but still triggers UpdateContents.
        /// </summary>
        private void TableSettingAndUpdate(ThumbnailType type, List<int> dataList)
        {
            int _idx = 0;
            List<int> groupItemIndex = new List<int>();
            // Uses the same type test as CellHeightAtIndex, so the three-per-row rows are the ones
            // that get _bgHeight.
            int groupCount = type == ThumbnailType.BG || type == ThumbnailType.Preset ? 3 : 6;
            for (int i = 0; i < dataList.Count; i++)
            {
                groupItemIndex.Add(dataList[i]);
                _idx++;

                if (_idx == groupCount)
                {
                    _idx = 0;

                    // A new list is made for each row because groupItemIndex is cleared and
                    // reused.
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

            // Flushes the leftover short row; ThumbnailScrollItem hides the slots it does not
            // fill.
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
        /// Gender and parts default to None. ThumbnailUI passes them only for Parts, so Motion is
        /// queried with Gender.None. A type with no case in the switch yields an empty table.
        /// </summary>
        public void LoadData(ThumbnailType type, Gender gender = Gender.None, Parts parts = Parts.None)
        {
            _type = type;
            _gender = gender;
            _parts = parts;
            // Required because TableSettingAndUpdate appends to _tableData.
            _tableData.Clear();

            List<int> itemIndexList = new List<int>();
            switch (type)
            {
                // Presets skip both package items and the none entry; only free entries, then ad
                // entries, are listed.
                case ThumbnailType.Preset:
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

                case ThumbnailType.Parts:
                    // Puts -100 first as the "none" entry in the first cell for Parts and Motion;
                    // the cell UI must handle this index.
                    itemIndexList.Add(-100);//패키지용

                    // Package parts for the given gender and part slot are kept only when
                    // OffLineDataManager's purchase info records their package as purchased.
                    List<PartsCSVData> partsPackageInfoList = PartsUtility.GetPartsInfoList(gender, parts, PurchaseType.Package, true);
                    for (int i = 0; i < partsPackageInfoList.Count; i++)
                    {
                        PartsCSVData itemInfo = partsPackageInfoList[i];
                        //패키지 구매 여부 확인
                        bool isPackageItem = OffLineDataManager.Instance.PurchaseInfo.IsPurchasePackageItem(itemInfo.PackageItemIndex);
                        if (isPackageItem == true)
                        {
                            itemIndexList.Add(itemInfo.Index);
                        }
                    }

                    // Free and ad parts are listed without any purchase check, free ones first.
                    List<PartsCSVData> partsDefaultInfoList = PartsUtility.GetPartsInfoList(gender, parts, PurchaseType.Free, true);
                    List<PartsCSVData> partsAdInfoList = PartsUtility.GetPartsInfoList(gender, parts, PurchaseType.AD, true);

                    for (int i = 0; i < partsDefaultInfoList.Count; i++)
                    {
                        PartsCSVData itemInfo = partsDefaultInfoList[i];

                        itemIndexList.Add(itemInfo.Index);
                    }

                    for (int i = 0; i < partsAdInfoList.Count; i++)
                    {
                        PartsCSVData itemInfo = partsAdInfoList[i];

                        itemIndexList.Add(itemInfo.Index);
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
                        // Decoration_3D merges vehicle and pet items into one list.
                        itemTypeList.Add(DecorationItemType.Vehicle);
                        itemTypeList.Add(DecorationItemType.Pet);
                    }
                    else if (type == ThumbnailType.SpeechBubble)
                    {
                        itemTypeList.Add(DecorationItemType.Speech_Bubble);
                    }

                    // Owned package decorations come before the free and ad entries; unowned
                    // package decorations are left out.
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

                case ThumbnailType.Motion:
                    itemIndexList.Add(-100);//패키지용

                    // Motions follow the same order: the none entry, owned package motions,
                    // free, then ad.
                    List<AvatarAnimationCSVData> motionPackageInfoList = AvatarAnimationUtility.GetAvatarAnimationInfoList(PurchaseType.Package, gender, true);
                    // Package motions go through the same purchase check as parts and decorations.
                    for (int i = 0; i < motionPackageInfoList.Count; i++)
                    {
                        AvatarAnimationCSVData info = motionPackageInfoList[i];
                        //패키지 구매 여부 확인
                        bool isPackageItem = OffLineDataManager.Instance.PurchaseInfo.IsPurchasePackageItem(info.PackageItemIndex);
                        if(isPackageItem == true)
                        {
                            itemIndexList.Add(info.Index);
                        }
                    }

                    // The gender filter also applies to free and ad motions.
                    List<AvatarAnimationCSVData> motionDefaultInfoList = AvatarAnimationUtility.GetAvatarAnimationInfoList(PurchaseType.Free, gender, true);
                    List<AvatarAnimationCSVData> motionAdInfoList = AvatarAnimationUtility.GetAvatarAnimationInfoList(PurchaseType.AD, gender, true);

                    for (int i = 0; i < motionDefaultInfoList.Count; i++)
                    {
                        AvatarAnimationCSVData info = motionDefaultInfoList[i];

                        itemIndexList.Add(info.Index);
                    }

                    for (int i = 0; i < motionAdInfoList.Count; i++)
                    {
                        AvatarAnimationCSVData info = motionAdInfoList[i];

                        itemIndexList.Add(info.Index);
                    }
                    break;
            }

            // Shown before the scroll position is reset and the rows are built, so the object
            // hidden in Awake becomes visible.
            this.gameObject.SetActive(true);
            // Returns to the top of the vertical list on every load.
            CachedScrollRect.verticalNormalizedPosition = 1.0f;
            TableSettingAndUpdate(type, itemIndexList);
        }

        /// <summary>
        /// Redraws each live cell from the row it already holds; _tableData and the scroll position
        /// are left unchanged.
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
        /// Changes visibility only; the rows and _type from the last LoadData are kept.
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
