/*
 * Holds one localization row: a Key plus one string per language, each read from the column named
 * in its attribute. Nothing here picks a language; each property just holds that column's text for
 * the key, and callers read the property for the language they need.
 */
using UnityEngine;

namespace AS
{
    public class LanguageCSVData
    {
        #region columns

        /// <summary>
        /// Key is the only column marked true in the attribute's second argument; every other
        /// column holds text for that key.
        /// </summary>
        [CSVColumnAttribute("Key", true)]
        public string Key { get; private set; }

        [CSVColumnAttribute("Korean", false)]
        public string Korean { get; private set; }

        [CSVColumnAttribute("English", false)]
        public string English { get; private set; }

        [CSVColumnAttribute("Japanese", false)]
        public string Japanese { get; private set; }

        [CSVColumnAttribute("Indonesia", false)]
        public string Indonesia { get; private set; }

        [CSVColumnAttribute("ChineseSimplified", false)]
        public string ChineseSimplified { get; private set; }

        [CSVColumnAttribute("ChineseTraditional", false)]
        public string ChineseTraditional { get; private set; }

        [CSVColumnAttribute("Portuguese", false)]
        public string Portuguese { get; private set; }

        [CSVColumnAttribute("Spanish", false)]
        public string Spanish { get; private set; }

        [CSVColumnAttribute("Russian", false)]
        public string Russian { get; private set; }
        
        [CSVColumnAttribute("Thai", false)]
        public string Thai { get; private set; }

        [CSVColumnAttribute("French", false)]
        public string French { get; private set; }

        [CSVColumnAttribute("German", false)]
        public string German { get; private set; }

        [CSVColumnAttribute("Italian", false)]
        public string Italian { get; private set; }

        [CSVColumnAttribute("Turkish", false)]
        public string Turkish { get; private set; }

        [CSVColumnAttribute("Vietnamese", false)]
        public string Vietnamese { get; private set; }

        #endregion
    }
}
