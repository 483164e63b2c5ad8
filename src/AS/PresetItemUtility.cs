/*
 * Reads preset rows from CSVDataManager.PRESET_ITEM_INFO and turns them into filtered lists,
 * loaded PresetScriptableObject assets, thumbnails and bundle names. Each per-index lookup starts
 * from GetPresetItemInfo, which returns null for a missing table or index, and each caller turns
 * that null into null, false or an empty list. A row's IsDefaultResource flag picks the load path:
 * either a direct resource path ending in the file name, or a bundle folder path plus an ".asset"
 * file path inside it. GetNeedBundleList walks a loaded preset's decoration items to collect the
 * uncached bundles that must be fetched first.
 */
namespace AS
{
    public class PresetItemUtility
    {
        public const string PresetItemFolder = "Preset";

        /// <summary>
        /// 프리셋 데이터 가져오기.
        /// </summary>
        public static PresetItemCSVData GetPresetItemInfo(int itemIndex)
        {
            // Both checks come first, so an unloaded table or an unknown index gives null instead
            // of a KeyNotFoundException.
            if (CSVDataManager.PRESET_ITEM_INFO != null &&
                CSVDataManager.PRESET_ITEM_INFO.ContainsKey(itemIndex))
                return CSVDataManager.PRESET_ITEM_INFO[itemIndex];
            return null;
        }

        public static System.Collections.Generic.List<PresetItemCSVData> GetPresetItemInfoList(PurchaseType purchaseType,
            bool isDefaultSorting = true)
        {
            var list = new System.Collections.Generic.List<PresetItemCSVData>();

            if (CSVDataManager.PRESET_ITEM_INFO != null &&
                CSVDataManager.PRESET_ITEM_INFO.Count > 0)
            {
                var enumerator = CSVDataManager.PRESET_ITEM_INFO.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    PresetItemCSVData info = enumerator.Current.Value;
                    // Keeps only rows that are visible and match purchaseType, so hidden rows
                    // appear in neither ordering.
                    if (!(info.IsView && info.PurchaseType == purchaseType))
                        continue;
                    list.Add(info);
                }
            }

            // Default sorting concatenates four groups in fixed order: new default-resource, new
            // bundle, old default-resource, then old bundle, each sorted by Index descending. For
            // example, rows 1 (new bundle), 2 (old default), 3 (new default) and 4 (new bundle)
            // come out as 3, 4, 1, 2.
            if (isDefaultSorting)
            {
                var result = new System.Collections.Generic.List<PresetItemCSVData>();

                System.Linq.IOrderedEnumerable<PresetItemCSVData> sortNewDefault =
                    System.Linq.Enumerable.OrderByDescending(
                        System.Linq.Enumerable.Where(list, data => data.IsNew && data.IsDefaultResource), 
                        data => data.Index);
                result.AddRange(sortNewDefault);
                
                System.Linq.IOrderedEnumerable<PresetItemCSVData> sortNewNormal =
                    System.Linq.Enumerable.OrderByDescending(
                        System.Linq.Enumerable.Where(list, data => data.IsNew && !data.IsDefaultResource), 
                        data => data.Index);
                result.AddRange(sortNewNormal);

                System.Linq.IOrderedEnumerable<PresetItemCSVData> sortDefault =
                    System.Linq.Enumerable.OrderByDescending(
                        System.Linq.Enumerable.Where(list, data => !data.IsNew && data.IsDefaultResource),
                        data => data.Index);
                result.AddRange(sortDefault);

                System.Linq.IOrderedEnumerable<PresetItemCSVData> sortNormal =
                    System.Linq.Enumerable.OrderByDescending(
                        System.Linq.Enumerable.Where(list, data => !data.IsNew && !data.IsDefaultResource),
                        data => data.Index);
                result.AddRange(sortNormal);
                
                return result;
            }

            // Without default sorting, the order is simply the dictionary's enumeration order.
            return list;
        }

        /// <summary>
        /// 프리셋의 개수.
        /// </summary>
        public static int GetPresetItemCount()
        {
            if (CSVDataManager.PRESET_ITEM_INFO != null)
                return CSVDataManager.PRESET_ITEM_INFO.Count;
            return 0;
        }

        /// <summary>
        /// 프리셋의 썸네일 이미지 가져오기.
        /// </summary>
        public static UnityEngine.Sprite GetPresetThumbnail(int itemIndex)
        {
            // The whole preset asset is loaded just to reach its thumbnail; for bundle presets
            // this goes through the folder-based load in GetPresetData.
            PresetScriptableObject asset = GetPresetData(itemIndex);

            // 썸네일 데이터 즉시 리턴하기로.
            if (asset != null)
                return asset.PresetData.Thumbnail;

            return null;
        }

        public static PresetScriptableObject GetPresetData(int itemIndex)
        {
            PresetItemCSVData info = GetPresetItemInfo(itemIndex);

            if (info == null)
                return null;

            if (info.IsDefaultResource)
            {
                // 리소스로 있을때 직접 로드.
                string path = PresetItemFolder + (info.ObjectFileFolder.Length > 0
                                  ? "/" + info.ObjectFileFolder
                                  : string.Empty) + "/" + info.ObjectFileName;
                return ResourceLoad.Load<PresetScriptableObject>(path);
            }

            // 에셋번들로있을때 폴더 경로로 전체 로드후 파일경로에서 인덱싱해서 가져오기.
            string folderPath = PresetItemFolder + (info.ObjectFileFolder.Length > 0
                                    ? "/" + info.ObjectFileFolder
                                    : string.Empty);
            string filePath = folderPath + "/" + info.ObjectFileName + ".asset";
            // folderPath identifies the bundle, and filePath, which carries the ".asset" extension
            // the resource path lacks, selects the asset inside it.
            return ResourceLoad.Load<PresetScriptableObject>(folderPath, filePath, false);
        }

        /// <summary>
        /// Collects bundle names for the preset's background, decoration objects, decoration UI and
        /// speech bubbles, skipping empty names, duplicates and bundles ResourceLoad already
        /// reports as cached. An unknown index or an unloadable preset yields an empty list.
        /// </summary>
        public static System.Collections.Generic.List<string> GetNeedBundleList(int itemIndex)
        {
            var bundleList = new System.Collections.Generic.List<string>();
            PresetScriptableObject preset = GetPresetData(itemIndex);

            if (preset != null)
            {
                DecorationInfoData presetData = preset.PresetData;
                string backgroundBundle =
                    DecorationItemUtility.GetDecorationItemBundleName(presetData.BGItemIndex);
                // The Contains check ensures a bundle shared by several items is listed only once.
                if (!string.IsNullOrEmpty(backgroundBundle) && !bundleList.Contains(backgroundBundle) &&
                    !ResourceLoad.IsCached(backgroundBundle))
                {
                    bundleList.Add(backgroundBundle);
                }

                int objCount = presetData.DecorationObjectList.Count;
                for (int i = 0; i < objCount; ++i)
                {
                    int decorationObjectIndex = presetData.DecorationObjectList[i].ItemIndex;
                    string objectBundle = DecorationItemUtility.GetDecorationItemBundleName(decorationObjectIndex);
                    if (!string.IsNullOrEmpty(objectBundle) && !bundleList.Contains(objectBundle) &&
                        !ResourceLoad.IsCached(objectBundle))
                    {
                        bundleList.Add(objectBundle);
                    }
                }

                int uiCount = presetData.DecorationUIList.Count;
                for (int i = 0; i < uiCount; ++i)
                {
                    int decorationUIIndex = presetData.DecorationUIList[i].ItemIndex;
                    string uiBundle = DecorationItemUtility.GetDecorationItemBundleName(decorationUIIndex);
                    if (!string.IsNullOrEmpty(uiBundle) && !bundleList.Contains(uiBundle) &&
                        !ResourceLoad.IsCached(uiBundle))
                    {
                        bundleList.Add(uiBundle);
                    }
                }

                int speechBubbleCount = presetData.DecorationUISpeechBubbleList.Count;
                for (int i = 0; i < speechBubbleCount; ++i)
                {
                    int decorationSpeechIndex = presetData.DecorationUISpeechBubbleList[i].ItemIndex;
                    string speechBundle = DecorationItemUtility.GetDecorationItemBundleName(decorationSpeechIndex);
                    if (!string.IsNullOrEmpty(speechBundle) && !bundleList.Contains(speechBundle) &&
                        !ResourceLoad.IsCached(speechBundle))
                    {
                        bundleList.Add(speechBundle);
                    }
                }
            }

            return bundleList;
        }

        /// <summary>
        /// 프리셋의 실제 에셋 번들 이름 반환.
        /// </summary>
        public static string GetPresetObjectBundleName(int itemIndex)
        {
            PresetItemCSVData info = GetPresetItemInfo(itemIndex);

            if (info == null)
                return null;

            if (info.IsDefaultResource)
                return null;

            // Builds the same folder path GetPresetData loads from, so this name matches what
            // IsValidThumbnailBundle checks in the cache; default-resource presets return null
            // because they need no bundle.
            return PresetItemFolder + (info.ObjectFileFolder.Length > 0 ? "/" + info.ObjectFileFolder : string.Empty);
        }

        /// <summary>
        /// 썸네일 로드가 가능한지 체크.
        /// 에셋번들으로 있을땐 캐시 되어있을때만 체크.
        /// 리소스로 있을땐 무조건 true.
        /// </summary>
        public static bool IsValidThumbnailBundle(int itemIndex)
        {
            PresetItemCSVData info = GetPresetItemInfo(itemIndex);

            if (info == null)
                return false;

            if (info.IsDefaultResource)
                return true;

            // Uses the same folder path as GetPresetData, so a bundle preset counts as
            // thumbnail-ready only once that bundle is cached.
            string bundlePath = PresetItemFolder + (info.ObjectFileFolder.Length > 0
                                    ? "/" + info.ObjectFileFolder
                                    : string.Empty);
            return ResourceLoad.IsCached(bundlePath);
        }
    }
}
