/*
 * Reads settings from a shared table of CSV preference rows keyed by name. It exposes typed
 * accessors for the INSPECT status, minimum and test versions, store links, update messages and
 * A/B test types. GetValue parses the stored text through ParseUtility, so accessors get default
 * values while the table is empty or a key is absent. Language-dependent texts use the Korean key
 * for Korean and the English key for every other language.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AS {
    public class PreferenceDataUtility {
        /// <summary>
        /// Keys are matched with the dictionary's default comparer, so case matters.
        /// </summary>
        public static Dictionary<string,PreferenceCSVData> PreferenceData = new Dictionary<string, PreferenceCSVData>();

        public static T GetValue<T>(string Key)
        {
            if (PreferenceData == null || PreferenceData.Count == 0)
                return default(T);

            // Parse errors from ParseUtility, such as non-numeric text read as int, propagate to
            // the caller.
            if (PreferenceData.ContainsKey(Key))
            {
                T value = ParseUtility.GetValue<T>(PreferenceData[Key].Value);

                // For strings, the two characters backslash and n stored in the table become a
                // real line break, so "a\nb" in the data prints on two lines.
                if(value is string)
                {
                    var str = value as string;
                    if (!string.IsNullOrEmpty(str))
                    {
                        value = (T)System.Convert.ChangeType(str.Replace("\\n", "\n"), typeof(T));
                    }
                }

                    
                return value;
            }

            return default(T);
        }

        //점검
        public static bool IsInspect()
        {
            // True only when INSPECT holds "true" in any letter case; a missing key or other text
            // gives false.
            return GetValue<bool>("INSPECT");
        }

        public static string InspectTitle()
        {
            switch(OptionDataManager.Instance.LanguageType)
            {
                case LanguageType.KOREAN:
                    {
                        return GetValue<string>("INSPECT_TITLE_KOREAN");
                    }
                default:
                    {
                        return GetValue<string>("INSPECT_TITLE_ENGLISH");
                    }
            }
        }

        public static string InspectMessage()
        {
            switch (OptionDataManager.Instance.LanguageType)
            {
                case LanguageType.KOREAN:
                    {
                        return GetValue<string>("INSPECT_MESSAGE_KOREAN");
                    }
                default:
                    {
                        return GetValue<string>("INSPECT_MESSAGE_ENGLISH");
                    }
            }
        }

        //버전체크
        public static bool IsUnderVersion()
        {
            // A missing or empty MIN_VERSION never forces an update. Otherwise the result is true
            // when it is a later version than the app's (compared as text when one does not parse).
            string MIN_VERSION = GetValue<string>("MIN_VERSION");
            if (string.IsNullOrEmpty(MIN_VERSION))
                return false;

            System.Version minVersion, appVersion;
            // For example, MIN_VERSION "1.2.10" and app version "1.2.9" both parse, and 1.2.10 >
            // 1.2.9 gives true. A plain text comparison would rank "1.2.10" below "1.2.9".
            if (System.Version.TryParse(MIN_VERSION, out minVersion) && System.Version.TryParse(Application.version, out appVersion)
                ? minVersion > appVersion
                : string.Compare(MIN_VERSION, Application.version) > 0)
            {
                return true;
            }

            return false;
        }

        //아이폰,안드로이드 아카이브 버전
        public static string BundleVersion()
        {
            return GetValue<string>("BUNDLE_VERSION");

            
        }

        public static string NewVersionMessage()
        {
            switch (OptionDataManager.Instance.LanguageType)
            {
                case LanguageType.KOREAN:
                    {
                        return GetValue<string>("NEW_VERSION_MSG_KOREAN");
                    }
                default:
                    {
                        return GetValue<string>("NEW_VERSION_MSG_ENGLISH");
                    }
            }
        }

        //TEST 버전체크
        public static bool IsTestEnvironment()
        {
            string Test_VERSION = GetValue<string>("TEST_VERSION");

            if (string.IsNullOrEmpty(Test_VERSION))
                return false;

            // Needs an exact culture-aware text match with Application.version, so "1.0" and
            // "1.0.0" do not match.
            if (string.Compare(Test_VERSION, Application.version) == 0)
            {
                return true;
            }

            return false;
        }


        //마켓 위치
        public static string MarketUrl()
        {
            
            // Every platform other than Android, including the editor, gets the iOS link.
            if (Application.platform == RuntimePlatform.Android)
            {
                return GetValue<string>("MARKET_URL_ANDROID");
            }
            else
            {
                return GetValue<string>("MARKET_URL_IOS");
            }
        }


        //ABTest
        public static ABTestType GetTestTypeA()
        {
            // Enum names are matched ignoring case. A missing key gives the enum's zero value, and
            // an unknown name throws.
            return GetValue<ABTestType>("TEST_TYPE_A");
        }

        public static ABTestType GetTestTypeB()
        {
            return GetValue<ABTestType>("TEST_TYPE_B");
        }

    }
}
