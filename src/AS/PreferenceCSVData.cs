/*
 * Holds one Key/Value string pair from a preference table row, with Key as the only column marked
 * true.
 */
using UnityEngine;

namespace AS
{
    public class PreferenceCSVData
    {
        #region columns

        [CSVColumnAttribute("Key", true)]
        public string Key { get; private set; }

        [CSVColumnAttribute("Value", false)]
        public string Value { get; private set; }
        #endregion
    }
}
