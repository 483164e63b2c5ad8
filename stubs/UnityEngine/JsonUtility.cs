// Stand-in for Unity's JsonUtility (engine stand-in: Newtonsoft.Json with Unity's rules).
// Public and [SerializeField] fields of [Serializable] types (any type at the top), no properties, no dictionaries,
// enums as numbers. A type without a parameterless constructor is created without one, as Unity does.
// A Unity object reference is written {"instanceID":N}; read back, a string names a blank asset of the field's type.
// After reading, null strings, lists, arrays and serializable classes are made empty, as Unity's serializer leaves them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// A field that leads back to an object already being written is skipped here, and nesting
        /// has no depth limit, whereas Unity's serializer expands nested classes only to a depth of
        /// 10 and warns when that limit is exceeded.
        /// </summary>
        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                JsonSerializer.Create(_settings).Serialize(w, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var result = JsonConvert.DeserializeObject(json, type, _settings);
            if (result != null && !type.IsValueType) FillData(result);
            return result;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
            FillData(objectToOverwrite);
        }

        static void FillData(object o) => Serialization.FillObject(o, null, null, new HashSet<object>(ReferenceEqualityComparer.Instance), new List<Type>());

        static bool IsCollection(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        static Type Element(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (IsCollection(t)) return (!t.IsArray || t.GetArrayRank() == 1) && !IsCollection(Element(t)) && Serializable(Element(t));
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || (t.IsDefined(typeof(SerializableAttribute), false) && Serialization.IsGame(t));
            return Serialization.IsDataClass(t);
        }

        class UnityResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                // Unity's own structs (Vector3, Color, Rect...) keep all their fields.
                if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
                    return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Cast<MemberInfo>().ToList();
                return Serialization.Fields(t).Where(f => Serialization.IsSerialized(f) && Serializable(f.FieldType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var t = ((FieldInfo)member).FieldType;
                if (typeof(Object).IsAssignableFrom(t)) p.Converter = ObjectReference.Instance;
                else if (IsCollection(t) && typeof(Object).IsAssignableFrom(Element(t))) p.ItemConverter = ObjectReference.Instance;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var contract = base.CreateObjectContract(t);
                if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(t);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }
        }

        class ObjectReference : JsonConverter
        {
            internal static readonly ObjectReference Instance = new ObjectReference();
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Assets.Placeholder(objectType, (string)token) : null;
            }
        }
    }
}
