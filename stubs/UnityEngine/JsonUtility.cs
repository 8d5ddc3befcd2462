// Stand-in for UnityEngine.JsonUtility, over Newtonsoft.Json's parser with Unity's serializer
// rules: only public fields and fields marked [SerializeField] (never properties, statics,
// readonly or [NonSerialized] fields); field types it can hold are primitives, strings, enums
// (written as numbers), [Serializable] classes and structs, and one-dimensional arrays and
// List<T> of those. Unknown keys are ignored and missing keys keep the constructed value, but a
// serializable nested object, array or list is never null after FromJson (an empty one is made)
// and never written as null by ToJson (null strings are written as ""). Nesting stops at depth 10.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            JToken t = Write(obj, obj.GetType(), 0);
            return t is JObject ? t.ToString(Formatting.None) : "{}";
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonException ex)
            {
                throw new ArgumentException("JSON parse error: " + ex.Message);
            }
            JObject o = token as JObject;
            if (o == null) throw new ArgumentException("JSON must represent an object type.");
            return ReadObject(o, type, 0);
        }

        // ---- which fields ----

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(t, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type cur = t; cur != null && cur != typeof(object) && cur != typeof(ValueType); cur = cur.BaseType) chain.Insert(0, cur);
            foreach (Type cur in chain)
            {
                foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Scene.IsSerializedField(f) && CanHold(f.FieldType)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[t] = fields;
            return fields;
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsScalar(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal); }

        static bool IsComposite(Type t)
        {
            if (IsScalar(t) || t.IsArray || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            // Fields whose type derives from UnityEngine.Object are skipped entirely by this stub,
            // so they are neither written nor read; Unity's JsonUtility instead writes such
            // references as an instance ID.
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
#pragma warning disable SYSLIB0050 // [Serializable] is what Unity's serializer looks at
            return (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
        }

        static bool CanHoldElement(Type t) { return IsScalar(t) || IsComposite(t); }

        static bool CanHold(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && CanHoldElement(t.GetElementType());
            if (IsList(t)) return CanHoldElement(t.GetGenericArguments()[0]);
            return CanHoldElement(t);
        }

        static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static object EmptyOf(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (IsComposite(t) && depth < MaxDepth)
            {
                object o = Create(t);
                FillNulls(o, depth + 1);
                return o;
            }
            return null;
        }

        static void FillNulls(object o, int depth)
        {
            if (depth >= MaxDepth) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                if (f.FieldType.IsValueType || f.FieldType == typeof(string)) continue;
                if (f.GetValue(o) == null)
                {
                    object e = EmptyOf(f.FieldType, depth);
                    if (e != null) f.SetValue(o, e);
                }
            }
        }

        // ---- write ----

        static JToken Write(object v, Type declared, int depth)
        {
            if (IsScalar(declared))
            {
                if (v == null) return new JValue("");
                if (declared.IsEnum) return new JValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                return new JValue(v);
            }
            if (declared.IsArray || IsList(declared))
            {
                Type et = declared.IsArray ? declared.GetElementType() : declared.GetGenericArguments()[0];
                JArray a = new JArray();
                if (v != null && depth < MaxDepth)
                {
                    foreach (object e in (IEnumerable)v) a.Add(Write(e, et, depth + 1));
                }
                return a;
            }
            JObject o = new JObject();
            if (depth >= MaxDepth) return o;
            if (v == null) v = EmptyOf(declared, depth);
            if (v == null) return o;
            foreach (FieldInfo f in Fields(v.GetType()))
            {
                o[f.Name] = Write(f.GetValue(v), f.FieldType, depth + 1);
            }
            return o;
        }

        // ---- read ----

        static object ReadObject(JObject o, Type type, int depth)
        {
            object target = Create(type);
            foreach (FieldInfo f in Fields(type))
            {
                JToken t;
                if (!o.TryGetValue(f.Name, out t)) continue;
                object v;
                if (TryRead(t, f.FieldType, depth + 1, out v)) f.SetValue(target, v);
            }
            FillNulls(target, depth);
            return target;
        }

        static bool TryRead(JToken t, Type type, int depth, out object value)
        {
            value = null;
            if (depth > MaxDepth) return false;
            if (IsScalar(type))
            {
                if (t.Type == JTokenType.Null) return type == typeof(string);
                if (t.Type == JTokenType.Object || t.Type == JTokenType.Array) return false;
                try
                {
                    if (type.IsEnum) value = Enum.ToObject(type, t.Type == JTokenType.String ? Enum.Parse(type, (string)t) : Convert.ToInt64(((JValue)t).Value, CultureInfo.InvariantCulture));
                    else if (type == typeof(string)) value = t.Type == JTokenType.String ? (string)t : Convert.ToString(((JValue)t).Value, CultureInfo.InvariantCulture);
                    else value = Convert.ChangeType(((JValue)t).Value, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            if (type.IsArray || IsList(type))
            {
                JArray a = t as JArray;
                if (a == null) return false;
                Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JToken e in a)
                {
                    object ev;
                    items.Add(TryRead(e, et, depth + 1, out ev) ? ev : (et.IsValueType ? Activator.CreateInstance(et) : EmptyOf(et, depth + 1)));
                }
                if (IsList(type)) { value = items; return true; }
                Array arr = Array.CreateInstance(et, items.Count);
                items.CopyTo(arr, 0);
                value = arr;
                return true;
            }
            JObject o = t as JObject;
            if (o == null) return false;
            value = ReadObject(o, type, depth);
            return true;
        }
    }
}
