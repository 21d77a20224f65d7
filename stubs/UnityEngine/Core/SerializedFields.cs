// Stand-in for Unity's serialization rules (engine not available here): which fields are serialized, filling nulls as Unity does, deep copies for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int k_MaxDepth = 8;

        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> s_EngineFields = new Dictionary<Type, FieldInfo[]>();

        #region Rules

        public static FieldInfo[] Get(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> result = new List<FieldInfo>();
            for (Type t = type; t != null && !IsSystemType(t) && (t.Assembly != s_EngineAssembly || t.IsValueType || t == typeof(AnimationCurve)); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(k_Flags))
                {
                    if (IsSerialized(field))
                    {
                        result.Add(field);
                    }
                }
            }
            fields = result.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        private static FieldInfo[] GetEngineFields(Type type)
        {
            if (s_EngineFields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> result = new List<FieldInfo>();
            for (Type t = type; t != null && IsCopiedEngineType(t); t = t.BaseType)
            {
                if (t.Assembly == s_EngineAssembly)
                {
                    foreach (FieldInfo field in t.GetFields(k_Flags))
                    {
                        if (!field.IsLiteral && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        {
                            result.Add(field);
                        }
                    }
                }
            }
            fields = result.ToArray();
            s_EngineFields[type] = fields;
            return fields;
        }

        private static bool IsCopiedEngineType(Type t)
        {
            return t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Transform);
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || IsNonSerialized(field))
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(field.FieldType, true);
        }

        public static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            }
            if (IsList(type))
            {
                return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
            }
            if (type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type) || type == typeof(object) || type.IsPointer)
            {
                return false;
            }
            if (IsSystemType(type))
            {
                return false;
            }
            if (type.Assembly == s_EngineAssembly && type.IsValueType)
            {
                return true;
            }
            return IsSerializableClass(type);
        }

        private static bool IsSystemType(Type type)
        {
            string ns = type.Namespace ?? "";
            return ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal);
        }

#pragma warning disable SYSLIB0050
        private static bool IsSerializableClass(Type type)
        {
            return (type.Attributes & TypeAttributes.Serializable) != 0;
        }

        private static bool IsNonSerialized(FieldInfo field)
        {
            return (field.Attributes & FieldAttributes.NotSerialized) != 0;
        }
#pragma warning restore SYSLIB0050

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsFilled(Type type)
        {
            return type == typeof(string) || type.IsArray || IsList(type) || (type.IsClass && !typeof(Object).IsAssignableFrom(type));
        }

        #endregion

        #region Fill

        public static void FillNulls(object target)
        {
            FillNulls(target, 0);
        }

        private static void FillNulls(object target, int depth)
        {
            if (depth > k_MaxDepth)
            {
                return;
            }
            foreach (FieldInfo field in Get(target.GetType()))
            {
                Type type = field.FieldType;
                if (!IsFilled(type))
                {
                    continue;
                }
                object value = field.GetValue(target);
                if (value == null)
                {
                    value = CreateEmpty(type);
                    field.SetValue(target, value);
                }
                FillInside(value, depth);
            }
        }

        private static void FillInside(object value, int depth)
        {
            Type type = value.GetType();
            if (type == typeof(string))
            {
                return;
            }
            if (value is IList list && (type.IsArray || IsList(type)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                if (!IsFilled(element) || element == typeof(string))
                {
                    return;
                }
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] == null)
                    {
                        list[i] = CreateEmpty(element);
                    }
                    FillNulls(list[i], depth + 1);
                }
                return;
            }
            FillNulls(value, depth + 1);
        }

        public static object CreateEmpty(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            return CreateRaw(type);
        }

        public static object CreateRaw(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        #endregion

        #region Copy

        public static void CopyObject(Object source, Object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in GetEngineFields(source.GetType()))
            {
                object value = field.GetValue(source);
                if (value is IList || value is IDictionary)
                {
                    object copy = field.IsInitOnly ? field.GetValue(target) : value is Array ? null : Activator.CreateInstance(value.GetType());
                    field.SetValue(target, copy == null ? DeepCopy(value, map, 0) : Fill(copy, value, map));
                }
                else if (!field.IsInitOnly)
                {
                    field.SetValue(target, CopyEngineValue(value, map));
                }
            }
            CopyFields(source, target, map, 0);
        }

        private static object Fill(object target, object source, Dictionary<Object, Object> map)
        {
            if (target is IDictionary dictionary)
            {
                dictionary.Clear();
                foreach (DictionaryEntry entry in (IDictionary)source)
                {
                    dictionary[entry.Key] = CopyEngineValue(entry.Value, map);
                }
                return target;
            }
            IList list = (IList)target;
            list.Clear();
            foreach (object item in (IList)source)
            {
                list.Add(CopyEngineValue(item, map));
            }
            return target;
        }

        private static object CopyEngineValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value != null && !(value is string) && !(value is ValueType) && IsSerializableClass(value.GetType()) && !IsSystemType(value.GetType()))
            {
                return DeepCopy(value, map, 0);
            }
            return value;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            (source as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (FieldInfo field in Get(source.GetType()))
            {
                field.SetValue(target, DeepCopy(field.GetValue(source), map, depth));
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object DeepCopy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || depth > k_MaxDepth)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(DeepCopy(source.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type, source.Count);
                foreach (object item in source)
                {
                    copy.Add(DeepCopy(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsValueType && (type.Assembly == s_EngineAssembly || Get(type).Length == 0))
            {
                return value;
            }
            object result = type.IsValueType ? value : CreateRaw(type);
            CopyFields(value, result, map, depth + 1);
            (result as Events.UnityEventBase)?.CopyListeners((Events.UnityEventBase)value, map);
            return result;
        }

        #endregion
    }
}
