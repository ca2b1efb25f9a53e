// Stand-in for the printing host's glyph types, the ones a caller of PangoCrossPlatformEngine.GetGlyphRunPlacement supplies:
// written from the shapes that the engine's DXGlyphHelper builds by reflection.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraPrinting.Glyphs {
    public class GlyphRunInfo {
        public string Text { get; set; }
        public IList<IList<DXCluster>> Clusters { get; set; }
        public PointF Location { get; set; }
        public string FamilyName { get; set; }
        public float FontSize { get; set; }
        public FontStyle FontStyle { get; set; }
    }

    public class DXCluster {
        public IList<DXGlyph> Glyphs { get; }
        public StringView Text { get; }
        public byte BidiLevel { get; }

        public DXCluster(IList<DXGlyph> glyphs, StringView text, DXLineBreakpoint breakpoint, byte bidiLevel, bool flag) {
            Glyphs = glyphs;
            Text = text;
            BidiLevel = bidiLevel;
        }
    }

    public struct DXGlyph {
        public ushort Index { get; }
        public float Advance { get; }

        /// <summary>
        /// The offset argument is dropped, so glyphs built here keep only index and advance, unlike
        /// the library's glyph, which also keeps its offset.
        /// </summary>
        public DXGlyph(ushort index, float advance, DXGlyphOffset offset) {
            Index = index;
            Advance = advance;
        }
    }

    public struct DXGlyphOffset {
        public DXGlyphOffset(float x, float y) {
        }
    }

    public struct StringView {
        readonly string text;
        readonly int offset;
        readonly int length;

        public StringView(string text, int offset, int length) {
            this.text = text;
            this.offset = offset;
            this.length = length;
        }

        public override string ToString() {
            return text.Substring(offset, length);
        }
    }

    public struct DXLineBreakpoint {
        public DXLineBreakpoint(DXBreakCondition condition, char character) {
        }
    }

    public enum DXBreakCondition {
        Neutral
    }
}
