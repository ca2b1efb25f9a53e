/*
 * Thin Pango–Cairo interop helpers. They create a Pango context for a Cairo context, read the
 * default PangoCairo font map's font type, create a font map for a given font type, install a font
 * map as the process default, and apply Cairo font options to a Pango context. The native calls
 * receive raw handles taken from the binding objects.
 */
namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    static class CarioContextHelper {
        public static Pango.Context CreateContext(Cairo.Context cairo) {
            return Pango.CairoHelper.CreateContext(cairo);
        }

        public static cairo_font_type_t GetFontMapDefaultType() {
            return PangoCairoSharpNativeMethods.pango_cairo_font_map_get_font_type(PangoCairoSharpNativeMethods.pango_cairo_font_map_get_default());
        }

        public static Pango.FontMap CreateFontMap(cairo_font_type_t fontType) {
            // Passing true tells GLib# that the wrapper takes over the reference the native
            // constructor returned.
            return (Pango.FontMap)GLib.Object.GetObject(PangoCairoSharpNativeMethods.pango_cairo_font_map_new_for_font_type(fontType), true);
        }

        public static void SetFontMapDefault(Pango.FontMap fontMap) {
            PangoCairoSharpNativeMethods.pango_cairo_font_map_set_default(fontMap.Handle);
        }

        public static void SetFontOptions(Pango.Context context, Cairo.FontOptions options) {
            PangoCairoSharpNativeMethods.pango_cairo_context_set_font_options(context.Handle, options.Handle);
        }
    }
}
