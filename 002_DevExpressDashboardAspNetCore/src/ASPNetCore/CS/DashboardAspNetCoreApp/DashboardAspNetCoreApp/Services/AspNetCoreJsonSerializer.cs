/*
 * Implements the dashboard JSON serializer by delegating both directions to HtmlConvertor.
 * JsonToHashtable casts the parsed result and throws InvalidCastException if that result is not a
 * Hashtable.
 */
using System.Collections;
using System.Collections.Concurrent;
using DevExpress.DashboardWeb.Native;
using DevExpress.Web.Internal;

namespace DevExpress.DashboardAspNetCore.Native {
    public class AspNetCoreJsonSerializer : IJsonSerializer {

        public Hashtable JsonToHashtable(string json) {
            return (Hashtable)HtmlConvertor.FromJSON(json);
        }
        public object JsonToObject(string json) {
            return HtmlConvertor.FromJSON(json);
        }
        public string ObjectToJson(object value) {
            // The options are built on each call, so every serialization gets its own
            // SerializingStack dictionary. It emits double quotes and ISO dates, writes bytes as
            // Base64, and adds no round brackets.
            var jsonOptions = new JSONOptions(true, false, false) { 
                UseDoubleQuotesMark = true,
                ProcessStructs = true,
                DateFormat = JSONDateFormat.ISO,
                AddRoundBrackets = false,
                ConvertBytesToBase64 = true,
                EnableTruncatedUnicodeNumbers = false,
                SerializingStack = new ConcurrentDictionary<object, bool>(),
            };
            return HtmlConvertor.ToJSON(value, jsonOptions);
        }
    }
}
