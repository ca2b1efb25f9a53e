/*
 * Copies a StringFormat's alignment, line alignment, flags, trimming and tab stops, from a
 * five-item tuple or from a System.Drawing.StringFormat. Both constructors are private, so the
 * static Create methods are the only way in, and they return null for null input. TabStops is
 * never null: missing stops become an empty array.
 */
using System;
using System.Drawing;

namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    class StringFormatInfo {
        public StringAlignment Alignment { get; }
        public StringAlignment LineAlignment { get; }
        public StringFormatFlags FormatFlags { get; }
        public StringTrimming Trimming { get; }
        public float[] TabStops { get; }

        StringFormatInfo(Tuple<StringAlignment, StringAlignment, StringFormatFlags, StringTrimming, float[]> stringFormatInfo) {
            Alignment = stringFormatInfo.Item1;
            LineAlignment = stringFormatInfo.Item2;
            FormatFlags = stringFormatInfo.Item3;
            Trimming = stringFormatInfo.Item4;
            // The tuple's tab stops are kept as given; they get no offset adjustment.
            TabStops = stringFormatInfo.Item5 ?? Array.Empty<float>();
        }
        StringFormatInfo(StringFormat stringFormat) {
            Alignment = stringFormat.Alignment;
            LineAlignment = stringFormat.LineAlignment;
            FormatFlags = stringFormat.FormatFlags;
            Trimming = stringFormat.Trimming;
            TabStops = GetTabStops(stringFormat) ?? Array.Empty<float>();
        }
        /// <summary>
        /// Adds the first-tab offset to the first stop, so stops {40, 40} with offset 10 become
        /// {50, 40}.
        /// </summary>
        float[] GetTabStops(StringFormat format) {
            float[] tabStops = format.GetTabStops(out var tabOffset);
            // An empty array or a zero or negative offset leaves the stops unchanged.
            if(tabStops != null && tabStops.Length > 0 && tabOffset > 0f) {
                tabStops[0] += tabOffset;
            }
            return tabStops;
        }

        public static StringFormatInfo Create(Tuple<StringAlignment, StringAlignment, StringFormatFlags, StringTrimming, float[]> stringFormatInfo) {
            if(stringFormatInfo != null) {
                return new StringFormatInfo(stringFormatInfo);
            }
            return null;
        }
        public static StringFormatInfo Create(StringFormat stringFormat) {
            if(stringFormat != null) {
                return new StringFormatInfo(stringFormat);
            }
            return null;
        }
    }
}
