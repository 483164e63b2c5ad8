namespace AS {
    public class ParseUtility {
        public ParseUtility() {
        }

        /// <summary>
        /// Numbers are parsed with the current culture, and text that does not parse throws. bool
        /// is true only for "true" in any letter case. An enum is read by name or number in any
        /// letter case. Any type not listed returns default(T).
        /// </summary>
        public static T GetValue<T>(string value) {
            System.Type type = typeof(T);

            if (type == typeof(int))
                return (T)System.Convert.ChangeType(int.Parse(value),typeof(T));
            else if (type == typeof(float))
                return (T)System.Convert.ChangeType(float.Parse(value), typeof(T));
            else if (type == typeof(long))
                return (T)System.Convert.ChangeType(long.Parse(value), typeof(T));
            else if (type == typeof(short))
                return (T)System.Convert.ChangeType(short.Parse(value), typeof(T));
            else if (type == typeof(byte))
                return (T)System.Convert.ChangeType(byte.Parse(value), typeof(T));
            else if (type == typeof(bool))
                return (T)System.Convert.ChangeType((value.ToLower() == "true"),typeof(T));
            else if (type == typeof(string))
                return (T)System.Convert.ChangeType(value, typeof(T));
            else if (type.IsEnum)
                return (T)System.Enum.Parse(type, value, true);

            return default(T);
        }
    }
}
