/*
 * Tests a Pango-based drawing engine directly, without the web app. It covers string measuring
 * with wrapping, tab stops and line spacing, font metrics, vertical alignment of text bounds,
 * glyph runs for mixed left-to-right and right-to-left text, and drawing text and shapes into
 * bitmaps. Measurements use GraphicsUnit.Document, 300 units per inch, so 12 pt is 12/72×300 = 50
 * units. Drawing tests render into small bitmaps and use DarkBounds to find the box of dark
 * pixels, then compare it with where the text or shape should land. The expected sizes assume
 * DejaVu Sans is available.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.CrossPlatform.Printing.DrawingEngine;
using DevExpress.XtraPrinting.Glyphs;
using Xunit;

namespace BackEnd.Tests.Drawing {
    public class PangoCrossPlatformEngineTests {
        const string FontName = "DejaVu Sans";
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own engine.
        /// </summary>
        readonly PangoCrossPlatformEngine engine = new PangoCrossPlatformEngine();

        [Fact]
        public void MeasureStringWrapsAtTheGivenWidth() {
            using(var font = new Font(FontName, 12f))
            using(var format = new StringFormat()) {
                // PointF.Empty gives no width limit, so the text stays on one line; the 200-unit
                // width is narrower than that line, about 295 units, so the text wraps.
                SizeF line = engine.MeasureString("Hello, world", font, PointF.Empty, format, GraphicsUnit.Document);
                SizeF wrapped = engine.MeasureString("Hello, world", font, new SizeF(200, 0), format, GraphicsUnit.Document);
                Assert.InRange(line.Width, 290f, 300f);
                Assert.InRange(line.Height, 57f, 60f);
                Assert.True(wrapped.Width < 200f);
                // The wrapped text must be exactly two single-line heights, within 1 unit.
                Assert.Equal(2 * line.Height, wrapped.Height, 1f);
            }
        }

        [Fact]
        public void MeasureStringPlacesTabStopsAsDistancesBetweenStops() {
            using(var font = new Font(FontName, 12f))
            using(var format = new StringFormat()) {
                // Tab stop entries are distances from the previous stop, so 300 and 300 put the
                // stops at 300 and 600.
                format.SetTabStops(0, new float[] { 300, 300 });
                SizeF y = engine.MeasureString("Y", font, PointF.Empty, format, GraphicsUnit.Document);
                SizeF tabbed = engine.MeasureString("\tX\tY", font, PointF.Empty, format, GraphicsUnit.Document);
                // In "\tX\tY", X starts at 300 and the second tab moves to 600, so the width is
                // 600 plus the width of Y, within 2 units.
                Assert.Equal(600f + y.Width, tabbed.Width, 2f);
            }
        }

        [Fact]
        public void GetFontMetricsGivesAscentDescentAndHeight() {
            // The array holds ascent, descent and height, in that order; for 12 pt in document
            // units the ascent is 45–48, the descent 10–13, and the height is their sum within 1.
            float[] metrics = engine.GetFontMetrics(Tuple.Create(FontName, 12f, FontStyle.Regular), GraphicsUnit.Document);
            Assert.InRange(metrics[0], 45f, 48f);
            Assert.InRange(metrics[1], 10f, 13f);
            Assert.Equal(metrics[0] + metrics[1], metrics[2], 1f);
        }

        [Fact]
        public void GetTextBoundsAlignsTheTextVertically() {
            var rect = new RectangleF(10, 20, 100, 50);
            using(var format = new StringFormat { LineAlignment = StringAlignment.Center }) {
                // Center gives 20 + (50 − 20) / 2 = 35, and Far gives 20 + 50 − 20 = 50; x stays
                // at the left edge 10, and the size is the text size.
                Assert.Equal(new RectangleF(10, 35, 40, 20), engine.GetTextBounds(rect, new SizeF(40, 20), format));
                format.LineAlignment = StringAlignment.Far;
                Assert.Equal(new RectangleF(10, 50, 40, 20), engine.GetTextBounds(rect, new SizeF(40, 20), format));
            }
        }

        [Fact]
        public void GetGlyphRunPlacementGivesClustersOfEachRunInItsDirection() {
            using(var font = new Font(FontName, 12f))
            using(var format = new StringFormat()) {
                // The Latin part and the Hebrew word make two runs, laid out from x = 30; the
                // space stays in the first run.
                var runs = engine.GetGlyphRunPlacement<GlyphRunInfo, DXCluster, DXGlyph>("Hi שלום", font, new RectangleF(30, 0, 1000, 100), format, false).ToList();
                Assert.Equal(2, runs.Count);
                Assert.Equal(30f, runs[0].Location.X);
                Assert.Equal(FontName, runs[0].FamilyName);
                Assert.Equal(new[] { "H", "i", " " }, runs[0].Clusters[0].Select(cluster => cluster.Text.ToString()));
                Assert.All(runs[1].Clusters[0], cluster => Assert.Equal(1, cluster.BidiLevel));
                // The right-to-left run lists its clusters in visual order, so joining them gives
                // the word reversed, and each cluster has bidi level 1.
                Assert.Equal("םולש", string.Concat(runs[1].Clusters[0].Select(cluster => cluster.Text.ToString())));
                Assert.True(runs[1].Location.X > runs[0].Location.X);
            }
        }

        [Fact]
        public void GetGlyphRunPlacementRefusesANullFormat() {
            // This overload takes the font as a name, size and style tuple, and a null format must
            // throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => engine.GetGlyphRunPlacement<GlyphRunInfo, DXCluster, DXGlyph>("Hi", Tuple.Create(FontName, 12f, FontStyle.Regular), new RectangleF(0, 0, 100, 100), null, false));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DrawStringDrawsInsideTheBounds(bool intoUnderlyingBitmap) {
            // The bitmap uses the engine's own pixel format so the underlying-bitmap path can
            // write into it.
            using(var bitmap = new Bitmap(400, 200, engine.GetNewBitmapPixelFormat()))
            using(var graphics = Graphics.FromImage(bitmap))
            using(var font = new Font(FontName, 12f))
            using(var format = new StringFormat()) {
                graphics.Clear(Color.White);
                // At 96 dpi one pixel is 300/96 = 3.125 document units, so the layout rectangle
                // (125, 125, 625, 187.5) is (40, 40, 200, 60) in pixels.
                graphics.PageUnit = GraphicsUnit.Document;
                // The theory runs both with and without the underlying bitmap, and each drawing
                // path must land inside the rectangle.
                if(intoUnderlyingBitmap)
                    engine.SetUnderlyingBitmap(bitmap);
                engine.DrawString(graphics, "Hello", font, Brushes.Black, new RectangleF(125, 125, 625, 187.5f), format);
                graphics.Flush();
                Rectangle dark = DarkBounds(bitmap, new Rectangle(0, 0, 400, 200));
                Assert.False(dark.IsEmpty);
                // The dark box must lie within the layout rectangle in pixels, and the failure
                // message shows the box that was found.
                Assert.True(new Rectangle(40, 40, 200, 60).Contains(dark), dark.ToString());
            }
        }

        [Fact]
        public void DrawJustifyStringStretchesTheFirstLineToTheRightEdge() {
            const string text = "Hello, world Hello, world Hello, world";
            // Draws the long text wrapped in a 180×100 area and returns the dark box of the top 18
            // rows, which hold the first line.
            Rectangle Draw(bool justify) {
                using(var bitmap = new Bitmap(180, 100, engine.GetNewBitmapPixelFormat()))
                using(var graphics = Graphics.FromImage(bitmap))
                using(var font = new Font(FontName, 12f))
                using(var format = new StringFormat()) {
                    graphics.Clear(Color.White);
                    engine.DrawJustifyString(graphics, text, font, Brushes.Black, new RectangleF(0, 0, 180, 100), format, justify);
                    graphics.Flush();
                    return DarkBounds(bitmap, new Rectangle(0, 0, 180, 18));
                }
            }
            // The justified first line reaches 170–180 pixels, while the unjustified line ends
            // between 130 and 160.
            Assert.InRange(Draw(true).Right, 170, 180);
            Assert.InRange(Draw(false).Right, 130, 160);
        }

        [Fact]
        public void ShapesTakeThePenWidthInPageUnits() {
            using(var bitmap = new Bitmap(200, 200))
            using(var graphics = Graphics.FromImage(bitmap))
            using(var pen = new Pen(Color.Black, 2.54f)) {
                graphics.Clear(Color.White);
                graphics.PageUnit = GraphicsUnit.Millimeter;
                engine.DrawRectangle(graphics, pen, new RectangleF(10, 10, 30, 30));
                graphics.Flush();
                // The rectangle's left side lies at about 38 pixels (10 mm), and rows 80–100 fall
                // between its top and bottom, so only the left edge is inside this strip.
                Rectangle leftEdge = DarkBounds(bitmap, new Rectangle(0, 80, 100, 20));
                Assert.InRange(leftEdge.Width, 9, 11);
            }
        }

        [Fact]
        public void UseNewLineSpacingAlgorithmSpacesLinesByTheFontHeight() {
            using(var font = new Font(FontName, 12f))
            using(var format = new StringFormat()) {
                Assert.True(engine.UseNewLineSpacingAlgorithm());
                SizeF twoLines = engine.MeasureString("A\nB", font, PointF.Empty, format, GraphicsUnit.Document);
                // Two lines must be spaced by the font height, metrics[2], within 0.5 unit.
                Assert.Equal(2 * engine.GetFontMetrics(font, GraphicsUnit.Document)[2], twoLines.Height, 0.5f);
            }
        }

        /// <summary>
        /// Scans every pixel in the area and grows a box around those with alpha above 128 and red
        /// below 128; if no pixel matches it returns Rectangle.Empty, which callers test with
        /// IsEmpty.
        /// </summary>
        static Rectangle DarkBounds(Bitmap bitmap, Rectangle area) {
            Rectangle result = Rectangle.Empty;
            for(int y = area.Top; y < area.Bottom; y++)
                for(int x = area.Left; x < area.Right; x++) {
                    Color pixel = bitmap.GetPixel(x, y);
                    if(pixel.A > 128 && pixel.R < 128)
                        result = result.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(result, new Rectangle(x, y, 1, 1));
                }
            return result;
        }
    }
}
