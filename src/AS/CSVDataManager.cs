/*
 * Loads the game's CSV tables into static collections and splits parts data by gender.
 * DefaultLoadCSVData fills the DEFAULT_ tables, then DefaultInitData builds their male and female
 * part lists. LoadCSVData clears the loaded flag, calls ClearData, fills the non-default tables,
 * runs InitData for the same split, and then sets the flag. Each load assigns fresh collections,
 * so a reload replaces the static references instead of merging into the old ones, and the two
 * sets never read each other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    /// <summary>
    /// Holds every table as a static, with two sets: Default_ tables from Resources and the
    /// others from the "CSVData" bundle. The instance is created lazily on first access.
    /// </summary>
    public class CSVDataManager
    {
        #region 기본 정보 - Resouces 로드

        /// <summary>
        /// Enum values are the integer keys of CSVDataPath, so a new type needs a matching entry
        /// there, or the load that looks it up throws KeyNotFoundException.
        /// </summary>
        public enum CSVType
        {
            Default_Language,
            Default_Parts,
            Default_DecorationItem,
            Default_AvatarAnimation,
            Default_PackageItem,

            Language,
            KeyValue,
            Parts,
            DecorationItem,
            AvatarAnimation,
            PackageItem,
            IntersstitialAd,
            PresetItem,
        };
        #endregion

        /// <summary>
        /// Only the loaded flag lives on the instance; every table is static, so any instance sees
        /// the same data.
        /// </summary>
        private static CSVDataManager _instance = null;
        public static CSVDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CSVDataManager();
                }

                return _instance;
            }
        }

        public static readonly string CSV_BUNDLE_PATH = "CSVData";
        
        /// <summary>
        /// Default_ paths lack the .csv extension while the others include it, under the same
        /// folder prefix: Default_Parts maps to CSVData/Parts and Parts to CSVData/Parts.csv.
        /// </summary>
        public static Dictionary<int, string> CSVDataPath = new Dictionary<int, string>
        {
            {(int)CSVType.Default_Language, CSV_BUNDLE_PATH + "/Language" },
            {(int)CSVType.Default_Parts, CSV_BUNDLE_PATH + "/Parts" },
            {(int)CSVType.Default_DecorationItem, CSV_BUNDLE_PATH + "/DecorationItem" },
            {(int)CSVType.Default_AvatarAnimation, CSV_BUNDLE_PATH + "/AvatarAnimation" },
            {(int)CSVType.Default_PackageItem, CSV_BUNDLE_PATH + "/PackageItem" },


            {(int)CSVType.Language, CSV_BUNDLE_PATH + "/Language.csv" },
            {(int)CSVType.KeyValue, CSV_BUNDLE_PATH + "/KeyValueInfo.csv" },
            {(int)CSVType.Parts, CSV_BUNDLE_PATH + "/Parts.csv" },
            {(int)CSVType.DecorationItem, CSV_BUNDLE_PATH + "/DecorationItem.csv" },
            {(int)CSVType.AvatarAnimation, CSV_BUNDLE_PATH + "/AvatarAnimation.csv" },
            {(int)CSVType.PackageItem, CSV_BUNDLE_PATH + "/PackageItem.csv" },
            {(int)CSVType.IntersstitialAd, CSV_BUNDLE_PATH + "/IntersstitialAd.csv" },
            {(int)CSVType.PresetItem, CSV_BUNDLE_PATH + "/PresetItem.csv" },
        };

        private bool _resourceLoadedDone = false;

        /// <summary>
        /// Goes false at the start of LoadCSVData and true only after InitData returns, so it stays
        /// false if any step in between throws; DefaultLoadCSVData never changes it.
        /// </summary>
        public bool LoadedDone
        {
            get { return _resourceLoadedDone; }
        }

        /// <summary>
        /// DEFAULT_ tables stay null until DefaultLoadCSVData runs, and the non-default ones until
        /// LoadCSVData runs.
        /// </summary>
        public static Dictionary<string, LanguageCSVData> DEFAULT_LANGUAGE { get; private set; }
        public static Dictionary<int, PartsCSVData> DEFAULT_PARTSINFO { get; private set; }
        public static List<PartsCSVData> DEFAULT_PARTSINFO_MALE { get; private set; }
        public static List<PartsCSVData> DEFAULT_PARTSINFO_FEMALE { get; private set; }
        public static Dictionary<int, DecorationItemCSVData> DEFAULT_DECORATIONITEMINFO { get; private set; }
        public static Dictionary<int, AvatarAnimationCSVData> DEFAULT_AVATAR_ANIMATION_INFO { get; private set; }
        public static Dictionary<int, PackageItemCSVData> DEFAULT_PACKAGE_ITEM_INFO { get; private set; }

        public static Dictionary<string, KeyValueInfoCSVData> KEYVALUEINFO { get; private set; }
        public static Dictionary<string, LanguageCSVData> LANGUAGE { get; private set; }
        public static Dictionary<int, PartsCSVData> PARTSINFO { get; private set; }
        public static List<PartsCSVData> PARTSINFO_MALE { get; private set; }
        public static List<PartsCSVData> PARTSINFO_FEMALE { get; private set; }
        public static Dictionary<int, DecorationItemCSVData> DECORATIONITEMINFO { get; private set; }
        public static Dictionary<int, AvatarAnimationCSVData> AVATAR_ANIMATION_INFO { get; private set; }
        public static Dictionary<int, PackageItemCSVData> PACKAGE_ITEM_INFO { get; private set; }
        public static Dictionary<int, IntersstitialAdCSVData> INTERSTITIAL_AD_INFO { get; private set; }
        public static Dictionary<int, PresetItemCSVData> PRESET_ITEM_INFO { get; private set; }

        public void DefaultLoadCSVData()
        {
            // These loads pass true as the third argument and false as the last; LoadCSVData
            // passes false and true there, with the same folder, fourth and fifth arguments.
            DEFAULT_LANGUAGE = CSVUtility.LoadDictionary<string, LanguageCSVData>(CSVDataPath[(int)CSVType.Default_Language], CSV_BUNDLE_PATH, true, true, null, false);
            DEFAULT_PARTSINFO = CSVUtility.LoadDictionary<int, PartsCSVData>(CSVDataPath[(int)CSVType.Default_Parts], CSV_BUNDLE_PATH, true, true, null, false);
            DEFAULT_DECORATIONITEMINFO = CSVUtility.LoadDictionary<int, DecorationItemCSVData>(CSVDataPath[(int)CSVType.Default_DecorationItem], CSV_BUNDLE_PATH, true, true, null, false);
            DEFAULT_AVATAR_ANIMATION_INFO = CSVUtility.LoadDictionary<int, AvatarAnimationCSVData>(CSVDataPath[(int)CSVType.Default_AvatarAnimation], CSV_BUNDLE_PATH, true, true, null, false);
            DEFAULT_PACKAGE_ITEM_INFO = CSVUtility.LoadDictionary<int, PackageItemCSVData>(CSVDataPath[(int)CSVType.Default_PackageItem], CSV_BUNDLE_PATH, true, true, null, false);

            // Must follow the DEFAULT_PARTSINFO assignment, since DefaultInitData enumerates that
            // dictionary.
            DefaultInitData();
        }

        public void LoadCSVData()
        {
            _resourceLoadedDone = false;

            ClearData();

            LANGUAGE = CSVUtility.LoadDictionary<string, LanguageCSVData>(CSVDataPath[(int)CSVType.Language], CSV_BUNDLE_PATH, false, true, null, true);
            KEYVALUEINFO = CSVUtility.LoadDictionary<string, KeyValueInfoCSVData>(CSVDataPath[(int)CSVType.KeyValue], CSV_BUNDLE_PATH, false, true, null, true);
            PARTSINFO = CSVUtility.LoadDictionary<int, PartsCSVData>(CSVDataPath[(int)CSVType.Parts], CSV_BUNDLE_PATH, false, true, null, true);
            DECORATIONITEMINFO = CSVUtility.LoadDictionary<int, DecorationItemCSVData>(CSVDataPath[(int)CSVType.DecorationItem], CSV_BUNDLE_PATH, false, true, null, true);
            AVATAR_ANIMATION_INFO = CSVUtility.LoadDictionary<int, AvatarAnimationCSVData>(CSVDataPath[(int)CSVType.AvatarAnimation], CSV_BUNDLE_PATH, false, true, null, true);
            PACKAGE_ITEM_INFO = CSVUtility.LoadDictionary<int, PackageItemCSVData>(CSVDataPath[(int)CSVType.PackageItem], CSV_BUNDLE_PATH, false, true, null, true);
            INTERSTITIAL_AD_INFO = CSVUtility.LoadDictionary<int, IntersstitialAdCSVData>(CSVDataPath[(int)CSVType.IntersstitialAd], CSV_BUNDLE_PATH, false, true, null, true);
            PRESET_ITEM_INFO = CSVUtility.LoadDictionary<int, PresetItemCSVData>(CSVDataPath[(int)CSVType.PresetItem], CSV_BUNDLE_PATH, false, true, null, true);

            // Runs after PARTSINFO is assigned because InitData enumerates it, and before the flag
            // is set, so a true LoadedDone means the gender lists were built from the new
            // PARTSINFO.
            InitData();

            _resourceLoadedDone = true;
        }

        public void DefaultInitData()
        {
            // Both lists are rebuilt from scratch on every call, so calling again does not
            // duplicate entries.
            DEFAULT_PARTSINFO_MALE = new List<PartsCSVData>();
            DEFAULT_PARTSINFO_FEMALE = new List<PartsCSVData>();

            var enumerator = DEFAULT_PARTSINFO.GetEnumerator();

            while(enumerator.MoveNext())
            {
                var values = enumerator.Current.Value;

                // Parts whose Gender is neither Male nor Female go into both lists. Example:
                // entries 1 Male, 2 Female and 3 with another gender give male [1, 3] and female
                // [2, 3], in the dictionary's enumeration order.
                switch(values.Gender)
                {
                    case Gender.Male:
                        DEFAULT_PARTSINFO_MALE.Add(values);
                        break;
                    case Gender.Female:
                        DEFAULT_PARTSINFO_FEMALE.Add(values);
                        break;
                    default:
                        DEFAULT_PARTSINFO_MALE.Add(values);
                        DEFAULT_PARTSINFO_FEMALE.Add(values);
                        break;
                }
            }
        }

        /// <summary>
        /// Same gender split as DefaultInitData, applied to PARTSINFO; that table must already be
        /// assigned by LoadCSVData, or the enumeration dereferences null.
        /// </summary>
        public void InitData()
        {
            PARTSINFO_MALE = new List<PartsCSVData>();
            PARTSINFO_FEMALE = new List<PartsCSVData>();

            var enumerator = PARTSINFO.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var values = enumerator.Current.Value;

                switch (values.Gender)
                {
                    case Gender.Male:
                        PARTSINFO_MALE.Add(values);
                        break;
                    case Gender.Female:
                        PARTSINFO_FEMALE.Add(values);
                        break;
                    default:
                        PARTSINFO_MALE.Add(values);
                        PARTSINFO_FEMALE.Add(values);
                        break;
                }
            }
        }

        public void ClearData()
        {

        }
    }
}
