/*
 * Turns CSV rows into objects of T. The constructor reflects once over T's fields and properties,
 * keeps those marked with CSVColumnAttribute along with the key column, and hands Parsing to the
 * parser's row callback. The first row goes to ReadHeader, which finds each column's index by name
 * and picks a parser for the member's type. Every later row builds a new T, fills it through
 * SetValues and passes it to Callback. _isHeaderRead is never reset, so one mapper reads one
 * header in its lifetime.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace AS
{
    /// <summary>
    /// Maps CSV rows to T: the first line is the header, and each field or property with a
    /// CSVColumnAttribute takes the cell under the header of that name. Each row is handed to
    /// Callback.
    /// </summary>
    public abstract class CSVMapperBase<T> : CSVParser where T : class
    {
        public class ColumnInfo
        {
            public FieldInfo _fieldInfo;
            public PropertyInfo _propertyInfo;
            public CSVColumnAttribute _attribute;
            /// <summary>
            /// Stays -1 until the header is read, and still -1 when the header lacks the column, so
            /// every cell of that column then reads as empty.
            /// </summary>
            public int _index = -1;
            /// <summary>
            /// Null for a member type GetParser cannot handle; such members are skipped and keep
            /// their initial values.
            /// </summary>
            public Func<string, CSVColumnAttribute, object> _parser;

            public Type MemberType
            {
                get { return _fieldInfo != null ? _fieldInfo.FieldType : _propertyInfo.PropertyType; }
            }

            public void SetValue(object obj, object value)
            {
                if (_fieldInfo != null)
                {
                    _fieldInfo.SetValue(obj, value);
                }
                else
                {
                    // A null index, as for a plain property rather than an indexer.
                    _propertyInfo.SetValue(obj, value, null);
                }
            }
        }

        /// <summary>
        /// Receives each filled row object; with none set, rows are parsed and then dropped.
        /// </summary>
        public Action<T> Callback;

        // The key column's member; both infos are null when no column is a key.
        public ColumnInfo _primaryKey = new ColumnInfo();

        private List<ColumnInfo> _columnList = new List<ColumnInfo>();
        private bool _isHeaderRead = false;

        public CSVMapperBase()
        {
            // Every row the parser delivers through callback comes to Parsing.
            callback = Parsing;

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Private members are included, so a private field can carry a column.
            foreach (MemberInfo member in typeof(T).GetMembers(flags))
            {
                if (!(member is FieldInfo) && !(member is PropertyInfo))
                {
                    continue;
                }

                CSVColumnAttribute attr = (CSVColumnAttribute)Attribute.GetCustomAttribute(member, typeof(CSVColumnAttribute));
                if (attr == null)
                {
                    continue;
                }

                ColumnInfo column = new ColumnInfo();
                column._fieldInfo = member as FieldInfo;
                column._propertyInfo = member as PropertyInfo;
                column._attribute = attr;
                _columnList.Add(column);

                if (attr.IsPrimaryKey)
                {
                    // With several key columns, the last one found is kept.
                    _primaryKey = column;
                }
            }
        }

        protected virtual void Parsing(List<string> list, int length)
        {
            // The true argument lets T have a non-public parameterless constructor.
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            // The header row returns false, so Callback never sees it.
            if (SetValues(instance, list, length) && Callback != null)
            {
                Callback(instance);
            }
        }

        /// <summary>
        /// Sets each mapped member of instance from the row's cells. The first row is the header:
        /// it is read instead, and false is returned.
        /// </summary>
        protected bool SetValues(T instance, List<string> list, int length)
        {
            if (!_isHeaderRead)
            {
                ReadHeader(list, length);
                return false;
            }

            for (int i = 0; i < _columnList.Count; ++i)
            {
                ColumnInfo column = _columnList[i];
                if (column._parser == null)
                {
                    continue;
                }

                // A missing cell reads as empty.
                string cell = column._index >= 0 && column._index < length ? list[column._index] : string.Empty;
                // With the header "Index,Name" and a row holding only "5", Name's cell is empty,
                // so a string member becomes an empty string and an int member 0.
                object value = column._parser(cell, column._attribute);
                // A null from a parser leaves the member as it was.
                if (value != null)
                {
                    column.SetValue(instance, value);
                }
            }

            return true;
        }

        private void ReadHeader(List<string> list, int length)
        {
            // Set first, so this row is never read as data.
            _isHeaderRead = true;

            if (length > 0)
            {
                // A UTF-8 byte order mark on the first cell would stop the first column name from
                // matching, so it is stripped.
                list[0] = list[0].TrimStart('\uFEFF');
            }

            for (int i = 0; i < _columnList.Count; ++i)
            {
                ColumnInfo column = _columnList[i];
                // An exact, case-sensitive match; if a header name is repeated, its first position
                // is used.
                column._index = list.IndexOf(column._attribute.Name);
                // The parser depends only on the member's type, so it is chosen once here and not
                // for every row.
                column._parser = GetParser(column._attribute, column.MemberType);
            }
        }

        /// <summary>
        /// The parser for a member type, or null when this mapper cannot parse it.
        /// </summary>
        protected virtual Func<string, CSVColumnAttribute, object> GetParser(CSVColumnAttribute attr, Type fieldType = null, bool isCustomParser = true)
        {
            if (fieldType == null)
            {
                return null;
            }

            if (fieldType == typeof(string))
            {
                return (value, column) => value;
            }
            if (fieldType == typeof(int))
            {
                return (value, column) => ParseInt(value);
            }
            if (fieldType == typeof(float))
            {
                return (value, column) =>
                {
                    float result;
                    // Parsed with the invariant culture, so "1.5" reads the same under any locale;
                    // anything unreadable gives 0.
                    return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0f;
                };
            }
            if (fieldType == typeof(bool))
            {
                // "1", or "TRUE" in any case, is true; everything else, including empty, is false.
                return (value, column) => value == "1" || string.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase);
            }
            if (fieldType == typeof(DateTime))
            {
                return (value, column) =>
                {
                    DateTime result;
                    // Unreadable or empty dates give default(DateTime).
                    return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : default(DateTime);
                };
            }
            if (fieldType == typeof(int[]))
            {
                // "101,102": numbers separated by commas; empty gives an empty array.
                return (value, column) =>
                {
                    List<int> result = new List<int>();
                    // "101, ,102" gives [101, 102]; a non-numeric entry such as "x" adds a 0.
                    foreach (string number in value.Split(','))
                    {
                        if (number.Trim().Length > 0)
                        {
                            result.Add(ParseInt(number));
                        }
                    }
                    return result.ToArray();
                };
            }
            if (fieldType.IsEnum)
            {
                // By name or number, ignoring case; a flags cell may join names with ',' or '|'.
                return (value, column) =>
                {
                    object result;
                    // "A|B" becomes "A,B", which parses as both flags combined; text that fails to
                    // parse gives the enum's zero value.
                    if (Enum.TryParse(fieldType, value.Replace('|', ','), true, out result))
                    {
                        return result;
                    }
                    return Enum.ToObject(fieldType, 0);
                };
            }

            // Other types, such as long or double, get no parser.
            return null;
        }

        private static int ParseInt(string value)
        {
            int result;
            // Leading and trailing spaces are allowed, so " 7" gives 7; empty or invalid text
            // gives 0, and so does a number past int's range.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }
    }
}
