// Stand-in for LitJson (JSON for .NET): JsonMapper, which reads JSON text into JsonData or onto the public
// fields and properties of a class, array or List<T>, and writes objects as JSON; and JsonWriter, which
// writes compact JSON text a value at a time as LitJson's does (non-ASCII as \uXXXX, doubles with ".0").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace LitJson
{
    public class JsonMapper
    {
        public static string ToJson(object obj)
        {
            JsonWriter writer = new JsonWriter();
            WriteValue(writer, obj);
            return writer.ToString();
        }

        public static JsonData ToObject(string json)
        {
            return JsonData.Parse(json);
        }

        public static T ToObject<T>(string json)
        {
            return (T)ReadValue(JsonData.Parse(json), typeof(T));
        }

        private static object ReadValue(JsonData data, Type type)
        {
            Type valueType = Nullable.GetUnderlyingType(type) ?? type;
            object inner = data == null ? null : data.Inner;
            if (inner == null)
            {
                if (type.IsValueType && valueType == type)
                {
                    // LitJson throws JsonException here and where a value can't be assigned below,
                    // so code that catches JsonException will not catch this stub's
                    // InvalidCastException.
                    throw new InvalidCastException("Can't assign null to an instance of type " + type);
                }
                return null;
            }
            if (inner is List<JsonData>)
            {
                List<JsonData> items = (List<JsonData>)inner;
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(ReadValue(items[i], type.GetElementType()), i);
                    }
                    return array;
                }
                if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
                {
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (JsonData item in items)
                    {
                        list.Add(ReadValue(item, type.GetGenericArguments()[0]));
                    }
                    return list;
                }
            }
            else if (inner is OrderedDictionary<string, JsonData>)
            {
                if (!valueType.IsPrimitive && valueType != typeof(string) && !type.IsArray)
                {
                    // A Dictionary target comes back empty here, since keys are matched only to
                    // public fields and properties, unlike LitJson, which adds each member to a
                    // target that implements IDictionary.
                    object instance = Activator.CreateInstance(valueType);
                    foreach (KeyValuePair<string, JsonData> member in (OrderedDictionary<string, JsonData>)inner)
                    {
                        FieldInfo field = valueType.GetField(member.Key, BindingFlags.Public | BindingFlags.Instance);
                        PropertyInfo property = valueType.GetProperty(member.Key, BindingFlags.Public | BindingFlags.Instance);
                        if (field != null)
                        {
                            field.SetValue(instance, ReadValue(member.Value, field.FieldType));
                        }
                        else if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                        {
                            property.SetValue(instance, ReadValue(member.Value, property.PropertyType));
                        }
                    }
                    return instance;
                }
            }
            else if (valueType.IsInstanceOfType(inner))
            {
                return inner;
            }
            else if (valueType.IsEnum && !(inner is string) && !(inner is bool) && !(inner is double))
            {
                return Enum.ToObject(valueType, inner);
            }
            else if (IsNumber(valueType) && !(inner is string) && !(inner is bool) &&
                     (!(inner is double) || valueType == typeof(float) || valueType == typeof(decimal)))
            {
                return Convert.ChangeType(inner, valueType, CultureInfo.InvariantCulture);
            }
            throw new InvalidCastException("Can't assign value '" + data + "' to type " + type);
        }

        private static bool IsNumber(Type type)
        {
            return type.IsPrimitive && type != typeof(bool) && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr)
                || type == typeof(decimal);
        }

        /// <summary>
        /// Recursion has no depth limit in this stub, so an object graph with a cycle overflows the
        /// stack, where LitJson throws JsonException once nesting passes its maximum depth.
        /// </summary>
        private static void WriteValue(JsonWriter writer, object obj)
        {
            if (obj == null)
            {
                writer.Write((string)null);
            }
            else if (obj is JsonData)
            {
                ((JsonData)obj).Write(writer);
            }
            else if (obj is string)
            {
                writer.Write((string)obj);
            }
            else if (obj is bool)
            {
                writer.Write((bool)obj);
            }
            else if (obj is double || obj is float)
            {
                writer.Write(Convert.ToDouble(obj));
            }
            else if (obj is decimal)
            {
                writer.Write((decimal)obj);
            }
            else if (obj is ulong)
            {
                writer.Write((ulong)obj);
            }
            else if (obj is Enum || obj is int || obj is long || obj is uint || obj is short || obj is ushort || obj is byte || obj is sbyte)
            {
                writer.Write(Convert.ToInt64(obj));
            }
            else if (obj is IDictionary)
            {
                writer.WriteObjectStart();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    writer.WritePropertyName(entry.Key.ToString());
                    WriteValue(writer, entry.Value);
                }
                writer.WriteObjectEnd();
            }
            else if (obj is IList)
            {
                writer.WriteArrayStart();
                foreach (object item in (IList)obj)
                {
                    WriteValue(writer, item);
                }
                writer.WriteArrayEnd();
            }
            else
            {
                // public readable properties, then public fields, as LitJson orders them
                writer.WriteObjectStart();
                foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        writer.WritePropertyName(property.Name);
                        WriteValue(writer, property.GetValue(obj));
                    }
                }
                foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    writer.WritePropertyName(field.Name);
                    WriteValue(writer, field.GetValue(obj));
                }
                writer.WriteObjectEnd();
            }
        }
    }

    public class JsonWriter
    {
        private readonly StringBuilder text = new StringBuilder();
        // per open array or object: whether it holds a value yet
        private readonly Stack<bool> filled = new Stack<bool>();
        private bool afterName;

        public JsonWriter()
        {
        }

        public void WriteArrayStart()
        {
            Put("[");
            filled.Push(false);
        }

        /// <summary>
        /// With nothing open, Pop throws InvalidOperationException, and closing the wrong kind of
        /// bracket goes unnoticed; LitJson's JsonWriter checks both and throws JsonException.
        /// </summary>
        public void WriteArrayEnd()
        {
            filled.Pop();
            text.Append(']');
        }

        public void Write(bool boolean)
        {
            Put(boolean ? "true" : "false");
        }

        public void Write(decimal number)
        {
            Put(number.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(double number)
        {
            string str = number.ToString("R", CultureInfo.InvariantCulture);
            if (str.IndexOf('.') == -1 && str.IndexOf('E') == -1)
            {
                str += ".0";
            }
            Put(str);
        }

        public void Write(int number)
        {
            Put(number.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(long number)
        {
            Put(number.ToString(CultureInfo.InvariantCulture));
        }

        public void Write(ulong number)
        {
            Put(number.ToString(CultureInfo.InvariantCulture));
        }

        // a null string is written as null
        public void Write(string str)
        {
            Put(str == null ? "null" : Quote(str));
        }

        public override string ToString()
        {
            return text.ToString();
        }

        /// <summary>
        /// These three are internal in this stub, but public on LitJson's JsonWriter.
        /// </summary>
        internal void WriteObjectStart()
        {
            Put("{");
            filled.Push(false);
        }

        internal void WriteObjectEnd()
        {
            filled.Pop();
            text.Append('}');
        }

        internal void WritePropertyName(string name)
        {
            Put(Quote(name));
            text.Append(':');
            afterName = true;
        }

        /// <summary>
        /// Nothing is checked here: a value inside an object with no property name, or a second
        /// top-level value, is written as it is, where LitJson's JsonWriter throws JsonException.
        /// </summary>
        private void Put(string str)
        {
            if (afterName)
            {
                afterName = false;
            }
            else if (filled.Count > 0)
            {
                if (filled.Pop())
                {
                    text.Append(',');
                }
                filled.Push(true);
            }
            text.Append(str);
        }

        private static string Quote(string str)
        {
            StringBuilder quoted = new StringBuilder("\"");
            foreach (char c in str)
            {
                switch (c)
                {
                    case '\n': quoted.Append("\\n"); break;
                    case '\r': quoted.Append("\\r"); break;
                    case '\t': quoted.Append("\\t"); break;
                    case '\f': quoted.Append("\\f"); break;
                    case '\b': quoted.Append("\\b"); break;
                    case '"': quoted.Append("\\\""); break;
                    case '\\': quoted.Append("\\\\"); break;
                    default:
                        if (c >= ' ' && c <= '~')
                        {
                            quoted.Append(c);
                        }
                        else
                        {
                            quoted.Append("\\u").Append(((int)c).ToString("X4"));
                        }
                        break;
                }
            }
            return quoted.Append('"').ToString();
        }
    }
}
