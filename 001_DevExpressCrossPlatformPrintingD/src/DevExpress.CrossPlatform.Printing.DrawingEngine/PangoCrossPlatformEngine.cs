/*
 * Measures, lays out and draws GDI+-style strings through Pango and Cairo, and draws pen shapes
 * whose width may be rescaled for the page unit. Measuring, glyph placement and drawing all shape
 * text at 3000 dpi, then convert the results back to page units, Document units or device pixels.
 * Public entry points wrap fonts and formats in FontInfo and StringFormatInfo and call
 * EnshureFontMap. They then build a short-lived Cairo surface, context and Pango layout, which
 * shared helpers configure for alignment, wrapping, tabs and attributes. Drawing goes into a
 * locked bitmap and edits native glyph widths in place before showing each line.
 */
using System.Diagnostics;

namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Runtime.InteropServices;
    using System.Text;
    using Cairo;
    using DevExpress.XtraPrinting.NativeWrappers;
    using Pango;
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    using Color = System.Drawing.Color;
    using Font = System.Drawing.Font;
    using Graphics = System.Drawing.Graphics;

    public class PangoCrossPlatformEngine {
        /// <summary>
        /// Resolution at which all shaping happens; results are scaled back down from it, so
        /// rounding to whole Pango pixels loses little precision. For example, a width of 600 in a
        /// 300-dpi unit is laid out as 6000 pixels.
        /// </summary>
        const float measuringDPI = 3000f;
        /// <summary>
        /// Point-based resolution that ConvertPangoTo72dpi uses for the glyph advances and offsets
        /// reported by GetGlyphRunPlacement.
        /// </summary>
        private float defaultDpi72f = 72f;
        /// <summary>
        /// Resolution that GetGlyphRunPlacement uses to enlarge the font size before shaping and to
        /// shrink the reported run font size afterwards.
        /// </summary>
        private float defaultDpi96f = 96f;
        /// <summary>
        /// Environment variable whose presence on Windows decides whether EnshureFontMap switches
        /// the default font map to FreeType.
        /// </summary>
        static string fontConfigEnvName = "FONTCONFIG_PATH";
        /// <summary>
        /// Native size of one GlyphInfo entry, used as the stride when glyph arrays are walked by
        /// pointer.
        /// </summary>
        static int glyphInfoStructSize = Marshal.SizeOf<GlyphInfo>();

        /// <summary>
        /// The attribute gives each thread its own copy, so the font map check runs once per
        /// thread; EnshureFontMap sets it after the check completes.
        /// </summary>
        [ThreadStatic]
        static bool fontmapIsReady;

        private Stopwatch PangoMeasureText_NewBitmap_Timer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureText_Bitmap_LockBits_Timer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureText_NewCairoImageSurface_Timer {
            get {
                return null;
            }
        }

        private Stopwatch PangoMeasureText_NewCairoContext_Timer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureText_PangoCreateLayout_Timer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureText_NewPangoFontDescription_Timer {
            get {
                return null;
            }
        }

        private Stopwatch PangoMeasureText_ConfigPangoLayout_Timer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureText_PangoLayoutSetText_Timer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureText_PangoLayoutGetPixelSize_Timer {
            get {
                return null;
            }
        }

        private Stopwatch BaseMeasureTextTimer {
            get {
                return null;
            }
        }
        private Stopwatch PangoMeasureTextTimer {
            get {
                return null;
            }
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method from builds compiled without
        /// DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        static void StartTimer(string name) {
        }

        [Conditional("DEBUG")]
        static void StopTimer(string name) {
        }

        /// <summary>
        /// When set, DrawStringCore renders straight into this bitmap instead of a temporary one;
        /// the whole bitmap is locked and wrapped as the Cairo surface, and nothing is copied back
        /// to the Graphics afterwards.
        /// </summary>
        private Bitmap underlyingBitmap;
        /// <summary>
        /// Set by UseNewLineSpacingAlgorithm; while true, every layout built here gets a line
        /// spacing factor of 1.0.
        /// </summary>
        private bool useNewLineSpacingAlgorithm;

        /// <summary>
        /// Takes the font and format as tuples instead of GDI+ objects; both are wrapped and then
        /// measured exactly like the object overloads.
        /// </summary>
        public SizeF MeasureString(string text, Tuple<string, float, FontStyle> fontInfo, SizeF size, Tuple<StringAlignment, StringAlignment, StringFormatFlags, StringTrimming, float[]> stringFormatInfo, GraphicsUnit pageUnit) {
            return MeasureStringCore(text,
                new FontInfo(fontInfo),
                size,
                StringFormatInfo.Create(stringFormatInfo),
                pageUnit);
        }

        /// <summary>
        /// Passes no size, so the text is measured without a width limit; the location argument is
        /// not used.
        /// </summary>
        public SizeF MeasureString(string text, Font font, PointF location, StringFormat stringFormat, GraphicsUnit pageUnit) {
            return MeasureStringCore(text,
                new FontInfo(font),
                null,
                StringFormatInfo.Create(stringFormat),
                pageUnit);
        }

        public SizeF MeasureString(string text, Font font, SizeF size, StringFormat stringFormat, GraphicsUnit pageUnit) {
            return MeasureStringCore(text,
                new FontInfo(font),
                size,
                StringFormatInfo.Create(stringFormat),
                pageUnit);
        }

        /// <summary>
        /// Builds a Pango layout on a 10x10 scratch surface, shapes the text at 3000 dpi with the
        /// given font, wrapping, alignment and tabs, and converts the layout's pixel size back to
        /// the page unit's dpi. CorrectingReturnValue adjusts the result before it is returned.
        /// </summary>
        SizeF MeasureStringCore(string text, FontInfo font, SizeF? size, StringFormatInfo stringFormat, GraphicsUnit pageUnit, bool justifyText = false) {
            EnshureFontMap();
            PangoMeasureTextTimer?.Start();
            var resultSize = new SizeF();
            var dpi = GraphicsDpi.UnitToDpiI(pageUnit);
            // Width and height start at -1, and only a positive width below 999999 replaces the
            // width. A null, zero, negative or very large size therefore leaves the width at -1.
            var boundsF = new SizeF(-1, -1);
            if (size != null)
                if (size.Value.Width < 999999)
                    if (size.Value.Width > 0)
                        boundsF.Width = GraphicsUnitConverter.Convert(size.Value.Width, dpi, measuringDPI);
            var bounds = new RectangleF(0, 0, boundsF.Width, boundsF.Height);
            PangoMeasureText_NewCairoImageSurface_Timer?.Start();
            // Tab stops are scaled by 3000/dpi*1024, so stops given in page units land in Pango
            // units at the measuring resolution. CreateTabArray returns null for a null format.
            using (TabArray tabs = CreateTabArray(stringFormat, (float)(measuringDPI / dpi * Pango.Scale.PangoScale)))
            using (Cairo.Surface surface = new Cairo.ImageSurface(Format.ARGB32, 10, 10)) {
                PangoMeasureText_NewCairoImageSurface_Timer?.Stop();
                PangoMeasureText_NewCairoContext_Timer?.Start();
                using (Cairo.Context cairo = new Cairo.Context(surface)) {
                    PangoMeasureText_NewCairoContext_Timer?.Stop();
                    PangoMeasureText_PangoCreateLayout_Timer?.Start();
                    using (Pango.Layout layout = PangoCairoSharpExtensions.CreateLayout(cairo)) {
                        PangoMeasureText_PangoCreateLayout_Timer?.Stop();
                        PangoMeasureText_NewPangoFontDescription_Timer?.Start();
                        using (FontDescription fontDescription = new FontDescription()) {
                            PangoMeasureText_NewPangoFontDescription_Timer?.Stop();
                            PangoMeasureText_ConfigPangoLayout_Timer?.Start();
                            using (Pango.Context context = layout.Context) {
                                // Sets the resolution to 3000 dpi, so the point size below is
                                // shaped at 3000 dpi rather than at the context's default.
                                context.SetResolution(measuringDPI);
                                layout.Width = Units.FromPixels((int)bounds.Width);
                                layout.Height = Units.FromPixels((int)bounds.Height);
                                layout.Justify = justifyText;
                                if (useNewLineSpacingAlgorithm)
                                    layout.SetLineSpacing(1.0f);
                                // A format supplies wrap mode, alignment and tabs; without one,
                                // text simply wraps at word boundaries.
                                if (stringFormat != null) {
                                    SetWrapModeMeasureString(layout, stringFormat);
                                    layout.Alignment = GetPangoAlignment(stringFormat);
                                    layout.Tabs = tabs;
                                }
                                else {
                                    layout.Wrap = Pango.WrapMode.Word;
                                }
                                // Each call adds an attribute to the layout's list; this layout is
                                // new, so it holds only one copy.
                                DisableHyphens(layout);
                                fontDescription.Family = font.Name;
                                // Size is in Pango units, so 10 pt becomes 10240. At 3000 dpi each
                                // point then covers 3000/72 pixels.
                                fontDescription.Size = (int)(font.Size * Scale.PangoScale);
                                fontDescription.Style = font.Italic ? Pango.Style.Italic : Pango.Style.Normal;
                                fontDescription.Weight = font.Bold ? Weight.Bold : Weight.Normal;
                                layout.FontDescription = fontDescription;
                                PangoMeasureText_ConfigPangoLayout_Timer?.Stop();
                                PangoMeasureText_PangoLayoutSetText_Timer?.Start();
                                layout.SetText(text);
                                PangoMeasureText_PangoLayoutSetText_Timer?.Stop();
                                PangoMeasureText_PangoLayoutGetPixelSize_Timer?.Start();
                                layout.GetPixelSize(out int width, out int height);
                                // The pixel size comes back at 3000 dpi and is scaled to the page
                                // unit's dpi. For example, 6000x500 pixels with a 300-dpi unit
                                // become 600x50.
                                resultSize = GraphicsUnitConverter.Convert(new SizeF(width, height), measuringDPI, dpi);
                                PangoMeasureText_PangoLayoutGetPixelSize_Timer?.Stop();
                            }
                        }
                    }
                }
            }
            PangoMeasureTextTimer?.Stop();
            return CorrectingReturnValue(size, resultSize, stringFormat);
        }

        /// <summary>
        /// When a positive, bounded width was given, a trimmed no-wrap string wider than that width
        /// is clamped to it exactly. Every other result gets 0.001 added to its width, so 120
        /// becomes 120.001.
        /// </summary>
        SizeF CorrectingReturnValue(SizeF? size, SizeF pangoSize, StringFormatInfo stringFormat) {
            if (size != null)
                if (size.Value.Width < 999999)
                    if (size.Value.Width > 0 && stringFormat != null) {
                        var width = size.Value.Width;
                        if (stringFormat.Trimming != StringTrimming.None &&
                            stringFormat.FormatFlags.HasFlag(StringFormatFlags.NoWrap) &&
                            pangoSize.Width > width)
                            return new SizeF(width, pangoSize.Height);
                    }
            return new SizeF(pangoSize.Width + 0.001f, pangoSize.Height);
        }

        public float[] GetFontMetrics(Tuple<string, float, FontStyle> fontInfo, GraphicsUnit pageUnit) {
            return GetFontMetrics(new FontInfo(fontInfo), pageUnit);
        }
        public float[] GetFontMetrics(Font font, GraphicsUnit pageUnit) {
            return GetFontMetrics(new FontInfo(font), pageUnit);
        }

        /// <summary>
        /// Loads the font at 3000 dpi and returns ascent, descent and full height in that order.
        /// Each value is divided by 1024 and converted to the page unit's dpi, so an ascent of
        /// 40960 Pango units becomes 40 pixels, then 4 at 300 dpi.
        /// </summary>
        float[] GetFontMetrics(FontInfo font, GraphicsUnit pageUnit) {
            var dpi = GraphicsDpi.UnitToDpiI(pageUnit);
            using (Cairo.Surface surface = new Cairo.ImageSurface(Format.ARGB32, 10, 10))
            using (Cairo.Context cairo = new Cairo.Context(surface)) {
                using (Pango.Context context = CarioContextHelper.CreateContext(cairo)) {
                    using (FontDescription fontDescription = new FontDescription()) {
                        context.SetResolution(measuringDPI);
                        fontDescription.Family = font.Name;
                        fontDescription.Size = (int)(font.Size * Pango.Scale.PangoScale);
                        fontDescription.Style = font.Italic ? Pango.Style.Italic : Pango.Style.Normal;
                        fontDescription.Weight = font.Bold ? Weight.Bold : Weight.Normal;
                        using (Pango.Font pangoFont = context.LoadFont(fontDescription))
                        using (FontMetrics metrics = pangoFont.GetMetrics(null)) {
                            return new float[] {
                                GraphicsUnitConverter.Convert((float)(metrics.Ascent / Scale.PangoScale), measuringDPI, dpi),
                                GraphicsUnitConverter.Convert((float)(metrics.Descent / Scale.PangoScale), measuringDPI, dpi),
                                GraphicsUnitConverter.Convert((float)(metrics.GetHeight() / Scale.PangoScale), measuringDPI, dpi)
                            };
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns raw metrics in Pango units. The font is loaded through the layout's own context,
        /// so its resolution and font map match what the layout shapes with.
        /// </summary>
        static FontMetricsInfo GetFontMetricsCore(Pango.Layout layout, FontDescription fontDesc) {
            using (Pango.Font pangoFont = layout.Context.LoadFont(fontDesc))
            using (FontMetrics fontMetrics = pangoFont.GetMetrics(null)) {
                return new FontMetricsInfo(fontMetrics.Ascent, fontMetrics.Descent, fontMetrics.GetHeight());
            }
        }

        /// <summary>
        /// Positions a measured size in rect by line alignment only: Far puts it against the
        /// bottom, Center splits the leftover height, and anything else keeps rect.Y. The x
        /// coordinate always stays at rect.Left. Example: rect Y 0 and height 100 with a size
        /// height of 40 gives y 30 for Center.
        /// </summary>
        public RectangleF GetTextBounds(RectangleF rect, SizeF size, StringFormat stringFormat) {
            var height = size.Height;
            var y = rect.Y;
            if (stringFormat.LineAlignment == StringAlignment.Far)
                y = rect.Bottom - height;
            else if (stringFormat.LineAlignment == StringAlignment.Center)
                y += (rect.Height - height) / 2;
            return new RectangleF(rect.Left, y, size.Width, size.Height);
        }
        /// <summary>
        /// Tuple form of GetGlyphRunPlacement; justifyText is passed on unchanged.
        /// </summary>
        public IEnumerable<TGlyphRunInfo> GetGlyphRunPlacement<TGlyphRunInfo, TDXCluster, TDXGlyph>(
            string text,
            Tuple<string, float, FontStyle> fontInfo,
            RectangleF bounds,
            Tuple<StringAlignment, StringAlignment, StringFormatFlags, StringTrimming, float[]> stringFormatInfo,
            bool justifyText) {
            return GetGlyphRunPlacement<TGlyphRunInfo, TDXCluster, TDXGlyph>(
                text,
                new FontInfo(fontInfo),
                bounds,
                StringFormatInfo.Create(stringFormatInfo),
                justifyText);
        }

        public IEnumerable<TGlyphRunInfo> GetGlyphRunPlacement<TGlyphRunInfo, TDXCluster, TDXGlyph>(
            string text,
            Font font,
            RectangleF bounds,
            StringFormat format,
            bool justifyText) {
            return GetGlyphRunPlacement<TGlyphRunInfo, TDXCluster, TDXGlyph>(
                text,
                new FontInfo(font),
                bounds,
                StringFormatInfo.Create(format),
                justifyText);
        }

        /// <summary>
        /// Lays out the text in Document units and turns each shaped run into a glyph run record
        /// built by DXGlyphHelper. A record holds its clusters of glyphs, with advances and offsets
        /// at 72 dpi, its origin in Document units, and the family and size of the font Pango
        /// actually used. Runs appear in the order the layout iterator visits them, until the line
        /// limit from CalulateLinesThatFitToBounds is reached.
        /// </summary>
        IEnumerable<TGlyphRunInfo> GetGlyphRunPlacement<TGlyphRunInfo, TDXCluster, TDXGlyph>(
            string text,
            FontInfo font,
            RectangleF bounds,
            StringFormatInfo format,
            bool justifyText) {
            // A null format throws here, because alignment, tabs and wrapping all read it without
            // a null check.
            if (format == null)
                throw new ArgumentNullException(nameof(format));
            EnshureFontMap();
            var unitDpi = GraphicsDpi.UnitToDpiI(GraphicsUnit.Document);
            var inputBounds = bounds;
            // Bounds become Pango units at 3000 dpi, so the layout width and height below take
            // them without Units.FromPixels. inputBounds keeps the original Document values for
            // the run's x origin.
            bounds = Convert(bounds, unitDpi, (float)(measuringDPI * Pango.Scale.PangoScale));
            var result = new List<TGlyphRunInfo>();
            using (TabArray tabs = CreateTabArray(format, (float)(measuringDPI / unitDpi * Pango.Scale.PangoScale)))
            using (Cairo.Surface surface = new Cairo.ImageSurface(Format.ARGB32, 10, 10))
            using (Cairo.Context cairo = new Cairo.Context(surface))
            using (Pango.Layout layout = PangoCairoSharpExtensions.CreateLayout(cairo))
            using (Pango.Context context = layout.Context)
            using (FontDescription fontDescription = new FontDescription()) {
                layout.Width = (int)bounds.Width;
                layout.Height = (int)bounds.Height;
                layout.Justify = justifyText;
                layout.Alignment = GetPangoAlignment(format);
                layout.Tabs = tabs;
                // With automatic direction off, the paragraph direction comes from the layout
                // context, not from the first strong character of the text.
                layout.AutoDir = false;
                if (useNewLineSpacingAlgorithm)
                    layout.SetLineSpacing(1.0f);
                fontDescription.Family = font.Name;
                // No resolution is set on this context, so the size itself is scaled by 3000/96
                // instead. For example, 10 pt becomes 10*1024*3000/96 = 320000 Pango units; this
                // scaling is undone when the run size is reported.
                fontDescription.Size = (int)(font.Size * Scale.PangoScale * measuringDPI / defaultDpi96f);
                fontDescription.Style = font.Italic ? Pango.Style.Italic : Pango.Style.Normal;
                fontDescription.Weight = font.Bold ? Weight.Bold : Weight.Normal;
                layout.FontDescription = fontDescription;
                // Metrics are read once, after the font is applied, and are shared by the wrap
                // setup and the line fitting.
                FontMetricsInfo fontMetricsInfo = GetFontMetricsCore(layout, fontDescription);
                // This call must follow the width and height assignments, because it saves them
                // and may put the width back.
                SetWrapModeDrawString(layout, format, fontMetricsInfo);
                SetFontLines(layout, font.Strikeout, font.Underline);
                DisableHyphens(layout);
                layout.SetText(text);
                // linesCount decides at which line end the run loop stops; targetHeight, in Pango
                // units, drives vertical alignment.
                var (linesCount, targetHeight) = CalulateLinesThatFitToBounds(format, layout, fontDescription, fontMetricsInfo);
                var yAdjusted = CalculateAlignedYPosition(bounds, targetHeight, format);

                // The UTF-8 bytes of the laid-out text let Pango's byte indices be turned into
                // .NET character offsets through GetCharCount.
                var utf8bytes = UTF8Encoding.UTF8.GetBytes(layout.Text);
                var currentLine = 0;
                using (LayoutIter iter = layout.Iter) {
                    int siglyph = Marshal.SizeOf<GlyphInfo>();
                    do {
                        LayoutRun run = iter.Run;
                        if (run.Glyphs == null) {
                            if (currentLine == linesCount) {
                                break;
                            }
                            currentLine++;
                            continue;
                        }
                        var chararcluster = new List<TDXCluster>();
                        // The analysis carries the bidi level that picks the walking direction,
                        // and the font Pango chose for this run.
                        var analysis = GetAnalysis(run.Item);
                        // Reads the native glyph string to reach the raw GlyphInfo array that the
                        // cluster loops index by pointer.
                        var glpyhString = Marshal.PtrToStructure<PangoGlyphString>(run.Glyphs.Handle);
                        var glyptr = glpyhString.glyphs;

                        using (PangoGlyphItemIterator giter = new PangoGlyphItemIterator()) {
                            var giterinfo = new Pango.GlyphItem {
                                Glyphs = run.Glyphs,
                                Item = run.Item
                            };

                            var charOffset = 0;
                            // An even bidi level means left-to-right: clusters are walked forward
                            // and the character offset grows from the run's start.
                            if ((analysis.Level & 1) == 0) {
                                var ok = giter.InitStart(giterinfo, layout.Text);
                                // Converts the run's start byte into a character count. For
                                // example, preceding text "aéb" is 4 bytes, because é takes two,
                                // which gives offset 3.
                                var offset = System.Text.Encoding.UTF8.GetCharCount(utf8bytes, 0, giter.StartIndex);
                                while (ok) {
                                    // The cluster owns the glyphs from StartGlyph up to but not
                                    // including EndGlyph. Geometry is converted to 72 dpi, and the
                                    // y offset is negated.
                                    var glyphs = new TDXGlyph[giter.EndGlyph - giter.StartGlyph];
                                    for (int start = giter.StartGlyph; start < giter.EndGlyph; start++) {
                                        var gi = GlyphInfo.New(glyptr + start * siglyph);
                                        glyphs[start - giter.StartGlyph] =
                                            DXGlyphHelper<TGlyphRunInfo, TDXCluster, TDXGlyph>.CreateDXGlyph((ushort)gi.Glyph, ConvertPangoTo72dpi(gi.Geometry.Width), ConvertPangoTo72dpi(gi.Geometry.XOffset), -ConvertPangoTo72dpi(gi.Geometry.YOffset));
                                    }
                                    var charactersCount = giter.EndChar - giter.StartChar;
                                    var cluster = DXGlyphHelper<TGlyphRunInfo, TDXCluster, TDXGlyph>.CreateDXCluster(glyphs, text, offset, charactersCount, analysis.Level);
                                    chararcluster.Add(cluster);

                                    offset += charactersCount;
                                    ok = giter.NextCluster();
                                }
                            } else {
                                // An odd level means right-to-left: iteration starts at the final
                                // cluster and moves back with PrevCluster. The offset begins one
                                // cluster length past the run's first character and is reduced by
                                // each cluster's length before that cluster is built.
                                var ok = giter.InitEnd(giterinfo, layout.Text);
                                charOffset = giter.EndChar - giter.StartChar;
                                var offset = System.Text.Encoding.UTF8.GetCharCount(utf8bytes, 0, giter.StartIndex) + charOffset;
                                while (ok) {
                                    // The array size StartGlyph-EndGlyph requires StartGlyph to be
                                    // at least EndGlyph here. The cluster's glyphs are indices
                                    // EndGlyph+1 through StartGlyph, so StartGlyph 5 and EndGlyph
                                    // 3 give glyphs 4 and 5.
                                    var glyphs = new TDXGlyph[giter.StartGlyph - giter.EndGlyph];
                                    for (int start = giter.EndGlyph + 1; start < giter.StartGlyph + 1; start++) {
                                        var gi = GlyphInfo.New(glyptr + start * siglyph);
                                        glyphs[start - giter.EndGlyph - 1] =
                                            DXGlyphHelper<TGlyphRunInfo, TDXCluster, TDXGlyph>.CreateDXGlyph((ushort)gi.Glyph, ConvertPangoTo72dpi(gi.Geometry.Width), ConvertPangoTo72dpi(gi.Geometry.XOffset), -ConvertPangoTo72dpi(gi.Geometry.YOffset));
                                    }
                                    charOffset = giter.EndChar - giter.StartChar;
                                    offset -= charOffset;
                                    var charactersCount = charOffset;
                                    var cluster = DXGlyphHelper<TGlyphRunInfo, TDXCluster, TDXGlyph>.CreateDXCluster(glyphs, text, offset, charactersCount, analysis.Level);
                                    chararcluster.Add(cluster);

                                    ok = giter.PrevCluster();
                                }
                            }
                        }

                        // Only the logical extent is kept; its x gives the run's horizontal origin
                        // within the layout.
                        iter.GetRunExtents(out Pango.Rectangle _, out Pango.Rectangle logicExtent);
                        // A run whose font cannot be described is skipped. The continue in a
                        // do-while still evaluates NextRun, so iteration goes on.
                        using (var efont = analysis.Font) {
                            var fontDescription2 = efont?.Describe();
                            if (fontDescription2 == null)
                                continue;

                            // The origin x is the caller's left edge plus the run's logical x, and
                            // y is the aligned top plus the line baseline, both converted to
                            // Document units. The size reverses the earlier scaling, so 320000
                            // becomes 10 pt again.
                            using (fontDescription2)
                                result.Add(
                                    DXGlyphHelper<TGlyphRunInfo, TDXCluster, TDXGlyph>.CreateGlyphRunInfo(
                                        text,
                                        new List<IList<TDXCluster>>() { chararcluster },
                                        new PointF(
                                            inputBounds.X + ConvertPangoToBoundsUints(logicExtent.X, unitDpi),
                                            ConvertPangoToBoundsUints(yAdjusted + iter.Baseline, unitDpi)),
                                        fontDescription2.Family,
                                        (float)(fontDescription2.Size / Scale.PangoScale / measuringDPI * defaultDpi96f),
                                        font.Style));
                        }
                    }
                    while (iter.NextRun());
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a weight at or above Bold to Bold, and any style beyond Normal, such as italic or
        /// oblique, to Italic. The attribute list is not consulted.
        /// </summary>
        static FontStyle GetFontStyle(FontDescription description, AttrList attributes) {
            FontStyle fontStyle = FontStyle.Regular;
            if(description.Weight >= Weight.Bold) {
                fontStyle |= FontStyle.Bold;
            }
            if(description.Style > Pango.Style.Normal) {
                fontStyle |= FontStyle.Italic;
            }
            return fontStyle;
        }

        /// <summary>
        /// Example: 30720 Pango units are 30 pixels at 3000 dpi, which gives 30/3000*72 = 0.72.
        /// </summary>
        float ConvertPangoTo72dpi(int value) {
            return (float)(Units.ToDouble(value) / measuringDPI * defaultDpi72f);
        }
        float ConvertPangoToBoundsUints(int value, float unitDpi) {
            return (float)(Units.ToDouble(value) / measuringDPI * unitDpi);
        }
        float ConvertPangoToBoundsUints(double value, float unitDpi) {
            return (float)(value / Scale.PangoScale / measuringDPI * unitDpi);
        }

        /// <summary>
        /// Makes sure, once per thread, that the default font map suits the platform before any
        /// layout is created.
        /// </summary>
        public static void EnshureFontMap() {
            if(!fontmapIsReady) {
                var fontMapConfig = Environment.GetEnvironmentVariable(fontConfigEnvName);
                // On Windows without FONTCONFIG_PATH, the method returns before setting the flag,
                // so the check repeats on every call.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                    if (string.IsNullOrWhiteSpace(fontMapConfig))
                        return;
                    var currentType = CarioContextHelper.GetFontMapDefaultType();
                    // The default font map is replaced only when it is not already FreeType-based.
                    if (currentType != cairo_font_type_t.CAIRO_FONT_TYPE_FT) {
                        using (var fontMap = CarioContextHelper.CreateFontMap(cairo_font_type_t.CAIRO_FONT_TYPE_FT))
                            CarioContextHelper.SetFontMapDefault(fontMap);
                    }
                }
                // On other platforms the method only records that the check was done.
                fontmapIsReady = true;
            }
        }
        public void DrawString(Graphics graphics, string text, Font font, Brush brush, RectangleF bounds, StringFormat format) {
            DrawStringCore(graphics, text, new FontInfo(font), brush, bounds, StringFormatInfo.Create(format));
        }
        public void DrawJustifyString(Graphics graphics, string text, Font font, Brush brush, RectangleF bounds, StringFormat format, bool justifyText = false) {
            DrawStringCore(graphics, text, new FontInfo(font), brush, bounds, StringFormatInfo.Create(format), justifyText);
        }

        /// <summary>
        /// Converts bounds to device pixels, wraps a locked 32-bit bitmap as a Cairo surface, and
        /// shapes the text at 3000 dpi. ShowLines then shrinks the glyph geometry to device dpi and
        /// draws each line at the vertically aligned position. When no underlying bitmap is set,
        /// the temporary bitmap is then drawn onto the Graphics.
        /// </summary>
        void DrawStringCore(Graphics graphics, string text, FontInfo font, Brush brush, RectangleF bounds, StringFormatInfo format, bool justifyText = false) {
            EnshureFontMap();
            var dpi = GraphicsDpi.UnitToDpiI(graphics.PageUnit);
            bounds = Convert(bounds, graphics);

            Bitmap bmp = null;
            if (underlyingBitmap == null) {
                // The bitmap spans from the origin to the bounds' far corner, rounded up, because
                // it is later drawn at 0,0. For example, a right edge of 110.5 and a bottom of
                // 40.3 give a 111x41 bitmap.
                var bmpBounds = RectangleF.FromLTRB(0, 0, bounds.Right, bounds.Bottom);

                var bmpHeight = (int)Math.Ceiling(bmpBounds.Height);
                var bmpWidth = (int)Math.Ceiling(bmpBounds.Width);
                bmp = new System.Drawing.Bitmap(bmpWidth, bmpHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                bmp.SetResolution(graphics.DpiX, graphics.DpiY);
            }
            var bmpData = (underlyingBitmap == null) ?
                bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, bmp.PixelFormat) :
                underlyingBitmap.LockBits(new Rectangle(0, 0, underlyingBitmap.Width, underlyingBitmap.Height), ImageLockMode.WriteOnly, underlyingBitmap.PixelFormat);
            using (TabArray tabs = CreateTabArray(format, (float)(measuringDPI / dpi * Pango.Scale.PangoScale)))
            using (Cairo.ImageSurface surface = new Cairo.ImageSurface(bmpData.Scan0, Format.ARGB32, bmpData.Width, bmpData.Height, bmpData.Width * 4)) {
                using (Cairo.Context cairo = new Cairo.Context(surface)) {
                    if (surface.Status != Status.Success) {
                        throw new Exception(string.Format("Cailro.ImageSurface {0}", surface.Status));
                    }
                    using (Cairo.Surface utilitySurface = new Cairo.ImageSurface(Format.ARGB32, 10, 10)) {
                        using (Cairo.Context utilityCairo = new Cairo.Context(surface)) {
                            using (Pango.Layout layout = PangoCairoSharpExtensions.CreateLayout(utilityCairo))
                            using (Pango.Context context = layout.Context)
                            using (FontDescription fontDescription = new FontDescription())
                            using (var fontOptions = new Cairo.FontOptions {
                                Antialias = Cairo.Antialias.Subpixel
                            }) {
                                CarioContextHelper.SetFontOptions(layout.Context, fontOptions);
                                // Copies the Graphics transform: the linear part is used as is,
                                // and the translation is converted from page-unit dpi to device
                                // dpi, since Cairo works in device pixels here.
                                Cairo.Matrix matrix = new Cairo.Matrix(
                                        graphics.Transform.Elements[0],
                                        graphics.Transform.Elements[1],
                                        graphics.Transform.Elements[2],
                                        graphics.Transform.Elements[3],
                                        GraphicsUnitConverter.Convert(graphics.Transform.Elements[4], dpi, graphics.DpiX),
                                        GraphicsUnitConverter.Convert(graphics.Transform.Elements[5], dpi, graphics.DpiX));
                                cairo.Transform(matrix);

                                // The brush must be a SolidBrush, otherwise the cast throws. Color
                                // channels are mapped from 0..255 to 0..1.
                                var color = ((SolidBrush)brush).Color;
                                cairo.SetSourceRGBA(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);

                                // The clip is set in device pixels, and ShowLines reuses it to
                                // skip lines that barely touch it.
                                var clipRectangle = Convert(graphics.ClipBounds, graphics);
                                cairo.Rectangle(clipRectangle.X, clipRectangle.Y, clipRectangle.Width, clipRectangle.Height);
                                cairo.Clip();

                                var oldBounds = bounds;
                                // The device-pixel bounds are rescaled to 3000 dpi for the layout
                                // box, while oldBounds keeps device pixels for positioning the
                                // lines.
                                bounds = ConvertBack(bounds, graphics, measuringDPI);

                                // The context runs at device dpi, but the font size below is
                                // enlarged by 3000/DpiX, so shaping behaves as at 3000 dpi. At 96
                                // dpi, 10 pt becomes 10*1024*3000/96 = 320000.
                                context.SetResolution(graphics.DpiX);
                                cairo.Antialias = Cairo.Antialias.Subpixel;

                                layout.Width = Units.FromPixels((int)bounds.Width);
                                layout.Height = Units.FromPixels((int)bounds.Height);
                                layout.Justify = justifyText;
                                layout.Alignment = GetPangoAlignment(format);
                                layout.Tabs = tabs;

                                if (useNewLineSpacingAlgorithm)
                                    layout.SetLineSpacing(1.0f);

                                SetFontLines(layout, font.Strikeout, font.Underline);
                                DisableHyphens(layout);

                                fontDescription.Family = font.Name;
                                fontDescription.Size = (int)(font.Size * Scale.PangoScale * measuringDPI / graphics.DpiX);
                                fontDescription.Style = font.Italic ? Pango.Style.Italic : Pango.Style.Normal;
                                fontDescription.Weight = font.Bold ? Weight.Bold : Weight.Normal;
                                layout.FontDescription = fontDescription;
                                // These metrics are in the enlarged Pango units; ShowLines
                                // rescales them for its clipping test.
                                FontMetricsInfo fontMetricsInfo = GetFontMetricsCore(layout, fontDescription);
                                SetWrapModeDrawString(layout, format, fontMetricsInfo);
                                layout.SetText(text);
                                var (linesCount, targetHeight) = CalulateLinesThatFitToBounds(format, layout, fontDescription, fontMetricsInfo);
                                // The height returns in enlarged Pango units; it is scaled by
                                // DpiX/3000 and then converted to pixels. For example, 32000 units
                                // at 96 dpi give 1024 units, which is one pixel.
                                targetHeight = Units.ToPixels((int)(targetHeight * graphics.DpiX / measuringDPI));
                                var yAdjusted = CalculateAlignedYPosition(oldBounds, targetHeight, format);
                                // The scale DpiX/3000 shrinks the enlarged glyph geometry back to
                                // device pixels, and linesCount caps how many lines are drawn.
                                ShowLines(layout, graphics.DpiX / measuringDPI, font.Size, cairo, oldBounds.X, (float)yAdjusted, oldBounds.Width, font.Underline, font.Strikeout, linesCount, justifyText, clipRectangle, fontMetricsInfo);
                            }
                        }
                    }
                }
            }

            // PageUnit is switched to Pixel so the bitmap lands unscaled at device 0,0, then
            // restored. The temporary bitmap is disposed afterwards.
            if (underlyingBitmap == null) {
                bmp.UnlockBits(bmpData);

                var pageUnit = graphics.PageUnit;
                graphics.PageUnit = GraphicsUnit.Pixel;
                graphics.DrawImageUnscaled(bmp, 0, 0);
                graphics.PageUnit = pageUnit;
                bmp.Dispose();

            } else {
                underlyingBitmap.UnlockBits(bmpData);
            }
        }

        /// <summary>
        /// Returns the layout's line count and logical height unchanged unless there are several
        /// lines and the logical height exceeds layout.Height. In that case it walks the lines from
        /// the second one on and stops at the first whose baseline plus descent passes the height.
        /// targetHeight ends as the last fitting baseline plus descent, or the font height if no
        /// line fitted. All values are Pango units.
        /// </summary>
        static (int, int) CalulateLinesThatFitToBounds(StringFormatInfo format, Pango.Layout layout, FontDescription fontDesc, FontMetricsInfo? fontMetricsInfo = null) {
            layout.GetSize(out int lrw, out int lrh);
            var linesCount = layout.LineCount;
            var targetHeight = lrh;
            if (layout.LineCount > 1 && lrh > layout.Height) {
                linesCount = 0;
                if (fontMetricsInfo == null)
                    fontMetricsInfo = GetFontMetricsCore(layout, fontDesc);

                // Descent and height are truncated to whole Pango units before they are compared
                // with baselines.
                var descent = (int)fontMetricsInfo.Value.Descent;
                var height = (int)fontMetricsInfo.Value.Height;
                targetHeight = height;
                using (LayoutIter iter = layout.Iter) {
                    while (iter.NextLine()) {
                        linesCount++;
                        var baseline = iter.Baseline;
                        if (baseline + descent > layout.Height) {
                            // The line that overflows stays counted unless LineLimit or NoWrap is
                            // set, in which case it is taken back out.
                            if (format.FormatFlags.HasFlag(StringFormatFlags.LineLimit) ||
                                format.FormatFlags.HasFlag(StringFormatFlags.NoWrap)) {
                                linesCount--;
                                break;
                            }
                            else {
                                break;
                            }
                        }
                        targetHeight = baseline + descent;
                    }
                }
            }
            return (linesCount, targetHeight);
        }

        /// <summary>
        /// height must be in the same units as bounds: GetGlyphRunPlacement passes Pango units, and
        /// DrawStringCore passes device pixels. Example: bounds Y 10, height 100 and a text height
        /// of 40 give 40 for Far... correction: Far gives 70, Center gives 40.
        /// </summary>
        static double CalculateAlignedYPosition(RectangleF bounds, int height, StringFormatInfo format) {
            // Evaluate text y point with specified alignment option.
            double yAdjusted = bounds.Y;
            if (format.LineAlignment == StringAlignment.Far)
                yAdjusted = bounds.Bottom - height;
            else if (format.LineAlignment == StringAlignment.Center)
                yAdjusted = yAdjusted + (bounds.Height - height) / 2;
            return yAdjusted;
        }

        /// <summary>
        /// Draws each layout line with Cairo after shrinking its native glyph geometry by scale.
        /// Lines are placed from (x, y), where y is the top of the text block and each line sits at
        /// its own scaled baseline. maxWidth is in device pixels and fontSize in points.
        /// </summary>
        internal static void ShowLines(
                Pango.Layout layout,
                float scale,
                float fontSize,
                Cairo.Context gr,
                float x,
                float y,
                float maxWidth,
                bool underline,
                bool strikeout,
                int lineLimit = int.MaxValue,
                bool justifyText = false,
                RectangleF? clipRectangle = null,
                FontMetricsInfo? metricsInfo = null) {
            // Copies the layout's font description at the real point size. Drawn glyphs then use
            // the real size at the context's device dpi, while their positions come from the
            // enlarged layout.
            using (FontDescription pangoFontDesc = layout.FontDescription.Copy()) {
                pangoFontDesc.Size = (int)(fontSize * Scale.PangoScale);
                maxWidth *= (float)Scale.PangoScale;
                FontMetricsInfo? metrics = null;
                // Metrics are rescaled to device pixels, dividing by 1024 and multiplying by
                // scale, so AllowDrawLine can compare them with the clip.
                if (metricsInfo != null)
                    metrics = new FontMetricsInfo(
                        metricsInfo.Value.Ascent / (float)Scale.PangoScale * scale,
                        metricsInfo.Value.Descent / (float)Scale.PangoScale * scale,
                        metricsInfo.Value.Height / (float)Scale.PangoScale * scale);
                using (Pango.Font pangoFont = layout.Context.LoadFont(pangoFontDesc))
                {
                    using (var iter = layout.Iter) {
                        int lines = 0;
                        do {
                            // The baseline is converted from enlarged Pango units to device pixels
                            // and truncated.
                            int baseline = (int)(iter.Baseline / Scale.PangoScale * scale);
                            if (lines > lineLimit)
                                return;
                            using (var line = iter.Line) {
                                Pango.Rectangle _, li;
                                _ = default(Pango.Rectangle);
                                li = default(Pango.Rectangle);
                                line.GetExtents(ref _, ref li);
                                // ScalePangoLine rewrites the line's glyph widths and offsets in
                                // place and returns the scaled width in Pango units, so it must
                                // run before squeezing and showing.
                                int lineWidth = ScalePangoLine(line, scale);
                                // The excess is in Pango units, because maxWidth was multiplied by
                                // 1024 above.
                                var excessPixels =
                                    Math.Max(
                                        lineWidth - (int)maxWidth,
                                    0);
                                double x1 = li.X / Scale.PangoScale * scale;
                                double y1 = baseline;
                                // For Center and Right, x1 is recomputed from the free space. For
                                // example, maxWidth 200 px is 204800 and a 100-pixel line is
                                // 102400, so Center gives 50 and Right gives 100. Left alignment
                                // keeps the line's own logical x.
                                if (layout.Alignment != Alignment.Left) {
                                    var singleScale = (layout.Alignment == Alignment.Center) ? 2 : 1;
                                    x1 = Math.Max(maxWidth - lineWidth, 0.0f) / singleScale / Scale.PangoScale;
                                }
                                // Only lines wider than the box are narrowed, and the narrowing
                                // happens before the line is shown.
                                if (excessPixels > 0) {
                                    SqueezePangoLine(line, excessPixels, justifyText);
                                }
                                var yAdjusted = (float)(y + (int)y1);
                                if (AllowDrawLine(clipRectangle, metrics, yAdjusted))
                                    ShowPangoLine(layout, line, gr, x + (int)x1, yAdjusted, pangoFont, pangoFontDesc,
                                        underline, strikeout);
                            }
                            lines++;
                        } while (iter.NextLine());
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a line at this baseline, in device pixels, is drawn; without a clip or
        /// metrics it always is. The line's band runs from baseline minus ascent to baseline plus
        /// descent. A band entirely outside the clip is rejected, and so is one that overlaps the
        /// clip's top or bottom edge by no more than half the descent. Example: baseline 100,
        /// ascent 12 and descent 4 give the band 88..104; a clip top of 103 overlaps by 1, which is
        /// at most 2, so the line is rejected.
        /// </summary>
        private static bool AllowDrawLine(RectangleF? clipRectangle, FontMetricsInfo? metricsInfo, float baseLine) {
            if (clipRectangle == null || metricsInfo == null)
                return true;
            float ascent = metricsInfo.Value.Descent / 2.0f;
            float top = baseLine - metricsInfo.Value.Ascent;
            float bottom = baseLine + metricsInfo.Value.Descent;

            // Top and bottom are ordered first, so a clip with negative height still works.
            var clipRectTop = Math.Min(clipRectangle.Value.Top, clipRectangle.Value.Bottom);
            var clipRectBottom = Math.Max(clipRectangle.Value.Top, clipRectangle.Value.Bottom);
            if (clipRectTop > bottom)
                return false;
            if (clipRectBottom < top)
                return false;

            var verticalSize = bottom - clipRectTop;
            if (verticalSize <= ascent && verticalSize >= 0.0f)
                return false;
            var verticalSize2 = clipRectBottom - top;
            if (verticalSize2 <= ascent && verticalSize2 >= 0.0f)
                return false;
            return true;
        }

        /// <summary>
        /// Reads the line's native run list at a fixed pointer offset and passes the full excess to
        /// every run that has glyphs, so each run is narrowed independently rather than sharing one
        /// excess.
        /// </summary>
        internal static void SqueezePangoLine(LayoutLine line, int excessPixels, bool justifyText = false) {
            var runs = new GLib.SList(Marshal.ReadIntPtr(line.Handle + IntPtr.Size + 8), typeof(LayoutRun));
            for (int i = 0; i < runs.Count; i++) {
                var run = (LayoutRun)runs[i];
                if (run.Glyphs != null) {
                    var glpyhString = Marshal.PtrToStructure<PangoGlyphString>(run.Glyphs.Handle);
                    SqueezePangoGlyphs(glpyhString.glyphs, glpyhString.num_glyphs, excessPixels, justifyText);
                }
            }
        }

        /// <summary>
        /// The amount returned by the first step is what the second step removes from the glyph
        /// widths.
        /// </summary>
        internal static void SqueezePangoGlyphs(IntPtr ptr, int num_glyphs, int excessPixels, bool justifyText = false) {
            var excessPixelNext = SqueezeSpacesPangoGlyphs(ptr, num_glyphs, excessPixels, justifyText);
            SqueezeAllPangoGlyphs(ptr, num_glyphs, excessPixelNext, justifyText);
        }

        internal static int SqueezeSpacesPangoGlyphs(IntPtr ptr, int num_glyphs, int excessPixels, bool justifyText = false) {
            return excessPixels;
        }

        /// <summary>
        /// Walks the glyphs backwards from the last one and takes 1024 units, one pixel, from each
        /// glyph wider than one unit, until the excess is used up or the glyphs run out. Each glyph
        /// is touched at most once. For example, an excess of 2500 narrows the last three such
        /// glyphs: 2500, 1476, 452, then -572.
        /// </summary>
        internal static void SqueezeAllPangoGlyphs(IntPtr ptr, int num_glyphs, int excessPixels, bool justifyText = false) {
            // Starts one entry past the end, because the loop steps back before each read.
            var correcptr = ptr + num_glyphs * glyphInfoStructSize;
            for (int i = 0; excessPixels > 0 && i < num_glyphs; i++) {
                correcptr -= glyphInfoStructSize;
                var glyph = GlyphInfo.New(correcptr);
                if (glyph.Geometry.Width > 1) {
                    var tmpWidth = glyph.Geometry.Width;
                    glyph.Geometry = new GlyphGeometry {
                        Width = (int)(glyph.Geometry.Width - Scale.PangoScale),
                        XOffset = glyph.Geometry.XOffset,
                        YOffset = glyph.Geometry.YOffset
                    };
                    excessPixels -= Math.Max(tmpWidth - glyph.Geometry.Width, 0);
                    Marshal.StructureToPtr(glyph, correcptr, false);
                }
            }
        }

        /// <summary>
        /// Each value is converted to pixels, multiplied by scale, rounded half away from zero, and
        /// stored back as whole pixels in Pango units. For example, a width of 30720 at scale 0.032
        /// gives 0.96, which rounds to 1 and is stored as 1024. Returns the sum of the new widths,
        /// and the native array is changed in place.
        /// </summary>
        internal static int ScalePangoGlyphs(IntPtr ptr, int num_glyphs, float scale) {
            int whole_width = 0;
            for (int i = 0; i < num_glyphs; i++) {
                var glyph = GlyphInfo.New(ptr);
                glyph.Geometry = new GlyphGeometry {
                    Width = (int)(Math.Round(glyph.Geometry.Width / Scale.PangoScale * scale, MidpointRounding.AwayFromZero) * Scale.PangoScale),
                    XOffset = (int)(Math.Round(glyph.Geometry.XOffset / Scale.PangoScale * scale, MidpointRounding.AwayFromZero) * Scale.PangoScale),
                    YOffset = (int)(Math.Round(glyph.Geometry.YOffset / Scale.PangoScale * scale, MidpointRounding.AwayFromZero) * Scale.PangoScale)
                };
                whole_width += glyph.Geometry.Width;
                Marshal.StructureToPtr(glyph, ptr, false);
                ptr += glyphInfoStructSize;
            }
            return whole_width;
        }

        /// <summary>
        /// Uses the same native run-list read as SqueezePangoLine and returns the scaled width of
        /// the whole line in Pango units.
        /// </summary>
        internal static int ScalePangoLine(LayoutLine line, float scale) {
            int whole_width = 0;
            var runs = new GLib.SList(Marshal.ReadIntPtr(line.Handle + IntPtr.Size + 8), typeof(LayoutRun));
            for (int i = 0; i < runs.Count; i++) {
                var run = (LayoutRun)runs[i];
                if (run.Glyphs != null) {
                    var glpyhString = Marshal.PtrToStructure<PangoGlyphString>(run.Glyphs.Handle);
                    whole_width += ScalePangoGlyphs(glpyhString.glyphs, glpyhString.num_glyphs, scale);
                }
            }
            return whole_width;
        }

        /// <summary>
        /// Draws the runs in list order, each starting where the previous run's pixel width ended.
        /// </summary>
        internal static void ShowPangoLine(Pango.Layout layout, Pango.LayoutLine line, Cairo.Context gr, float x, float y, Pango.Font pangoFont,
            Pango.FontDescription fontDescription, bool underline, bool strikeout) {
            var runs = new GLib.SList(Marshal.ReadIntPtr(line.Handle + IntPtr.Size + 8), typeof(Pango.LayoutRun));
            var runX = x;

            for (int i = 0; i < runs.Count; i++) {
                var run = (Pango.LayoutRun)runs[i];
                runX += ShowRun(run, gr, layout, runX, y, pangoFont, fontDescription, underline, strikeout);
            }
        }

        /// <summary>
        /// Draws one run and returns its width in pixels; a run without glyphs draws nothing and
        /// returns 0.
        /// </summary>
        internal static int ShowRun(Pango.LayoutRun run, Cairo.Context gr, Pango.Layout layout, float x, float y, Pango.Font pangoFont,
            Pango.FontDescription fontDescription, bool underline, bool strikeout) {
            var fontWidth = 0;
            if (run.Glyphs == null)
                return fontWidth;

            var itemFontDesc = GetAnalysis(run.Item).Font?.Describe();
            try {
                // When Pango shaped this run with a different family than the one requested, a
                // font of that family is loaded at the base size, because glyph ids only make
                // sense in the font they came from.
                if (itemFontDesc != null && (itemFontDesc.Family != fontDescription.Family)) {
                    itemFontDesc.Size = fontDescription.Size;
                    using (var newPangoFont = layout.Context.LoadFont(itemFontDesc))
                        fontWidth = ShowGlyphString(gr, newPangoFont, run, x, y, underline, strikeout);
                }
                else {
                    fontWidth = ShowGlyphString(gr, pangoFont, run, x, y, underline, strikeout);
                }
            }
            finally {
                itemFontDesc?.Dispose();
            }
            return fontWidth;
        }

        /// <summary>
        /// Draws the run's glyphs with their baseline at (x, y), adding underline and strikeout
        /// lines as wide as the run; returns the width in pixels, or 0 when no font is given.
        /// </summary>
        internal static int ShowGlyphString(Cairo.Context gr, Pango.Font pangoFont, Pango.LayoutRun run, float x, float y, bool underline, bool strikeout) {
            if (pangoFont == null)
                return 0;
            Pango.FontMetrics fontMetric = null;
            // Metrics are fetched only when a decoration is drawn, and both decoration branches
            // run only in that case.
            if (underline | strikeout) {
                fontMetric = pangoFont.GetMetrics(null);
            }

            int fontWidth = Units.ToPixels(GetPangoGlyphWidth(run));
            if (underline) {
                // Positions are Pango units measured above the baseline, so each line is drawn at
                // y minus its position, with the thickness as the stroke width.
                int ln = Units.ToPixels(fontMetric.UnderlinePosition);
                int lt = Units.ToPixels(fontMetric.UnderlineThickness);
                DrawLine(gr, x, y - ln, x + fontWidth, y - ln, lt);
            }
            if (strikeout) {
                int ln = Units.ToPixels(fontMetric.StrikethroughPosition);
                int lt = Units.ToPixels(fontMetric.StrikethroughThickness);
                DrawLine(gr, x, y - ln, x + fontWidth, y - ln, lt);
            }
            gr.MoveTo(x, y);
            Pango.CairoHelper.ShowGlyphString(gr, pangoFont, run.Glyphs);
            return fontWidth;
        }

        /// <summary>
        /// Sums the advances in Pango units; ShowGlyphString converts the total to pixels.
        /// </summary>
        internal static int GetPangoGlyphWidth(Pango.LayoutRun run) {
            int whole_width = 0;
            var glpyhString = Marshal.PtrToStructure<PangoGlyphString>(run.Glyphs.Handle);
            var glyptr = glpyhString.glyphs;
            for (int i = 0; i < glpyhString.num_glyphs; i++) {
                var glyph = GlyphInfo.New(glyptr);
                whole_width += glyph.Geometry.Width;
                glyptr += glyphInfoStructSize;
            }
            return whole_width;
        }

        /// <summary>
        /// The line width set here stays on the context for later strokes.
        /// </summary>
        internal static void DrawLine(Cairo.Context gr, double fromX, double fromY, double toX, double toY, double lineWidth) {
            gr.MoveTo(fromX, fromY);
            gr.LineWidth = lineWidth;
            gr.LineTo(toX, toY);
            gr.Stroke();
        }

        /// <summary>
        /// Writes a diagnostic dump to the console: for each run, its font, its glyphs with
        /// geometry, and its clusters with byte, character and glyph ranges, using the same
        /// direction logic as GetGlyphRunPlacement.
        /// </summary>
        internal static void ShowGlyphInfo(Pango.Layout layout) {
            var iter = layout.Iter;
            int siglyph = Marshal.SizeOf<GlyphInfo>();
            var utf8bytes = UTF8Encoding.UTF8.GetBytes(layout.Text);

            Console.WriteLine("========= ShowGlyphInfo =============");
            Console.WriteLine(layout.Text);
            do {
                LayoutRun run = iter.Run;
                // continue in a do-while still evaluates NextRun, so a line end only prints a
                // marker.
                if(run.Glyphs == null) {
                    Console.WriteLine("Run NULL");
                    continue;
                }

                var glpyhString = Marshal.PtrToStructure<PangoGlyphString>(run.Glyphs.Handle);

                var analysis = GetAnalysis(run.Item);
                var fontD = analysis.Font.Describe();

                Console.WriteLine($"Run {glpyhString.num_glyphs} {fontD.Family} {fontD.Weight} {fontD.Style} {fontD.Variant} {fontD.Stretch}");
                Console.WriteLine($"  {run.Item.Offset} {run.Item.Length} {run.Item.NumChars} {GetNumChars(run.Item)}");

                int i = 0;
                var glyptr = glpyhString.glyphs;

                i = 0;
                while (i < glpyhString.num_glyphs) {
                    var glyph = GlyphInfo.New(glyptr);
                    Console.WriteLine($"  {i,3:000} {glyph.Glyph,6} {glyph.Geometry.Width,8} {glyph.Geometry.XOffset} {glyph.Geometry.YOffset}");
                    glyptr += siglyph;
                    i++;
                }

                Console.WriteLine("  From PangoGlyphItemIter");

                using (PangoGlyphItemIterator giter = new PangoGlyphItemIterator()) {
                    var giterinfo = new Pango.GlyphItem {
                        Glyphs = run.Glyphs,
                        Item = run.Item
                    };
                    i = 0;

                    // Formats one cluster; the counter i is shared with the enclosing loop and
                    // increases with each call.
                    void dumpitem(bool rtl, int startChar2 = 0) {
                        var portionText = MyStrings(utf8bytes, giter.StartIndex, giter.EndIndex);
                        var chars = System.Text.Encoding.UTF8.GetCharCount(utf8bytes, 0, giter.StartIndex);
                        var charLength = System.Text.Encoding.UTF8.GetCharCount(utf8bytes, giter.StartIndex, giter.EndIndex - giter.StartIndex);
                        var chartext = MyStrings(layout.Text, chars, chars + charLength);
                        var ginfo2 = string.Format("  {0,3:000} {1,4} {2,4}  {3,4} {4,4}  {5,4} {6,4} | {7,4} {8,4} | {9,4} {10,4} | '{11}' '{12}' ",
                            i++,
                            giter.StartGlyph,
                            giter.EndGlyph,
                            giter.StartIndex,
                            giter.EndIndex,
                            giter.StartChar,
                            giter.EndChar,

                            chars,
                            charLength,
                            startChar2,
                            giter.EndChar - giter.StartChar,
                            portionText,
                            chartext);
                        Console.WriteLine(ginfo2);
                    }

                    if ((analysis.Level & 1) == 0) {
                        bool ok = giter.InitStart(giterinfo, layout.Text);
                        var startChar = System.Text.Encoding.UTF8.GetCharCount(utf8bytes, 0, giter.StartIndex);
                        while (ok) {
                            var charLength = giter.EndChar - giter.StartChar;
                            dumpitem(rtl: false, startChar);
                            startChar += charLength;
                            ok = giter.NextCluster();
                        }
                    }
                    else {
                        bool ok = giter.InitEnd(giterinfo, layout.Text);
                        var charLength = giter.EndChar - giter.StartChar;
                        var startChar = System.Text.Encoding.UTF8.GetCharCount(utf8bytes, 0, giter.StartIndex) + charLength;
                        while (ok) {
                            charLength = giter.EndChar - giter.StartChar;
                            startChar -= charLength;
                            dumpitem(rtl: true, startChar);
                            ok = giter.PrevCluster();
                        }
                    }
                }
            }
            while (iter.NextRun());
        }

        /// <summary>
        /// Finds the analysis field's offset in the native PangoItem struct and builds a
        /// Pango.Analysis from the memory at that address.
        /// </summary>
        internal static Pango.Analysis GetAnalysis(Pango.Item item) {
            var x = Marshal.OffsetOf<PangoItem>("analysis");
            var r = item.Handle + (int)x;
            return Pango.Analysis.New(r);
        }

        /// <summary>
        /// Reads num_chars directly from the native item at its struct field offset.
        /// </summary>
        internal static int GetNumChars(Pango.Item item) {
            var x = Marshal.OffsetOf<PangoItem>("num_chars");
            var r = Marshal.ReadInt32(item.Handle + (int)x);
            return r;
        }

        /// <summary>
        /// Returns the text between start and end, or "#" when the range is invalid or any other
        /// exception occurs. For example, ("hello", 1, 3) gives "el".
        /// </summary>
        internal static string MyStrings(string text, int start, int end) {
            try {
                return text.Substring(start, end - start);
            }
            catch(Exception) {
                return "#";
            }
        }

        /// <summary>
        /// Decodes the UTF-8 bytes between start and end, returning "#" when decoding fails for any
        /// reason.
        /// </summary>
        internal static string MyStrings(byte[] bytes, int start, int end) {
            try {
                return System.Text.Encoding.UTF8.GetString(bytes, start, end - start);
            }
            catch (Exception) {
                return "#";
            }
        }

        /// <summary>
        /// Strikethrough and underline attributes are added for the whole text, on top of any
        /// attributes already in the list.
        /// </summary>
        static void SetFontLines(Pango.Layout layout, bool strikeout, bool underline) {
            if (strikeout) {
                InsertAttribute(layout, new Pango.AttrStrikethrough(true));
            }
            if (underline)
                InsertAttribute(layout, new Pango.AttrUnderline(Pango.Underline.Single));
        }

        static void DisableHyphens(Pango.Layout layout) {
            InsertAttribute(layout, AttrInsertHyphens.Create(false));
        }

        /// <summary>
        /// A null attribute is ignored. When the layout has no attribute list, a new one is created
        /// and assigned, so repeated calls all add to the same list.
        /// </summary>
        private static void InsertAttribute(Pango.Layout layout, Pango.Attribute attribute) {
            if (attribute == null)
                return;
            Pango.AttrList pangoList = layout.Attributes;
            if (pangoList == null) {
                pangoList = new Pango.AttrList();
                layout.Attributes = pangoList;
            }
            pangoList.Insert(attribute);
            attribute.Dispose();
            UnrefAttrList(pangoList);
        }

        private static void UnrefAttrList(AttrList attrList) {
            attrList?.Dispose();
        }

        /// <summary>
        /// Tab stops accumulate as in GDI+: stops {50, 30} with scale 10 give left tabs at 500 and
        /// 800, in Pango units because positions are not in pixels. An empty array gives an empty
        /// TabArray, and a null format gives null.
        /// </summary>
        static TabArray CreateTabArray(StringFormatInfo format, float scale) {
            if (format == null)
                return null;
            var tab = format.TabStops;
            var result = new TabArray(tab.Length, false);
            float position = 0;
            for (int i = 0; i < tab.Length; i++) {
                position += tab[i];
                result.SetTab(i, TabAlign.Left, (int)(position * scale));
            }
            return result;
        }

        /// <summary>
        /// Bit 1 of the flags is StringFormatFlags.DirectionRightToLeft. With it set, Near maps to
        /// Right and Far to Left; Center stays Center, and any other value falls back to the Near
        /// mapping.
        /// </summary>
        static Alignment GetPangoAlignment(StringFormatInfo format) {
            var stringAlignment = format.Alignment;
            var isRtl = ((int)format.FormatFlags & 1) != 0;
            switch (stringAlignment) {
                case StringAlignment.Near:
                    return isRtl ? Alignment.Right : Alignment.Left;
                case StringAlignment.Center:
                    return Alignment.Center;
                case StringAlignment.Far:
                    return isRtl ? Alignment.Left : Alignment.Right;
            }
            return isRtl ? Alignment.Right : Alignment.Left;
        }

        /// <summary>
        /// Measuring uses only the shared wrap rules; the metrics argument is ignored.
        /// </summary>
        void SetWrapModeMeasureString(Pango.Layout layout, StringFormatInfo format, FontMetricsInfo? fontMetricsInfo = null) {
            SetWrapModeCore(layout, format);
        }
        /// <summary>
        /// Applies the shared wrap rules, then drops or restores the width for drawing. The width
        /// and height must already be set, because they are saved here first.
        /// </summary>
        void SetWrapModeDrawString(Pango.Layout layout, StringFormatInfo format, FontMetricsInfo? fontMetricsInfo = null) {
            var bakLayoutHeight = layout.Height;
            var bakLayoutWidth = layout.Width;
            SetWrapModeCore(layout, format);

            // Untrimmed, near-aligned text gets no width, so lines break only at explicit
            // newlines.
            if ((format.Trimming == StringTrimming.None) &&
                (format.Alignment == StringAlignment.Near)) {
                layout.Width = -1;
            }


            // For trimmed no-wrap text in a box that cannot hold two lines of ascent plus descent,
            // the original width is restored so the ellipsize mode has a width to work against.
            // For example, ascent 30000 and descent 8000 give 76000, and a box height of 50000
            // restores the width.
            if (fontMetricsInfo != null && format.FormatFlags.HasFlag(StringFormatFlags.NoWrap) && format.Trimming != StringTrimming.None) {
                var ascent = (int)fontMetricsInfo.Value.Ascent;
                var descent = (int)fontMetricsInfo.Value.Descent;
                var twoLinesSize = (ascent + descent) * 2;
                if (twoLinesSize > bakLayoutHeight)
                    layout.Width = bakLayoutWidth;
            }
        }

        /// <summary>
        /// No-wrap text with Near alignment loses its width, and each trimming mode sets an
        /// ellipsize position and a wrap granularity. A trimming value not listed leaves the
        /// layout's wrap settings as they were.
        /// </summary>
        void SetWrapModeCore(Pango.Layout layout, StringFormatInfo format) {
            if (format.FormatFlags.HasFlag(StringFormatFlags.NoWrap) && format.Alignment == StringAlignment.Near) {
                layout.Width = -1;
            }

            switch (format.Trimming) {
                case StringTrimming.EllipsisWord:
                    layout.Ellipsize = Pango.EllipsizeMode.End;
                    layout.Wrap = Pango.WrapMode.WordChar;
                    break;
                case StringTrimming.EllipsisCharacter:
                    layout.Ellipsize = Pango.EllipsizeMode.End;
                    layout.Wrap = Pango.WrapMode.Char;
                    break;
                case StringTrimming.EllipsisPath:
                    layout.Ellipsize = Pango.EllipsizeMode.Middle;
                    layout.Wrap = Pango.WrapMode.WordChar;
                    break;
                case StringTrimming.Word:
                    layout.Wrap = Pango.WrapMode.WordChar;
                    break;
                case StringTrimming.Character:
                    if (format.FormatFlags.HasFlag(StringFormatFlags.NoWrap)) {
                        layout.Wrap = Pango.WrapMode.Char;
                    }
                    else {
                        layout.Wrap = Pango.WrapMode.WordChar;
                    }
                    break;
                case StringTrimming.None:
                    layout.Wrap = Pango.WrapMode.Char;
                    break;
            }
        }

        /// <summary>
        /// Converts from the page unit's dpi to the device dpi, axis by axis.
        /// </summary>
        static RectangleF Convert(RectangleF bounds, Graphics graphics) {
            var defaultDpi = GraphicsDpi.UnitToDpiI(graphics.PageUnit);
            return Convert(bounds, defaultDpi, defaultDpi, graphics.DpiX, graphics.DpiY);
        }
        static RectangleF Convert(RectangleF bounds, float from, float to) {
            return Convert(bounds, from, from, to, to);
        }
        /// <summary>
        /// Converts from device dpi back to the given dpi on both axes, as DrawStringCore does to
        /// reach 3000 dpi.
        /// </summary>
        static RectangleF ConvertBack(RectangleF bounds, Graphics graphics, float dpi) {
            return Convert(bounds, graphics.DpiX, graphics.DpiY, dpi, dpi);
        }
        static RectangleF Convert(RectangleF bounds, float fromX, float fromY, float toX, float toY) {
            return new RectangleF(
                GraphicsUnitConverter.Convert(bounds.X, fromX, toX),
                GraphicsUnitConverter.Convert(bounds.Y, fromY, toY),
                GraphicsUnitConverter.Convert(bounds.Width, fromX, toX),
                GraphicsUnitConverter.Convert(bounds.Height, fromY, toY));
        }
        /// <summary>
        /// Passing null makes DrawStringCore go back to using temporary bitmaps.
        /// </summary>
        public void SetUnderlyingBitmap(Bitmap bitmap) {
            this.underlyingBitmap = bitmap;
        }

        public PixelFormat GetNewBitmapPixelFormat() {
            if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return System.Drawing.Imaging.PixelFormat.Format32bppPArgb;
            return System.Drawing.Imaging.PixelFormat.Format32bppArgb;
        }

        /// <summary>
        /// Every pen method draws with a disposable clone, so the caller's pen is never changed,
        /// and only the clone's width may be rescaled.
        /// </summary>
        public void DrawLines(Graphics gr, Pen pen, PointF[] points) {
            using(Pen penWithScaledWidth = GetPenWithScaledWidth(gr, pen))
                gr.DrawLines(penWithScaledWidth, points);
        }

        public void DrawLine(Graphics gr, Pen pen, float x1, float y1, float x2, float y2) {
            using(Pen penWithScaledWidth = GetPenWithScaledWidth(gr, pen))
                gr.DrawLine(penWithScaledWidth, x1, y1, x2, y2);
        }

        public void DrawRectangle(Graphics gr, Pen pen, RectangleF rect) {
            using(Pen penWithScaledWidth = GetPenWithScaledWidth(gr, pen))
                gr.DrawRectangle(penWithScaledWidth, rect.X, rect.Y, rect.Width, rect.Height);
        }

        public void DrawPath(Graphics gr, Pen pen, GraphicsPath path) {
            using(Pen penWithScaledWidth = GetPenWithScaledWidth(gr, pen))
                gr.DrawPath(penWithScaledWidth, path);
        }

        public void DrawEllipse(Graphics gr, Pen pen, float x, float y, float width, float height) {
            using(Pen penWithScaledWidth = GetPenWithScaledWidth(gr, pen))
                gr.DrawEllipse(penWithScaledWidth, x, y, width, height);
        }

        static Pen GetPenWithScaledWidth(Graphics gr, Pen pen) {
            Pen cloned = (Pen)pen.Clone();
            if(RequiredPenWidthScaling(gr.PageUnit))
                cloned.Width = GraphicsUnitConverter.Convert(cloned.Width, GraphicsDpi.UnitToDpiI(gr.PageUnit), gr.DpiX);
            return cloned;
        }
        /// <summary>
        /// Process-wide cache of the probe result, shared by all threads because it is static, not
        /// thread-static.
        /// </summary>
        static bool? requiredPenWidthScaling = null;
        /// <summary>
        /// Pixel units never need scaling. Otherwise, the first call draws a horizontal line
        /// through the middle of a white 10x10 bitmap in Document units, with the pen width
        /// converted to that unit. If the corner pixel (0,0) is no longer white, scaling is
        /// required. The answer is then cached for every later unit.
        /// </summary>
        static bool RequiredPenWidthScaling(GraphicsUnit graphicsUnit) {
            if (graphicsUnit == GraphicsUnit.Pixel)
                return false;
            if(requiredPenWidthScaling != null)
                return requiredPenWidthScaling.Value;
            const int bWidth = 10;
            const int bHeight = 10;
            const int bPenWidth = 5;
            Color bitmapPixel;
            using(Bitmap bmp = new Bitmap(bWidth, bHeight))
            using(Graphics bGraphics = Graphics.FromImage(bmp))
            using(Pen bPen = new Pen(Color.Black, GraphicsUnitConverter.Convert(bPenWidth, bGraphics.DpiX, GraphicsDpi.UnitToDpiI(GraphicsUnit.Document)))) {
                bGraphics.FillRectangle(new SolidBrush(Color.White), 0, 0, bmp.Width, bmp.Height);
                bGraphics.PageUnit = GraphicsUnit.Document;
                float centerXY = GraphicsUnitConverter.Convert(bHeight / 2, bGraphics.DpiX, GraphicsDpi.UnitToDpiI(GraphicsUnit.Document));
                bGraphics.DrawLines(bPen, new PointF[] { new PointF(0, centerXY), new PointF(GraphicsUnitConverter.Convert(bWidth, bGraphics.DpiX, GraphicsDpi.UnitToDpiI(GraphicsUnit.Document)), centerXY) });
                bitmapPixel = bmp.GetPixel(0, 0);
            }
            requiredPenWidthScaling = bitmapPixel.R != Color.White.R || bitmapPixel.G != Color.White.G || bitmapPixel.B != Color.White.B;
            return requiredPenWidthScaling.Value;
        }

        public int GetVersion() {
            return 4;
        }

        /// <summary>
        /// Turns the flag on when the Pango runtime is at least version 1.48.5, as encoded by
        /// PangoVersionEncode. Once on, it stays on, and it must be set before measuring or drawing
        /// to affect line spacing.
        /// </summary>
        public bool UseNewLineSpacingAlgorithm() {
            if (PangoCairoSharpNativeMethods.Pango_version() >= PangoCairoSharpExtensions.PangoVersionEncode(1, 48, 5))
                useNewLineSpacingAlgorithm = true;
            return useNewLineSpacingAlgorithm;
        }
    }
}
