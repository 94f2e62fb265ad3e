/*
 * Represents a JSON tree in which each node is either a value node (IsValueType set, the value in
 * SingleValue) or a container whose children sit in a string-keyed dictionary; arrays are
 * containers keyed "0", "1", "2" and so on, with IsArray set. ParseJson runs text through
 * Newtonsoft's JsonTextReader into the nested JsonDeserializer, which builds containers
 * recursively for objects and arrays and wraps every other token's reader value in a value node.
 * Values are read back through the string indexers, which yield null for missing keys, and the
 * implicit conversions, which use the Converters table. ToString writes the tree back out as
 * JSON-like text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Microsoft.Xbox.Samples.Video.Common.Serialization.Json
{
    public class JObject : IDictionary<string, JObject>
    {
        /// <summary>
        /// Maps each supported target type to its conversion. Non-nullable numeric entries throw on
        /// null, nullable ones turn null into null, and the string entry has no null check. Any
        /// type not listed here, bool for example, makes ConvertTo throw.
        /// </summary>
        private static readonly Dictionary<Type, Func<object, object>> Converters =
            new Dictionary<Type, Func<object, object>>
                {
                    { typeof(double), value => {
                        if (value == null ) throw new Exception("Cannot convert null value to a double");
                        return Convert.ToDouble(value);
                    }},
                    { typeof(int), value => {
                        if (value == null ) throw new Exception("Cannot convert null value to a int");
                        return Convert.ToInt32(value);
                    }},
                    { typeof(decimal), value => {
                        if (value == null ) throw new Exception("Cannot convert null value to a decimal");
                        return Convert.ToDecimal(value);
                    }},
                    { typeof(long), value => {
                        if (value == null ) throw new Exception("Cannot convert null value to a long");
                        return Convert.ToInt64(value);
                    }},

                    { typeof(double?), value => (value == null) ? null : (object)Convert.ToDouble(value) },
                    { typeof(int?), value => (value == null) ? null : (object)Convert.ToInt32(value) },
                    { typeof(decimal?), value => (value == null) ? null : (object)Convert.ToDecimal(value) },
                    { typeof(long?), value => (value == null) ? null : (object)Convert.ToInt64(value) },

                    { typeof(string), value => Convert.ToString(value) }
                };

        /// <summary>
        /// Children of a container node; a value node leaves it empty.
        /// </summary>
        private readonly Dictionary<string, JObject> hash = new Dictionary<string, JObject>();

        public bool IsValueType
        {
            get;
            private set;
        }

        public object SingleValue
        {
            get;
            private set;
        }

        public JObject()
            : this(false, null)
        {
        }

        /// <summary>
        /// Each pair goes through Dictionary.Add, so a repeated key throws ArgumentException, and a
        /// null value is stored as null rather than wrapped.
        /// </summary>
        public JObject(IEnumerable<KeyValuePair<string, JObject>> properties)
            : this(false, null)
        {
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    Add(property);
                }
            }
        }

        /// <summary>
        /// Containers pass false and null; value nodes pass true with the wrapped value, which may
        /// itself be null.
        /// </summary>
        public JObject(bool isValueType, object value)
        {
            IsValueType = isValueType;
            SingleValue = value;
        }

        #region IDictionary<string,JObject> Members


        public IEnumerator<KeyValuePair<string, JObject>> GetEnumerator()
        {
            return hash.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(KeyValuePair<string, JObject> item)
        {
            Add(item.Key, item.Value);
        }

        public void Clear()
        {
            hash.Clear();
        }

        public bool Contains(KeyValuePair<string, JObject> item)
        {
            return ((ICollection<KeyValuePair<string, JObject>>)hash).Contains(item);
        }

        public void CopyTo(KeyValuePair<string, JObject>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, JObject>>)hash).CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<string, JObject> item)
        {
            return ((ICollection<KeyValuePair<string, JObject>>)hash).Remove(item);
        }

        public int Count
        {
            get { return this.hash.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<string, JObject>>)hash).IsReadOnly; }
        }

        public bool ContainsKey(string key)
        {
            return hash.ContainsKey(key);
        }

        /// <summary>
        /// A value that is already a JObject is stored as is; anything else, null included, is
        /// wrapped in a new value node. A key that already exists throws.
        /// </summary>
        public void Add(string key, object value)
        {
            hash.Add(key, value as JObject ?? new JObject(true, value));
        }

        public void Add(string key, JObject value)
        {
            hash.Add(key, value);
        }

        public bool Remove(string key)
        {
            return hash.Remove(key);
        }

        public bool TryGetValue(string key, out JObject value)
        {
            return hash.TryGetValue(key, out value);
        }

        /// <summary>
        /// Reading never throws for a missing key: it returns null. A value node holding null also
        /// comes back as null, so the implicit conversions treat JSON null and a missing key the
        /// same way. Writing adds the key or replaces its node.
        /// </summary>
        public JObject this[string key]
        {
            get
            {
                JObject value = null;

                if (hash.ContainsKey(key))
                {
                    value = hash[key];
                }

                if (value != null)
                {
                    if (value.IsValueType && value.SingleValue == null)
                    {
                        return null;
                    }
                }

                return value;
            }
            set
            {
                if (hash.ContainsKey(key))
                {
                    hash[key] = value;
                }
                else
                {
                    hash.Add(key, value);
                }
            }
        }

        public ICollection<string> Keys
        {
            get { return hash.Keys; }
        }

        public ICollection<JObject> Values
        {
            get { return hash.Values; }
        }

        #endregion

        /// <summary>
        /// Turns the index into an invariant-culture string, so this[3] reads key "3", the same key
        /// ParseArray gives the fourth element.
        /// </summary>
        public JObject this[int key]
        {
            get { return this[key.ToString(CultureInfo.InvariantCulture)]; }
            set { this[key.ToString(CultureInfo.InvariantCulture)] = value; }
        }

        /// <summary>
        /// Hands over the raw SingleValue, bypassing the Converters table; on a container this is
        /// null.
        /// </summary>
        public T ParseAs<T>(Func<object, T> action)
        {
            return action(SingleValue);
        }

        /// <summary>
        /// A null node is converted as a null value. For example, a node holding the integer 42 is
        /// read as int through Convert.ToInt32 and gives 42, while a node holding "abc" read as
        /// double throws inside Convert. That exception is wrapped with a message that prints the
        /// node, or a "&lt;NULL&gt;" string node when the node itself is null.
        /// </summary>
        private static T ConvertTo<T>(JObject item)
        {
            Func<object, object> method;

            if (Converters.TryGetValue(typeof(T), out method))
            {
                try
                {
                    if (item == null)
                    {
                        return (T)method(null);
                    }
                    return (T)method(item.SingleValue);
                }
                catch (Exception e)
                {
                    throw new Exception(
                        string.Format(
                            "Could not parse [{0}] to a [{1}]",
                            (item != null ? item : (JObject)"<NULL>"), typeof(T).FullName), e);
                }
            }

            // Reached only when T has no entry in Converters.
            throw new Exception(
                string.Format("Cannot convert due to unknown type [{0}]", typeof(T).FullName));
        }

        /// <summary>
        /// All of these conversions route through ConvertTo. Reading a missing key into a
        /// non-nullable type therefore throws, while a nullable type gives null.
        /// </summary>
        public static implicit operator string(JObject value)
        {
            return ConvertTo<string>(value);
        }

        public static implicit operator double(JObject value)
        {
            return ConvertTo<double>(value);
        }

        public static implicit operator long(JObject value)
        {
            return ConvertTo<long>(value);
        }

        public static implicit operator decimal(JObject value)
        {
            return ConvertTo<decimal>(value);
        }

        public static implicit operator int(JObject value)
        {
            return ConvertTo<int>(value);
        }

        public static implicit operator double?(JObject value)
        {
            return ConvertTo<double?>(value);
        }

        public static implicit operator long?(JObject value)
        {
            return ConvertTo<long?>(value);
        }

        public static implicit operator decimal?(JObject value)
        {
            return ConvertTo<decimal?>(value);
        }

        public static implicit operator int?(JObject value)
        {
            return ConvertTo<int?>(value);
        }

        /// <summary>
        /// Wraps any string, null included, in a value node, so string literals can be assigned
        /// through the indexers.
        /// </summary>
        public static implicit operator JObject(string value)
        {
            return new JObject(true, value);
        }

        /// <summary>
        /// A value node writes null as the text null, a string inside double quotes exactly as
        /// stored, and any other value through its own ToString.
        /// </summary>
        public override string ToString()
        {
            if (IsValueType)
            {
                if (SingleValue == null)
                {
                    return "null";
                }
                if (SingleValue is string)
                {
                    return "\"" + SingleValue + "\"";
                }
                return SingleValue.ToString();
            }
            var sb = new StringBuilder();

            // Array elements are written in the order the dictionary enumerates them; their keys
            // are left out.
            if (IsArray)
            {
                sb.Append("[");
                var index = 0;
                foreach (var item in this)
                {
                    sb.Append(item.Value.ToString());
                    index++;
                    // The comma goes only between items: with Count 3, commas follow the first and
                    // second items and none follows the third.
                    if (index < Count)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("]");
            }
            else
            {
                // Object keys are wrapped in double quotes exactly as stored, and each child is
                // written through this same method, which recurses through nested nodes.
                sb.Append("{");
                var index = 0;
                foreach (var item in this)
                {
                    sb.Append("\"");
                    sb.Append(item.Key);
                    sb.Append("\":");
                    sb.Append(item.Value.ToString());
                    sb.Append("");
                    index++;
                    if (index < Count)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("}");
            }
            return sb.ToString();
        }

        /// <summary>
        /// A top-level scalar such as 5 comes back as a value node rather than a container.
        /// </summary>
        public static JObject ParseJson(string json)
        {
            return JsonDeserializer.Deserialize(json);
        }

        /// <summary>
        /// Only ParseArray sets this here; it changes nothing but how ToString writes the node.
        /// </summary>
        protected bool IsArray
        {
            get;
            set;
        }

        /// <summary>
        /// Private Implementation. Do Not Copy UNLESS there is a VERY good reason.
        /// JSON deserialization is sketchy and should be used carefully.
        /// You have been warned.
        /// </summary>
        private static class JsonDeserializer
        {
            /// <summary>
            /// Returns false once the input is used up, which ends the object and array loops even
            /// without a closing token.
            /// </summary>
            private static bool ReadAndDump(JsonReader reader)
            {
                return reader.Read();
            }

            /// <summary>
            /// The first Read positions the reader on the first token, and GetValue needs that
            /// token as its starting point. When the top level is not an object or an array, the
            /// raw value is wrapped so callers always receive a JObject.
            /// </summary>
            internal static JObject Deserialize(string json)
            {
                var stream = new MemoryStream(Encoding.UTF8.GetBytes(json));
                TextReader textReader = new StreamReader(stream);
                var reader = new JsonTextReader(textReader);
                ReadAndDump(reader);
                var value = GetValue(reader);
                return value as JObject ?? new JObject(true, value);
            }

            /// <summary>
            /// Requires the reader to sit on StartObject. Each pass reads onto a property name,
            /// reads again onto its value, and lets GetValue consume that value. Nested containers
            /// leave the reader on their own end token, so the next Read moves on to the next
            /// property.
            /// </summary>
            private static JObject ParseObject(JsonReader reader)
            {
                if (reader.TokenType != JsonToken.StartObject)
                {
                    throw new Exception("expected StartObject but was " + reader.TokenType);
                }
                var ret = new JObject();
                while (ReadAndDump(reader) && reader.TokenType != JsonToken.EndObject)
                {
                    // The reader's value is the property name here, because the loop condition has
                    // just read onto the name token.
                    var propertyName = (string)reader.Value;
                    ReadAndDump(reader); //advance reader so we can get the value
                    ret.Add(propertyName, GetValue(reader));
                }
                return ret;
            }

            /// <summary>
            /// Only StartObject and StartArray recurse. Every other token, including Null and any
            /// end token, returns reader.Value unchanged, and a JSON null returns null, which Add
            /// then wraps as a value node holding null.
            /// </summary>
            private static object GetValue(JsonReader reader)
            {
                switch (reader.TokenType)
                {
                    case JsonToken.None:
                        break;
                    case JsonToken.StartObject:
                        return ParseObject(reader);
                    case JsonToken.StartArray:
                        return ParseArray(reader);
                    case JsonToken.StartConstructor:
                        break;
                    case JsonToken.PropertyName:
                        break;
                    case JsonToken.Comment:
                        break;
                    case JsonToken.Raw:
                        break;
                    case JsonToken.Integer:
                        break;
                    case JsonToken.Float:
                        break;
                    case JsonToken.String:
                        break;
                    case JsonToken.Boolean:
                        break;
                    case JsonToken.Null:
                        break;
                    case JsonToken.Undefined:
                        break;
                    case JsonToken.EndObject:
                        break;
                    case JsonToken.EndArray:
                        break;
                    case JsonToken.EndConstructor:
                        break;
                    case JsonToken.Date:
                        break;
                    case JsonToken.Bytes:
                        break;
                    default:
                        return reader.Value;
                }
                return reader.Value;
            }

            /// <summary>
            /// Requires the reader to sit on StartArray. Elements are stored under their zero-based
            /// position as invariant strings: for example, [10,"a"] becomes a container with "0"
            /// holding 10 and "1" holding "a", with IsArray set.
            /// </summary>
            private static JObject ParseArray(JsonReader reader)
            {
                if (reader.TokenType != JsonToken.StartArray)
                {
                    throw new Exception("expected array but was " + reader.TokenType);
                }
                var ret = new JObject { IsArray = true };

                var arrayIndex = 0;
                while (ReadAndDump(reader) && reader.TokenType != JsonToken.EndArray)
                {
                    ret.Add((arrayIndex).ToString(CultureInfo.InvariantCulture), GetValue(reader));
                    arrayIndex++;
                }
                return ret;
            }
        }
    }
}
