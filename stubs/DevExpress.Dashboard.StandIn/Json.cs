// Stand-in for the DevExpress engine's JSON helpers (DevExpress.Web.Internal: HtmlConvertor, JSONOptions and the
// JSON object contracts). Not the maker's code: written from 002's calls; parsing is handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace DevExpress.Web.Internal {
    public enum JSONDateFormat {
        JavaScriptDate,
        ISO
    }

    public class JSONOptions {
        public JSONOptions() : this(true, false, false) { }
        public JSONOptions(bool useDoubleQuotesMark, bool addRoundBrackets, bool processStructs) {
            UseDoubleQuotesMark = useDoubleQuotesMark;
            AddRoundBrackets = addRoundBrackets;
            ProcessStructs = processStructs;
        }
        public bool UseDoubleQuotesMark { get; set; }
        public bool AddRoundBrackets { get; set; }
        public bool ProcessStructs { get; set; }
        public JSONDateFormat DateFormat { get; set; }
        public bool ConvertBytesToBase64 { get; set; }
        public bool EnableTruncatedUnicodeNumbers { get; set; }
        public ConcurrentDictionary<object, bool> SerializingStack { get; set; }
    }

    public interface IJSONCustomObject {
        int PropertiesCount { get; }
        string GetPropertyName(int index);
        object GetPropertyValue(int index);
    }

    public class JSONPropertyInfo {
        public JSONPropertyInfo(string name, Func<object> getter) {
            Name = name;
            Getter = getter;
        }
        public string Name { get; }
        public Func<object> Getter { get; }
    }

    public class JSONScriptValue {
        public JSONScriptValue(string script) {
            Script = script;
        }
        public string Script { get; }
    }

    public static class HtmlConvertor {
        public static object FromJSON(string json) {
            using(JsonDocument document = JsonDocument.Parse(json))
                return FromElement(document.RootElement);
        }
        static object FromElement(JsonElement element) {
            switch(element.ValueKind) {
                case JsonValueKind.Object:
                    var table = new Hashtable();
                    foreach(JsonProperty property in element.EnumerateObject())
                        table[property.Name] = FromElement(property.Value);
                    return table;
                case JsonValueKind.Array:
                    return new ArrayList(element.EnumerateArray().Select(FromElement).ToList());
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    if(element.TryGetInt32(out int intValue))
                        return intValue;
                    if(element.TryGetInt64(out long longValue))
                        return longValue;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
        public static string ToJSON(object value) {
            return ToJSON(value, new JSONOptions());
        }
        public static string ToJSON(object value, JSONOptions options) {
            var builder = new StringBuilder();
            var stack = options.SerializingStack ?? new ConcurrentDictionary<object, bool>(ReferenceEqualityComparer.Instance);
            Write(builder, value, options, stack);
            return options.AddRoundBrackets ? "(" + builder + ")" : builder.ToString();
        }
        static void Write(StringBuilder builder, object value, JSONOptions options, ConcurrentDictionary<object, bool> stack) {
            switch(value) {
                case null:
                    builder.Append("null");
                    return;
                case JSONScriptValue script:
                    builder.Append(script.Script);
                    return;
                case string text:
                    WriteString(builder, text, options);
                    return;
                case char character:
                    WriteString(builder, character.ToString(), options);
                    return;
                case bool flag:
                    builder.Append(flag ? "true" : "false");
                    return;
                case Enum enumValue:
                    WriteString(builder, enumValue.ToString(), options);
                    return;
                case DateTime date:
                    if(options.DateFormat == JSONDateFormat.ISO)
                        WriteString(builder, date.ToString("o", CultureInfo.InvariantCulture), options);
                    else
                        builder.Append("new Date(" + new DateTimeOffset(date.ToUniversalTime()).ToUnixTimeMilliseconds() + ")");
                    return;
                case byte[] bytes when options.ConvertBytesToBase64:
                    WriteString(builder, Convert.ToBase64String(bytes), options);
                    return;
                case IFormattable number when value.GetType().IsPrimitive || value is decimal:
                    builder.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    return;
            }
            if(value.GetType().IsValueType && !options.ProcessStructs) {
                WriteString(builder, value.ToString(), options);
                return;
            }
            // The set compares by reference and each entry is removed once its object is written,
            // so an object shared by two siblings is written twice rather than becoming null.
            if(!stack.TryAdd(value, true)) {
                builder.Append("null");
                return;
            }
            switch(value) {
                case IJSONCustomObject custom:
                    WriteObject(builder, Enumerable.Range(0, custom.PropertiesCount).Select(i => new KeyValuePair<string, object>(custom.GetPropertyName(i), custom.GetPropertyValue(i))), options, stack);
                    break;
                case IDictionary dictionary:
                    WriteObject(builder, GetEntries(dictionary), options, stack);
                    break;
                case IEnumerable items:
                    builder.Append('[');
                    bool first = true;
                    foreach(object item in items) {
                        if(!first)
                            builder.Append(',');
                        first = false;
                        Write(builder, item, options, stack);
                    }
                    builder.Append(']');
                    break;
                default:
                    var properties = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);
                    WriteObject(builder, properties.Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(value))), options, stack);
                    break;
            }
            stack.TryRemove(value, out _);
        }
        static IEnumerable<KeyValuePair<string, object>> GetEntries(IDictionary dictionary) {
            foreach(DictionaryEntry entry in dictionary)
                yield return new KeyValuePair<string, object>(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value);
        }
        static void WriteObject(StringBuilder builder, IEnumerable<KeyValuePair<string, object>> properties, JSONOptions options, ConcurrentDictionary<object, bool> stack) {
            builder.Append('{');
            bool first = true;
            foreach(var property in properties) {
                if(!first)
                    builder.Append(',');
                first = false;
                WriteString(builder, property.Key, options);
                builder.Append(':');
                Write(builder, property.Value, options, stack);
            }
            builder.Append('}');
        }
        static void WriteString(StringBuilder builder, string text, JSONOptions options) {
            char quote = options.UseDoubleQuotesMark ? '"' : '\'';
            builder.Append(quote);
            foreach(char c in text) {
                if(c == quote || c == '\\')
                    builder.Append('\\').Append(c);
                else if(c < ' ' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                    builder.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    builder.Append(c);
            }
            builder.Append(quote);
        }
    }
}
