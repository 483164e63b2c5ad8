using System;

namespace AS
{
    /// <summary>
    /// Maps a field or property to the CSV column with this header name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CSVColumnAttribute : Attribute
    {
        public string Name { get; private set; }
        public bool IsPrimaryKey { get; private set; }

        // isFlags marks a [Flags] enum column (PartsCSVData.Parts); the enum parser reads such a cell either way.
        public CSVColumnAttribute(string name, bool isPrimaryKey = false, bool isFlags = false)
        {
            Name = name;
            IsPrimaryKey = isPrimaryKey;
        }
    }
}
