using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace AS
{
    /// <summary>
    /// Parts rows, models and thumbnails. Built-in parts load from Resources, the others from the
    /// bundle named by their folder path (as in AvatarAnimationUtility).
    /// </summary>
    public class PartsUtility
    {
        public const string PartsFolder = "Prefabs/Parts";
        public const string PartsThumbnailFolder = "Textures/PartsThumbnail";
        private const string DefaultThumbnailResourcePath = "Textures/DefaultThumbnail/question mark_01";

        private static string GetFolderPath(string rootFolder, string subFolder)
        {
            return rootFolder + (string.IsNullOrEmpty(subFolder) ? string.Empty : "/" + subFolder);
        }

        /// <summary>
        /// The main table wins; the default table answers the indices it lacks.
        /// </summary>
        public static PartsCSVData GetPartsInfo(int partsIndex)
        {
            if (CSVDataManager.PARTSINFO != null && CSVDataManager.PARTSINFO.ContainsKey(partsIndex))
            {
                return CSVDataManager.PARTSINFO[partsIndex];
            }
            else if (CSVDataManager.DEFAULT_PARTSINFO != null && CSVDataManager.DEFAULT_PARTSINFO.ContainsKey(partsIndex))
            {
                return CSVDataManager.DEFAULT_PARTSINFO[partsIndex];
            }

            return null;
        }

        /// <summary>
        /// Visible rows of one slot, gender and purchase type. The default lists are used only while
        /// the main table is empty.
        /// </summary>
        public static List<PartsCSVData> GetPartsInfoList(Gender gender, Parts parts, PurchaseType purchaseType, bool isDefaultSorting = true)
        {
            List<PartsCSVData> sourceList;
            if (CSVDataManager.PARTSINFO != null && CSVDataManager.PARTSINFO.Count > 0)
            {
                sourceList = gender == Gender.Male ? CSVDataManager.PARTSINFO_MALE : CSVDataManager.PARTSINFO_FEMALE;
            }
            else
            {
                sourceList = gender == Gender.Male ? CSVDataManager.DEFAULT_PARTSINFO_MALE : CSVDataManager.DEFAULT_PARTSINFO_FEMALE;
            }

            List<PartsCSVData> resultList = new List<PartsCSVData>();
            if (sourceList == null)
            {
                return resultList;
            }

            resultList.AddRange(sourceList.Where(data => data.IsView && data.PurchaseType == purchaseType && data.Parts == parts));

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
        /// A new instance of the part model, or null.
        /// </summary>
        public static PartsController GetPartsObject(int partsIndex)
        {
            PartsCSVData data = GetPartsInfo(partsIndex);
            if (data == null)
            {
                return null;
            }

            string folderPath = GetFolderPath(PartsFolder, data.ObjectFileFolder);
            GameObject prefab = data.IsDefaultResource
                ? ResourceLoad.Load<GameObject>(folderPath + "/" + data.ObjectFileName)
                : ResourceLoad.Load<GameObject>(folderPath, folderPath + "/" + data.ObjectFileName + ".prefab", false);

            if (prefab == null)
            {
                return null;
            }

            return Object.Instantiate(prefab).GetComponent<PartsController>();
        }

        public static string GetPartsObjectBundleName(int partsIndex)
        {
            PartsCSVData data = GetPartsInfo(partsIndex);
            if (data == null)
            {
                return null;
            }

            return GetFolderPath(PartsFolder, data.ObjectFileFolder);
        }

        /// <summary>
        /// Null for the package cell (-100) or an unknown index; the placeholder while the bundle
        /// is not cached.
        /// </summary>
        public static Sprite GetPartsThumbnailImage(int partsIndex)
        {
            PartsCSVData data = GetPartsInfo(partsIndex);
            if (data == null)
            {
                return null;
            }

            string folderPath = GetFolderPath(PartsThumbnailFolder, data.ThumbnailFileFolder);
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

        public static bool IsValidThumbnailBundle(int partsIndex)
        {
            PartsCSVData data = GetPartsInfo(partsIndex);
            if (data == null)
            {
                return false;
            }

            if (data.IsDefaultResource)
            {
                return true;
            }

            return ResourceLoad.IsCached(GetFolderPath(PartsThumbnailFolder, data.ThumbnailFileFolder));
        }

        /// <summary>
        /// A set covers several slots; Parts.Set is their union.
        /// </summary>
        public static bool IsSetParts(Parts parts)
        {
            return parts == Parts.Set;
        }
    }
}
