// Stand-in for the DevExpress engine's DevExpress.Compatibility.System.Web types (Page, Unit, HtmlTextWriter).
// Not the maker's code: written from 002's calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace DevExpress.Compatibility.System.Web {
    public class Page {
    }

    public enum HtmlTextWriterTag {
        Div
    }

    public struct Unit {
        /// <summary>
        /// Any run of letters is taken as the unit type here, so "10foo" parses; System.Web's
        /// Unit.Parse accepts only its known unit types and throws on others.
        /// </summary>
        static readonly Regex unitRegex = new Regex(@"^\s*(\d+(?:\.\d+)?)\s*(%|[a-zA-Z]*)\s*$");
        readonly double value;
        readonly string type;

        Unit(double value, string type) {
            this.value = value;
            this.type = type;
        }
        public bool IsEmpty { get { return type == null; } }

        public static Unit Percentage(double value) {
            return new Unit(value, "%");
        }
        public static Unit Pixel(int value) {
            return new Unit(value, "px");
        }
        public static Unit Parse(string text) {
            if(string.IsNullOrWhiteSpace(text))
                return new Unit();
            Match match = unitRegex.Match(text);
            if(!match.Success)
                throw new FormatException($"'{text}' is not a valid size.");
            string type = match.Groups[2].Value.ToLowerInvariant();
            return new Unit(double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), type.Length == 0 ? "px" : type);
        }
        public static implicit operator Unit(int value) {
            return Pixel(value);
        }
        public override string ToString() {
            return IsEmpty ? string.Empty : value.ToString(CultureInfo.InvariantCulture) + type;
        }
    }

    public class HtmlTextWriter : IDisposable {
        readonly TextWriter writer;
        readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
        readonly List<string> styles = new List<string>();
        readonly Stack<string> openTags = new Stack<string>();

        public HtmlTextWriter(TextWriter writer) {
            this.writer = writer;
        }
        public void AddAttribute(string name, string value) {
            attributes.Add(new KeyValuePair<string, string>(name, value));
        }
        public void AddStyleAttribute(string name, string value) {
            styles.Add(name + ":" + value);
        }
        public void RenderBeginTag(HtmlTextWriterTag tag) {
            RenderBeginTag(tag.ToString().ToLowerInvariant());
        }
        public void RenderBeginTag(string tagName) {
            writer.Write("<" + tagName);
            foreach(var attribute in attributes)
                writer.Write($" {attribute.Key}=\"{WebUtility.HtmlEncode(attribute.Value)}\"");
            if(styles.Count > 0)
                writer.Write($" style=\"{WebUtility.HtmlEncode(string.Join(";", styles))}\"");
            writer.Write(">");
            attributes.Clear();
            styles.Clear();
            openTags.Push(tagName);
        }
        public void RenderEndTag() {
            writer.Write("</" + openTags.Pop() + ">");
        }
        public void WriteLine(string text) {
            writer.WriteLine(text);
        }
        /// <summary>
        /// On dispose this stub writes an end tag for each tag still open, innermost first;
        /// System.Web's HtmlTextWriter leaves open tags unclosed.
        /// </summary>
        public void Dispose() {
            while(openTags.Count > 0)
                RenderEndTag();
        }
    }
}
