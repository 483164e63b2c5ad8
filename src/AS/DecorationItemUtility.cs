using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace AS
{
    /// <summary>
    /// Decoration item rows, models and thumbnails. Built-in items load from Resources, the others
    /// from the bundle named by their folder path (as in AvatarAnimationUtility).
    /// </summary>
    public class DecorationItemUtility
    {
        public const string DecorationItemFolder = "Prefabs/DecorationItem";
        public const string DecorationItemThumbnailFolder = "Textures/DecorationItemThumbnail";
        private const string DefaultThumbnailResourcePath = "Textures/DefaultThumbnail/question mark_01";

        private static string GetFolderPath(string rootFolder, string subFolder)
        {
            return rootFolder + (string.IsNullOrEmpty(subFolder) ? string.Empty : "/" + subFolder);
        }

        /// <summary>
        /// The main table wins; the default table answers the indices it lacks.
        /// </summary>
        public static DecorationItemCSVData GetDecorationItemInfo(int itemIndex)
        {
            if (CSVDataManager.DECORATIONITEMINFO != null && CSVDataManager.DECORATIONITEMINFO.ContainsKey(itemIndex))
            {
                return CSVDataManager.DECORATIONITEMINFO[itemIndex];
            }
            else if (CSVDataManager.DEFAULT_DECORATIONITEMINFO != null && CSVDataManager.DEFAULT_DECORATIONITEMINFO.ContainsKey(itemIndex))
            {
                return CSVDataManager.DEFAULT_DECORATIONITEMINFO[itemIndex];
            }

            return null;
        }

        /// <summary>
        /// Visible rows of the given types and purchase type. The default table is used only while
        /// the main table is empty.
        /// </summary>
        public static List<DecorationItemCSVData> GetDecorationItemInfoList(List<DecorationItemType> itemTypeList, PurchaseType purchaseType, bool isDefaultSorting = true)
        {
            Dictionary<int, DecorationItemCSVData> table = CSVDataManager.DECORATIONITEMINFO != null && CSVDataManager.DECORATIONITEMINFO.Count > 0
                ? CSVDataManager.DECORATIONITEMINFO
                : CSVDataManager.DEFAULT_DECORATIONITEMINFO;

            List<DecorationItemCSVData> resultList = new List<DecorationItemCSVData>();
            if (table == null)
            {
                return resultList;
            }

            resultList.AddRange(table.Values.Where(data => data.IsView && data.PurchaseType == purchaseType && itemTypeList.Contains(data.ItemType)));

            // new built-in, new downloaded, built-in, downloaded; each with the highest Index first.
            if (isDefaultSorting)
            {
                return resultList.OrderBy(data => (data.IsNew ? 0 : 2) + (data.IsDefaultResource ? 0 : 1))
                                 .ThenByDescending(data => data.Index)
                                 .ToList();
            }

            return resultList;
        }

        /// <summary>
        /// The bundle of a downloaded item; null for built-in items and unknown indices.
        /// </summary>
        public static string GetDecorationItemBundleName(int itemIndex)
        {
            DecorationItemCSVData data = GetDecorationItemInfo(itemIndex);
            if (data == null || data.IsDefaultResource)
            {
                return null;
            }

            return GetFolderPath(DecorationItemFolder, data.ObjectFileFolder);
        }

        /// <summary>
        /// A new instance of the item model, or null.
        /// </summary>
        public static GameObject GetDecorationItemController(int itemIndex)
        {
            DecorationItemCSVData data = GetDecorationItemInfo(itemIndex);
            if (data == null)
            {
                return null;
            }

            string folderPath = GetFolderPath(DecorationItemFolder, data.ObjectFileFolder);
            GameObject prefab = data.IsDefaultResource
                ? ResourceLoad.Load<GameObject>(folderPath + "/" + data.ObjectFileName)
                : ResourceLoad.Load<GameObject>(folderPath, folderPath + "/" + data.ObjectFileName + ".prefab", false);

            if (prefab == null)
            {
                return null;
            }

            return Object.Instantiate(prefab);
        }

        /// <summary>
        /// Null for an unknown index; the placeholder while the bundle is not cached.
        /// </summary>
        public static Sprite GetDecorationItemThumbnail(int itemIndex)
        {
            DecorationItemCSVData data = GetDecorationItemInfo(itemIndex);
            if (data == null)
            {
                return null;
            }

            string folderPath = GetFolderPath(DecorationItemThumbnailFolder, data.ThumbnailFileFolder);
            if (data.IsDefaultResource)
            {
                return ResourceLoad.Load<Sprite>(folderPath + "/" + data.ThumbnailFileName);
            }

            if (ResourceLoad.IsCached(folderPath) == false)
            {
                return Resources.Load<Sprite>(DefaultThumbnailResourcePath);
            }

            return ResourceLoad.Load<Sprite>(folderPath, folderPath + "/" + data.ThumbnailFileName + ".png", false);
        }

        public static bool IsValidThumbnailBundle(int itemIndex)
        {
            DecorationItemCSVData data = GetDecorationItemInfo(itemIndex);
            if (data == null)
            {
                return false;
            }

            if (data.IsDefaultResource)
            {
                return true;
            }

            return ResourceLoad.IsCached(GetFolderPath(DecorationItemThumbnailFolder, data.ThumbnailFileFolder));
        }
    }
}
