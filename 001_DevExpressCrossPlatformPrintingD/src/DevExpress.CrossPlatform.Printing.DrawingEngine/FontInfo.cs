/*
 * Holds a font's name, size and style flags, taken from a name/size/style tuple or from a
 * System.Drawing.Font, and exposes each style flag as a boolean.
 */
using System;
using System.Drawing;

namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    class FontInfo {
        public string Name { get; }
        public float Size { get; }
        public FontStyle Style { get; }

        public bool Italic => (Style & FontStyle.Italic) != 0;
        public bool Bold => (Style & FontStyle.Bold) != 0;
        public bool Strikeout => (Style & FontStyle.Strikeout) != 0;
        public bool Underline => (Style & FontStyle.Underline) != 0;

        public FontInfo(Tuple<string, float, FontStyle> fontInfo) {
            Name = fontInfo.Item1;
            Size = fontInfo.Item2;
            Style = fontInfo.Item3;
        }
        public FontInfo(Font font) { 
            Name = font.Name;
            // SizeInPoints gives a point size whatever unit the Font was made in; the tuple
            // constructor stores its size as given.
            Size = font.SizeInPoints;
            Style = font.Style;
        }
    }
}
