// Stand-in for Unity's JsonUtility (UnityEngine): Unity's field rules, the JSON work done by Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        /// <summary>
        /// Newtonsoft writes a null class-typed field as null and writes a field's value using its
        /// runtime type, whereas Unity writes a default-built object for a null field and only the
        /// fields of the declared type.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                    chain.Insert(0, t);
                var members = new List<MemberInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, MemberSerialization.Fields);
                p.Readable = true;
                p.Writable = true;
                p.Ignored = false;
                return p;
            }

            static bool IsEngineType(Type t) =>
                typeof(Object).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

            static bool IsSerialized(FieldInfo f)
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
                Type t = f.FieldType;
                if (t.IsArray) t = t.GetElementType();
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
                return IsSerializableType(t);
            }

            static bool IsSerializableType(Type t) =>
                t.IsPrimitive || t.IsEnum || t == typeof(string)
                || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                    && !typeof(Object).IsAssignableFrom(t));
        }
    }
}
