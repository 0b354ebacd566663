// Stand-in for LitJson (JSON for .NET): JsonData, a JSON value that is an object, array, string,
// int, long, double or bool, built by indexing and Add as LitJson does, read with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    public class JsonData : IDictionary
    {
        // null until typed; then a string, int, long, double, bool, List<JsonData> or OrderedDictionary<string, JsonData>
        private object inner;

        public JsonData()
        {
        }

        private JsonData(object inner)
        {
            this.inner = inner;
        }

        public static implicit operator JsonData(bool data)
        {
            return new JsonData(data);
        }

        public static implicit operator JsonData(double data)
        {
            return new JsonData(data);
        }

        public static implicit operator JsonData(int data)
        {
            return new JsonData(data);
        }

        public static implicit operator JsonData(long data)
        {
            return new JsonData(data);
        }

        public static implicit operator JsonData(string data)
        {
            return new JsonData(data);
        }

        public static explicit operator int(JsonData data)
        {
            if (data.inner is int)
            {
                return (int)data.inner;
            }
            if (data.inner is long)
            {
                return (int)(long)data.inner;
            }
            throw new InvalidCastException("Instance of JsonData doesn't hold an int");
        }

        public static explicit operator long(JsonData data)
        {
            if (data.inner is int)
            {
                return (int)data.inner;
            }
            if (data.inner is long)
            {
                return (long)data.inner;
            }
            throw new InvalidCastException("Instance of JsonData doesn't hold a long");
        }

        public static explicit operator string(JsonData data)
        {
            if (data.inner is string)
            {
                return (string)data.inner;
            }
            throw new InvalidCastException("Instance of JsonData doesn't hold a string");
        }

        public bool IsArray
        {
            get { return inner is List<JsonData>; }
        }

        public int Count
        {
            get
            {
                if (inner is List<JsonData>)
                {
                    return ((List<JsonData>)inner).Count;
                }
                if (inner is OrderedDictionary<string, JsonData>)
                {
                    return ((OrderedDictionary<string, JsonData>)inner).Count;
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        public ICollection<string> Keys
        {
            get { return EnsureObject().Keys; }
        }

        // on an object: the member (KeyNotFoundException when missing); an untyped JsonData becomes an object
        public JsonData this[string key]
        {
            get { return EnsureObject()[key]; }
            set { EnsureObject()[key] = value; }
        }

        // on an array: the item; on an object: the member at that place
        public JsonData this[int index]
        {
            get
            {
                if (inner is List<JsonData>)
                {
                    return ((List<JsonData>)inner)[index];
                }
                if (inner is OrderedDictionary<string, JsonData>)
                {
                    return ((OrderedDictionary<string, JsonData>)inner).GetAt(index).Value;
                }
                throw new InvalidOperationException("Instance of JsonData is not a collection");
            }
        }

        // appends to an array (an untyped JsonData becomes one); value is a JsonData, bool, double, int, long or string
        public int Add(object value)
        {
            List<JsonData> list = EnsureArray();
            list.Add(Wrap(value));
            return list.Count - 1;
        }

        public void Clear()
        {
            if (inner is List<JsonData>)
            {
                ((List<JsonData>)inner).Clear();
            }
            else if (inner is OrderedDictionary<string, JsonData>)
            {
                ((OrderedDictionary<string, JsonData>)inner).Clear();
            }
        }

        // compact JSON text
        public string ToJson()
        {
            JsonWriter writer = new JsonWriter();
            Write(writer);
            return writer.ToString();
        }

        // a string, number or bool gives its plain value, an object or array its JSON
        public override string ToString()
        {
            if (inner == null)
            {
                return "Uninitialized JsonData";
            }
            // An object or array gives its JSON text here, unlike LitJson, whose ToString gives
            // only "JsonData object" or "JsonData array".
            if (inner is List<JsonData> || inner is OrderedDictionary<string, JsonData>)
            {
                return ToJson();
            }
            return inner.ToString();
        }

        internal static JsonData Parse(string json)
        {
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.CommentHandling = JsonCommentHandling.Skip;
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                return FromElement(document.RootElement);
            }
        }

        // what is held (see inner), for JsonMapper
        internal object Inner
        {
            get { return inner; }
        }

        internal void Write(JsonWriter writer)
        {
            if (inner is OrderedDictionary<string, JsonData>)
            {
                writer.WriteObjectStart();
                foreach (KeyValuePair<string, JsonData> member in (OrderedDictionary<string, JsonData>)inner)
                {
                    writer.WritePropertyName(member.Key);
                    Write(writer, member.Value);
                }
                writer.WriteObjectEnd();
            }
            else if (inner is List<JsonData>)
            {
                writer.WriteArrayStart();
                foreach (JsonData item in (List<JsonData>)inner)
                {
                    Write(writer, item);
                }
                writer.WriteArrayEnd();
            }
            else if (inner is string)
            {
                writer.Write((string)inner);
            }
            else if (inner is int)
            {
                writer.Write((int)inner);
            }
            else if (inner is long)
            {
                writer.Write((long)inner);
            }
            else if (inner is double)
            {
                writer.Write((double)inner);
            }
            else if (inner is bool)
            {
                writer.Write((bool)inner);
            }
            else
            {
                writer.Write((string)null);
            }
        }

        private static void Write(JsonWriter writer, JsonData data)
        {
            if (data == null)
            {
                writer.Write((string)null);
            }
            else
            {
                data.Write(writer);
            }
        }

        private static JsonData FromElement(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    OrderedDictionary<string, JsonData> members = new OrderedDictionary<string, JsonData>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        members[property.Name] = FromElement(property.Value);
                    }
                    return new JsonData(members);
                case JsonValueKind.Array:
                    List<JsonData> items = new List<JsonData>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(FromElement(item));
                    }
                    return new JsonData(items);
                case JsonValueKind.String:
                    return new JsonData(element.GetString());
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (element.TryGetInt32(out i))
                    {
                        return new JsonData(i);
                    }
                    if (element.TryGetInt64(out l))
                    {
                        return new JsonData(l);
                    }
                    return new JsonData(element.GetDouble());
                case JsonValueKind.True:
                    return new JsonData(true);
                case JsonValueKind.False:
                    return new JsonData(false);
                default:
                    return null;
            }
        }

        private static JsonData Wrap(object value)
        {
            if (value == null || value is JsonData)
            {
                return (JsonData)value;
            }
            if (value is string || value is int || value is long || value is double || value is bool)
            {
                return new JsonData(value);
            }
            throw new ArgumentException("Unable to wrap the given object with JsonData");
        }

        private OrderedDictionary<string, JsonData> EnsureObject()
        {
            if (inner == null)
            {
                inner = new OrderedDictionary<string, JsonData>();
            }
            OrderedDictionary<string, JsonData> members = inner as OrderedDictionary<string, JsonData>;
            if (members == null)
            {
                throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            }
            return members;
        }

        private List<JsonData> EnsureArray()
        {
            if (inner == null)
            {
                inner = new List<JsonData>();
            }
            List<JsonData> items = inner as List<JsonData>;
            if (items == null)
            {
                throw new InvalidOperationException("Instance of JsonData is not a list");
            }
            return items;
        }

        // IDictionary, for ((IDictionary)data).Contains(key): the object's members
        private IDictionary Members
        {
            get { return EnsureObject(); }
        }

        object IDictionary.this[object key]
        {
            get { return Members[key]; }
            set { Members[key] = Wrap(value); }
        }

        ICollection IDictionary.Keys
        {
            get { return Members.Keys; }
        }

        ICollection IDictionary.Values
        {
            get { return Members.Values; }
        }

        bool IDictionary.IsFixedSize
        {
            get { return false; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        void IDictionary.Add(object key, object value)
        {
            Members.Add(key, Wrap(value));
        }

        bool IDictionary.Contains(object key)
        {
            return Members.Contains(key);
        }

        void IDictionary.Remove(object key)
        {
            Members.Remove(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return Members.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Members.GetEnumerator();
        }

        void ICollection.CopyTo(Array array, int index)
        {
            Members.CopyTo(array, index);
        }
    }
}
