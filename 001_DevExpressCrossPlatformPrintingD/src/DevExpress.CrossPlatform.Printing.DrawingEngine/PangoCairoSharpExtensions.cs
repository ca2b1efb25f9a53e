/*
 * Extension wrappers that create a layout for a Cairo context, set a context's resolution or a
 * layout's line-spacing factor, read a metrics height, and pack version numbers.
 */
namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    static class PangoCairoSharpExtensions {
        public static Pango.Layout CreateLayout(Cairo.Context cairo) {
            return Pango.CairoHelper.CreateLayout(cairo);
        }

        /// <summary>
        /// Packs a version into one comparable integer: 1.44.7 gives 10000 + 4400 + 7 = 14407, and
        /// ordering holds only while minor and micro stay below 100.
        /// </summary>
        public static int PangoVersionEncode(int major, int minor, int micro) {
            return major * 10000 + minor * 100 + micro;
        }

        public static void SetResolution(this Pango.Context context, double dpi) {
            Pango.CairoHelper.ContextSetResolution(context, dpi);
        }

        public static void SetLineSpacing(this Pango.Layout layout, float factor) {
            PangoCairoSharpNativeMethods.pango_layout_set_line_spacing(layout.Handle, factor);
        }

        public static int GetHeight(this Pango.FontMetrics metrics) {
            return PangoCairoSharpNativeMethods.pango_font_metrics_get_height(metrics.Handle);
        }
    }
}
