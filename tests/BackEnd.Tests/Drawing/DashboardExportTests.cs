/*
 * Checks the export action. An Image export of Sales must come back as a PNG attachment named from
 * the dashboard title, and a Pdf export must be answered 501 with a JSON body. The PNG is decoded
 * with System.Drawing to check that something dark was drawn.
 */
using System.Drawing;
using System.Net;
using System.Net.Http;
using BackEnd.Tests.Dashboard;
using Xunit;

namespace BackEnd.Tests.Drawing {
    [Collection("Dashboard")]
    public class DashboardExportTests(DashboardAppFactory app) : IClassFixture<DashboardAppFactory> {
        [Fact]
        public async Task ExportDrawsTheDashboardToAPngAndRefusesOtherFormats() {
            HttpResponseMessage response = await app.Post("/api/dashboards/data/PerformExportAction", "{\"dashboardId\":\"Sales\",\"format\":\"Image\"}");
            HttpResponseMessage pdf = await app.Post("/api/dashboards/data/PerformExportAction", "{\"dashboardId\":\"Sales\",\"format\":\"Pdf\"}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            // The file name comes from the title "Sales Overview", not from the id "Sales".
            Assert.Equal("Sales Overview.png", response.Content.Headers.ContentDisposition.FileNameStar);
            byte[] png = await response.Content.ReadAsByteArrayAsync();
            // These are the first four bytes of the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            using(var bitmap = new Bitmap(new MemoryStream(png)))
                Assert.Contains(Enumerable.Range(20, 100), x => bitmap.GetPixel(x, 35).R < 128);
            Assert.Equal(HttpStatusCode.NotImplemented, pdf.StatusCode);
            Assert.Equal("application/json", pdf.Content.Headers.ContentType.MediaType);
        }
    }
}
