// Stand-in for the Unity engine: JsonUtility.FromJson, which fills a new object field by field by Unity's
// serialization rules: public fields and [SerializeField] non-public fields (not static, readonly or [NonSerialized]),
// base classes included; strings, bools, numbers, enums (as numbers), [Serializable] classes and structs, and arrays
// and List<T> of these. Missing fields keep their initial value; unknown JSON fields are ignored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        internal static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsPrimitive || type.IsEnum || type.IsArray || type == typeof(string) || type.IsAbstract || type.IsInterface
                || (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            }
            object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            Overwrite(json, target);
            return target;
        }

        /// <summary>Fills the fields of the given object that the JSON names.</summary>
        internal static void Overwrite(string json, object target)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        throw new ArgumentException("JSON must represent an object type.");
                    }
                    Fill(target, document.RootElement);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static void Fill(object target, JsonElement element)
        {
            foreach (FieldInfo field in Object.SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (!IsSupported(field.FieldType) || !element.TryGetProperty(field.Name, out value))
                {
                    continue;
                }
                object converted;
                if (TryConvert(value, field.FieldType, out converted))
                {
                    field.SetValue(target, converted);
                }
            }
        }

        static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray || type.IsAbstract || type.IsInterface
                || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.ContainsGenericParameters)
            {
                return false;
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            string space = type.Namespace ?? string.Empty;
            return type.IsDefined(typeof(SerializableAttribute), false) && space != "System" && !space.StartsWith("System.", StringComparison.Ordinal);
        }

        static bool IsSupported(Type type)
        {
            if (type == typeof(string) || type == typeof(bool) || type.IsEnum)
            {
                return true;
            }
            if (type.IsPrimitive)
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSupported(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSupported(type.GetGenericArguments()[0]);
            }
            return IsSerializableType(type);
        }

        static bool TryConvert(JsonElement value, Type type, out object result)
        {
            result = null;
            if (value.ValueKind == JsonValueKind.Null || value.ValueKind == JsonValueKind.Undefined)
            {
                return false;
            }
            if (type == typeof(string))
            {
                result = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                return true;
            }
            if (type == typeof(bool))
            {
                if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False)
                {
                    result = value.GetBoolean();
                    return true;
                }
                if (value.ValueKind == JsonValueKind.Number)
                {
                    result = value.GetDouble() != 0d;
                    return true;
                }
                return false;
            }
            if (type.IsEnum)
            {
                object number;
                if (TryNumber(value, Enum.GetUnderlyingType(type), out number))
                {
                    result = Enum.ToObject(type, number);
                    return true;
                }
                return false;
            }
            if (type.IsPrimitive)
            {
                return TryNumber(value, type, out result);
            }
            if (type.IsArray)
            {
                IList items;
                if (!TryItems(value, type.GetElementType(), out items))
                {
                    return false;
                }
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                items.CopyTo(array, 0);
                result = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList items;
                if (!TryItems(value, type.GetGenericArguments()[0], out items))
                {
                    return false;
                }
                result = items;
                return true;
            }
            if (value.ValueKind != JsonValueKind.Object)
            {
                return false;
            }
            result = Activator.CreateInstance(type, true);
            Fill(result, value);
            return true;
        }

        static bool TryItems(JsonElement value, Type elementType, out IList items)
        {
            items = null;
            if (value.ValueKind != JsonValueKind.Array)
            {
                return false;
            }
            items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            foreach (JsonElement item in value.EnumerateArray())
            {
                object converted;
                if (!TryConvert(item, elementType, out converted))
                {
                    converted = elementType.IsValueType ? Activator.CreateInstance(elementType)
                        : elementType == typeof(string) || elementType.IsArray || elementType.IsGenericType && elementType.GetGenericTypeDefinition() == typeof(List<>) ? null
                        : Activator.CreateInstance(elementType, true);
                }
                items.Add(converted);
            }
            return true;
        }

        static bool TryNumber(JsonElement value, Type type, out object result)
        {
            result = null;
            try
            {
                if (value.ValueKind == JsonValueKind.Number)
                {
                    long whole;
                    if (value.TryGetInt64(out whole))
                    {
                        result = Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
                    }
                    else if (type == typeof(ulong) && value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E', '-' }) < 0)
                    {
                        result = value.GetUInt64();
                    }
                    else
                    {
                        double real = value.GetDouble();
                        result = type == typeof(float) || type == typeof(double) ? Convert.ChangeType(real, type, CultureInfo.InvariantCulture)
                            : Convert.ChangeType(Math.Truncate(real), type, CultureInfo.InvariantCulture);
                    }
                    return true;
                }
                if (value.ValueKind == JsonValueKind.String)
                {
                    result = Convert.ChangeType(value.GetString(), type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (InvalidCastException)
            {
            }
            return false;
        }
    }
}
