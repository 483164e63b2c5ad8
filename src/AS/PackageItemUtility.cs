using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace AS
{
    /// <summary>
    /// Shop package rows and thumbnails.
    /// </summary>
    public class PackageItemUtility
    {
        public const string PackageItemThumbnailFolder = "Textures/PackageItemThumbnail";

        /// <summary>
        /// The main table wins; the default table answers the indices it lacks.
        /// </summary>
        public static PackageItemCSVData GetPackageItemInfo(int packageItemIndex)
        {
            if (CSVDataManager.PACKAGE_ITEM_INFO != null && CSVDataManager.PACKAGE_ITEM_INFO.ContainsKey(packageItemIndex))
            {
                return CSVDataManager.PACKAGE_ITEM_INFO[packageItemIndex];
            }
            else if (CSVDataManager.DEFAULT_PACKAGE_ITEM_INFO != null && CSVDataManager.DEFAULT_PACKAGE_ITEM_INFO.ContainsKey(packageItemIndex))
            {
                return CSVDataManager.DEFAULT_PACKAGE_ITEM_INFO[packageItemIndex];
            }

            return null;
        }

        /// <summary>
        /// The row sold under a store product id, or null.
        /// </summary>
        public static PackageItemCSVData GetPackageItemInfo(string productId)
        {
            return GetPackageItemList().FirstOrDefault(data => data.ProductID == productId);
        }

        /// <summary>
        /// Every row, hidden ones too, so owned products can still be restored.
        /// </summary>
        public static List<PackageItemCSVData> GetPackageItemList()
        {
            return GetTable().ToList();
        }

        /// <summary>
        /// Visible rows of one shop tab.
        /// </summary>
        public static List<PackageItemCSVData> GetPackageItemList(PackageItemType type)
        {
            return GetTable().Where(data => data.IsView && data.ItemType == type).ToList();
        }

        /// <summary>
        /// Null for an unknown index, or while a downloaded thumbnail's bundle is not cached.
        /// </summary>
        public static Sprite GetPackageItemThumbnailImage(int packageItemIndex)
        {
            PackageItemCSVData data = GetPackageItemInfo(packageItemIndex);
            if (data == null)
            {
                return null;
            }

            string folderPath = PackageItemThumbnailFolder
                              + (string.IsNullOrEmpty(data.ThumbnailFileFolder) ? string.Empty : "/" + data.ThumbnailFileFolder);
            if (data.IsDefaultResource)
            {
                return ResourceLoad.Load<Sprite>(folderPath + "/" + data.ThumbnailFileName);
            }

            if (ResourceLoad.IsCached(folderPath) == false)
            {
                return null;
            }

            return ResourceLoad.Load<Sprite>(folderPath, folderPath + "/" + data.ThumbnailFileName + ".png", false);
        }

        /// <summary>
        /// The main table, or the default one while the main table is empty.
        /// </summary>
        private static IEnumerable<PackageItemCSVData> GetTable()
        {
            Dictionary<int, PackageItemCSVData> table = CSVDataManager.PACKAGE_ITEM_INFO != null && CSVDataManager.PACKAGE_ITEM_INFO.Count > 0
                ? CSVDataManager.PACKAGE_ITEM_INFO
                : CSVDataManager.DEFAULT_PACKAGE_ITEM_INFO;

            return table != null ? table.Values : Enumerable.Empty<PackageItemCSVData>();
        }
    }
}
