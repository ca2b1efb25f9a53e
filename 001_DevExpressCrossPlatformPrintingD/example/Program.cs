// The host's part, once for each job of the drawing engine: usage: dotnet run -- TEXT FONT_NAME [OUTPUT.png]
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DevExpress.CrossPlatform.Printing.DrawingEngine;
using DevExpress.XtraPrinting.Glyphs;

namespace DrawingEngineExample {
    static class Program {
        /// <summary>
        /// The first argument is the text and the second a font family name; an optional third
        /// names the PNG file, otherwise example.png in the current directory.
        /// </summary>
        static void Main(string[] args) {
            // With fewer than two arguments it prints usage and returns before creating the engine
            // or any file.
            if(args.Length < 2) {
                Console.WriteLine("usage: DrawingEngineExample TEXT FONT_NAME [OUTPUT.png]");
                return;
            }
            string text = args[0];
            string fontName = args[1];
            string output = args.Length > 2 ? args[2] : "example.png";

            var engine = new PangoCrossPlatformEngine();
            Console.WriteLine($"GetVersion: {engine.GetVersion()}");
            Console.WriteLine($"UseNewLineSpacingAlgorithm: {engine.UseNewLineSpacingAlgorithm()}");

            // All drawing resources share one using chain and are disposed in reverse order after
            // the PNG is written. The bitmap takes the engine's pixel format, and Font(name, 16f)
            // is in points, so SizeInPoints is 16.
            using(var font = new Font(fontName, 16f))
            using(var format = new StringFormat())
            using(var bitmap = new Bitmap(640, 420, engine.GetNewBitmapPixelFormat()))
            using(var graphics = Graphics.FromImage(bitmap))
            using(var brush = new SolidBrush(Color.Black))
            using(var pen = new Pen(Color.SteelBlue, 2f)) {
                // The tuple overload gets the family name, 16 points and Regular style rather than
                // the Font object.
                var fontInfo = Tuple.Create(fontName, font.SizeInPoints, FontStyle.Regular);
                // The cast gives the null fifth item the type float[], since a bare null leaves
                // Tuple.Create nothing to infer.
                var formatInfo = Tuple.Create(format.Alignment, format.LineAlignment, format.FormatFlags, format.Trimming, (float[])null);
                // This size, measured within a 1800-unit width in Document units, is reused below
                // as the layout rectangle for the glyph runs.
                SizeF documentSize = engine.MeasureString(text, fontInfo, new SizeF(1800, 0), formatInfo, GraphicsUnit.Document);
                SizeF pointSize = engine.MeasureString(text, font, PointF.Empty, format, GraphicsUnit.Point);
                SizeF pixelSize = engine.MeasureString(text, font, new SizeF(600, 0), format, GraphicsUnit.Pixel);
                Console.WriteLine($"MeasureString: {documentSize} (Document), {pointSize} (Point), {pixelSize} (Pixel)");
                // The array is read by index as ascent, descent and height, so it must hold at
                // least three items.
                float[] metrics = engine.GetFontMetrics(font, GraphicsUnit.Pixel);
                Console.WriteLine($"GetFontMetrics: ascent {metrics[0]}, descent {metrics[1]}, height {metrics[2]} (Pixel)");
                // Places the pixel size measured above inside the 600 by 60 box at (20, 20)
                // according to the format; the first DrawString draws there.
                RectangleF textBounds = engine.GetTextBounds(new RectangleF(20, 20, 600, 60), pixelSize, format);
                Console.WriteLine($"GetTextBounds: {textBounds}");

                var runs = engine.GetGlyphRunPlacement<GlyphRunInfo, DXCluster, DXGlyph>(text, font, new RectangleF(PointF.Empty, documentSize), format, false);
                foreach(GlyphRunInfo run in runs) {
                    // Clusters are grouped by line, and flattening keeps their order; with no
                    // clusters the bidi level prints empty, and each glyph prints as
                    // index/advance, such as 36/9.5.
                    var clusters = run.Clusters.SelectMany(line => line).ToList();
                    Console.WriteLine($"GetGlyphRunPlacement: {run.FamilyName} {run.FontSize} at {run.Location}, bidi level {clusters.FirstOrDefault()?.BidiLevel}: "
                        + string.Join(" ", clusters.Select(cluster => $"'{cluster.Text}'=" + string.Join("+", cluster.Glyphs.Select(glyph => $"{glyph.Index}/{glyph.Advance:0.##}")))));
                }

                graphics.Clear(Color.White);
                engine.DrawString(graphics, text, font, brush, textBounds, format);
                engine.DrawJustifyString(graphics, string.Join(" ", Enumerable.Repeat(text, 6)), font, brush, new RectangleF(20, 90, 600, 80), format, true);
                engine.DrawLines(graphics, pen, new[] { new PointF(20, 190), new PointF(120, 260), new PointF(220, 190) });
                engine.DrawLine(graphics, pen, 20, 280, 620, 280);
                engine.DrawRectangle(graphics, pen, new RectangleF(240, 190, 160, 70));
                using(var path = new GraphicsPath()) {
                    path.AddBezier(420, 260, 460, 180, 540, 300, 600, 190);
                    engine.DrawPath(graphics, pen, path);
                }
                engine.DrawEllipse(graphics, pen, 20, 300, 200, 100);
                // Flush makes GDI+ finish pending operations before the engine is handed the
                // bitmap itself.
                graphics.Flush();

                // The engine holds the bitmap only around this one DrawString; it is reset to null
                // before the bitmap is saved and then disposed.
                engine.SetUnderlyingBitmap(bitmap);
                engine.DrawString(graphics, text, font, brush, new RectangleF(240, 320, 380, 80), format);
                engine.SetUnderlyingBitmap(null);

                bitmap.Save(output, System.Drawing.Imaging.ImageFormat.Png);
                Console.WriteLine($"Wrote {output}");
            }
        }
    }
}
