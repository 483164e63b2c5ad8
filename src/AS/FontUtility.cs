/*
 * Maps each language to a font resource path and caches only the most recently loaded font,
 * reloading only when a different language is requested. ChangeFont just invokes whatever callback
 * listeners have assigned to ChangeFontCallback.
 */
namespace AS
{
    public class FontUtility
    {
        /// <summary>
        /// 폰트 리소스 위치.
        /// </summary>
        public const string FONT_RESOURCE_PATH = "Font";
        
        /// <summary>
        /// 폰트 변경 콜백.
        /// </summary>
        public static System.Action ChangeFontCallback = null;

        public static bool LoadedDone { get; private set; }

        public static readonly System.Collections.Generic.Dictionary<int, string> FontDataPath =
            new System.Collections.Generic.Dictionary<int, string>
            {
                {(int)LanguageType.KO_KR, FONT_RESOURCE_PATH + "/BMJUA"},
                {(int)LanguageType.EN_US, FONT_RESOURCE_PATH + "/TmonMonsori"},
                {(int)LanguageType.VI_VN, FONT_RESOURCE_PATH + "/TmonMonsori" },
                {(int)LanguageType.ID_ID, FONT_RESOURCE_PATH + "/TmonMonsori" },
                {(int)LanguageType.JA_JP, FONT_RESOURCE_PATH + "/NotoSans-Bold"}
            };
        
        static UnityEngine.Font LoadedFont = null;
        /// <summary>
        /// Max acts as a "nothing loaded yet" marker, so the first GetFontResource call for any
        /// other language always loads.
        /// </summary>
        static LanguageType LoadedFontType = LanguageType.Max;

        static FontUtility()
        {
            LoadedDone = true;
        }

        public static void LoadFontBundleResource()
        {
        }

        public static UnityEngine.Font GetFontResource(LanguageType type)
        {
            // Only one font is held, so alternating between two languages reloads on every switch.
            if (LoadedFontType != type)
            {
                LoadedFontType = type;
                LoadedFont = ResourceLoad.Load<UnityEngine.Font>(GetFontResourceFilePath(type));
            }
            return LoadedFont;
        }

        public static void ChangeFont()
        {            
            if (ChangeFontCallback != null)
            {
                ChangeFontCallback();
            }
        }

        private static string GetFontResourceFilePath(LanguageType type)
        {
            int intType = (int)type;
            if (FontDataPath.ContainsKey(intType))
            {
                return FontDataPath[intType];
            }
            // Languages without a table entry fall back to the JA_JP path; for example, a
            // LanguageType missing from the table loads NotoSans-Bold.
            return FontDataPath[(int)LanguageType.JA_JP];
        }
    }
}
