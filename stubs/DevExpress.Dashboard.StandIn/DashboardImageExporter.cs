// Stand-in for the DevExpress dashboard engine's export (DataServiceAdapter.GetExportData). Not the maker's code: written
// from 002's call. The request is {"dashboardId": "<id>", "format": "Image", "fileName": "<name>"} (fileName optional);
// the dashboard is drawn to a PNG through the drawing engine (001): its title, then each item as a bordered box with its
// caption, every text laid out with MeasureString and drawn with DrawString. Other formats are refused (501).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using DevExpress.CrossPlatform.Printing.DrawingEngine;
using DevExpress.DashboardCommon.Printing;

namespace DevExpress.DashboardWeb.Native {
    static class DashboardImageExporter {
        const float Width = 800f;
        const float Padding = 20f;
        const float ItemHeight = 160f;
        const int Columns = 2;

        public static ExportResponseInfo Export(DashboardFileStorage storage, string request, Func<string, string> getContentType) {
            JsonObject exportRequest = JsonNode.Parse(request) as JsonObject ?? throw new ArgumentException("The export request is not a JSON object.");
            string format = (string)exportRequest["format"];
            // Only the Image format passes this check in this stub, whereas the DevExpress
            // dashboard export also produces PDF and Excel documents.
            if(!string.Equals(format, "Image", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException($"Export to the '{format}' format is not available in this stand-in: only Image (PNG) is.");
            string dashboardId = (string)exportRequest["dashboardId"];
            XDocument dashboard = storage.LoadDashboard(dashboardId);
            string title = (string)dashboard.Root.Element("Title")?.Attribute("Text") ?? dashboardId;
            string[] captions = dashboard.Root.Elements("Items").Elements().Select(item => (string)item.Attribute("Name") ?? (string)item.Attribute("ComponentName")).ToArray();
            return new ExportResponseInfo {
                Stream = Draw(title, captions),
                ContentType = getContentType(".png"),
                FileName = (string)exportRequest["fileName"] ?? title,
                FileFormat = "png"
            };
        }

        static Stream Draw(string title, string[] captions) {
            var engine = new PangoCrossPlatformEngine();
            using(var titleFont = new Font(FontFamily.GenericSansSerif, 18f, FontStyle.Bold))
            using(var captionFont = new Font(FontFamily.GenericSansSerif, 12f))
            using(var format = new StringFormat())
            using(var pen = new Pen(Color.Gray, 1f)) {
                float itemWidth = (Width - Padding * (Columns + 1)) / Columns;
                SizeF titleSize = engine.MeasureString(title, titleFont, new SizeF(Width - 2 * Padding, 0), format, GraphicsUnit.Pixel);
                float top = 2 * Padding + titleSize.Height;
                int rows = (captions.Length + Columns - 1) / Columns;
                using(var bitmap = new Bitmap((int)Width, (int)(top + rows * (ItemHeight + Padding)), PixelFormat.Format32bppArgb))
                using(var graphics = Graphics.FromImage(bitmap)) {
                    graphics.Clear(Color.White);
                    engine.DrawString(graphics, title, titleFont, Brushes.Black, new RectangleF(new PointF(Padding, Padding), titleSize), format);
                    for(int i = 0; i < captions.Length; i++) {
                        // In this stub each item's box holds nothing but its caption, whereas the
                        // DevExpress image export draws each item's content, such as its grid or
                        // chart.
                        var box = new RectangleF(Padding + i % Columns * (itemWidth + Padding), top + i / Columns * (ItemHeight + Padding), itemWidth, ItemHeight);
                        engine.DrawRectangle(graphics, pen, box);
                        SizeF captionSize = engine.MeasureString(captions[i], captionFont, new SizeF(box.Width - 2 * Padding, 0), format, GraphicsUnit.Pixel);
                        engine.DrawString(graphics, captions[i], captionFont, Brushes.Black, new RectangleF(new PointF(box.X + Padding / 2, box.Y + Padding / 2), captionSize), format);
                    }
                    graphics.Flush();
                    var stream = new MemoryStream();
                    bitmap.Save(stream, ImageFormat.Png);
                    stream.Position = 0;
                    return stream;
                }
            }
        }
    }
}
