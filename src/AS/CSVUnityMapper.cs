/*
 * Extends the generic CSV mapper so row types deriving from ScriptableObject can be built and
 * Color columns can be parsed. Parsing routes ScriptableObject types through Unity's
 * CreateInstance and every other type through the base implementation. GetParser adds a Color
 * parser only as a fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AS
{
    public class CSVUnityMapper<T> : CSVMapperBase<T> where T : class
    {
        /// <summary>
        /// One call per CSV row: list holds the cells and length their count.
        /// </summary>
        protected override void Parsing(List<string> list, int length)
        {
            T instance = null;
            if (typeof(T).IsSubclassOf(typeof(ScriptableObject)))
            {
                // ScriptableObject instances must come from CreateInstance; Unity does not support
                // creating them with new.
                instance = (T)(System.Object)ScriptableObject.CreateInstance(typeof(T));
                // A row that SetValues rejects is dropped, and no callback fires for it.
                if (!SetValues(instance, list, length))
                {
                    return;
                }
            }
            else if (instance == null)
            {
                base.Parsing(list, length);
                return;
            }

            // With no Callback set, the built instance is simply discarded.
            if (Callback == null)
            {
                return;
            }

            Callback(instance);
        }

        protected override Func<string, CSVColumnAttribute, System.Object> GetParser(CSVColumnAttribute attr, Type fieldType = null, bool isCustomParser = true)
        {
            // The base parser wins whenever it exists; Color is handled only when the base returns
            // none.
            var func = base.GetParser(attr, fieldType, isCustomParser);
            if (func == null)
            {
                if (fieldType == typeof(Color))
                {
                    return ParserColor;
                }
            }

            return func;
        }

        private object ParserColor(string value, CSVColumnAttribute attr)
        {
            Color color = new Color();
            // Accepts strings such as "#FF0000", "#FF000080" or "red"; anything unparsable yields
            // null instead of a Color.
            if (ColorUtility.TryParseHtmlString(value, out color))
            {
                return color;
            }

            return null;
        }
    }
}
