/*
 * Declares P/Invoke entry points into Pango and PangoCairo under their Windows DLL names. Off
 * Windows, a module initializer maps those names to Unix shared-object names for the GLib, Cairo
 * and Pango binding assemblies and for this assembly, before any import is used. The helper,
 * extension, attribute and glyph-iterator classes call these entries with raw handles taken from
 * the binding objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    static class PangoCairoSharpNativeMethods {
        /// <summary>
        /// These constants serve both as DllImport names and as keys of the Unix map, so imports
        /// and mapping stay in step.
        /// </summary>
        const string PangoLibrary = "libpango-1.0-0.dll";
        const string PangoCairoLibrary = "libpangocairo-1.0-0.dll";

        /// <summary>
        /// Keys are the Windows names the imports use and values are the sonames to load instead; a
        /// name missing here makes the resolver return zero, which leaves the runtime's default
        /// probing in charge.
        /// </summary>
        static readonly Dictionary<string, string> unixLibraryNames = new Dictionary<string, string> {
            { "libglib-2.0-0.dll", "libglib-2.0.so.0" },
            { "libgobject-2.0-0.dll", "libgobject-2.0.so.0" },
            { PangoLibrary, "libpango-1.0.so.0" },
            { PangoCairoLibrary, "libpangocairo-1.0.so.0" },
            { "libcairo-2.dll", "libcairo.so.2" }
        };

        // The bindings import the Windows library names: on other systems they are mapped to the shared objects,
        // and the native PangoCairoFcFont type is made known as Pango.Font, so that fonts of a context or an analysis can be read.
        [ModuleInitializer]
        internal static void Initialize() {
            // The early return on Windows skips both the resolvers and the GType registration.
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return;
            // Each assembly resolves its own DllImports, so every binding assembly needs the
            // resolver; SetDllImportResolver throws if an assembly already has one.
            Assembly[] assemblies = { typeof(GLib.Object).Assembly, typeof(Cairo.Context).Assembly, typeof(Pango.Layout).Assembly, typeof(PangoCairoSharpNativeMethods).Assembly };
            foreach(Assembly assembly in assemblies)
                NativeLibrary.SetDllImportResolver(assembly, ResolveLibrary);
            // This call into libpangocairo itself goes through the resolver, so it has to come
            // after the loop.
            GLib.GType.Register(new GLib.GType(pango_cairo_fc_font_get_type()), typeof(Pango.Font));
        }

        static IntPtr ResolveLibrary(string libraryName, Assembly assembly, DllImportSearchPath? searchPath) {
            // NativeLibrary.Load throws when the shared object cannot be found, rather than
            // returning zero.
            if(unixLibraryNames.TryGetValue(libraryName, out string unixName))
                return NativeLibrary.Load(unixName, assembly, searchPath);
            return IntPtr.Zero;
        }

        /// <summary>
        /// EntryPoint binds the C symbol pango_version to a differently cased managed name; Pango
        /// encodes its version the same way PangoVersionEncode does.
        /// </summary>
        [DllImport(PangoLibrary, EntryPoint = "pango_version")]
        public static extern int Pango_version();

        [DllImport(PangoCairoLibrary)]
        static extern IntPtr pango_cairo_fc_font_get_type();

        [DllImport(PangoLibrary)]
        internal static extern void pango_layout_set_line_spacing(IntPtr layout, float factor);

        [DllImport(PangoLibrary)]
        internal static extern int pango_font_metrics_get_height(IntPtr metrics);

        [DllImport(PangoLibrary)]
        internal static extern IntPtr pango_attr_insert_hyphens_new(bool insertHyphens);

        /// <summary>
        /// Each native bool return is marshalled as a 4-byte value, matching gboolean; iter must
        /// point to caller-allocated storage the size of PangoGlyphItemIter.
        /// </summary>
        [DllImport(PangoLibrary)]
        internal static extern bool pango_glyph_item_iter_init_start(IntPtr iter, IntPtr glyphItem, IntPtr text);

        [DllImport(PangoLibrary)]
        internal static extern bool pango_glyph_item_iter_init_end(IntPtr iter, IntPtr glyphItem, IntPtr text);

        [DllImport(PangoLibrary)]
        internal static extern bool pango_glyph_item_iter_next_cluster(IntPtr iter);

        [DllImport(PangoLibrary)]
        internal static extern bool pango_glyph_item_iter_prev_cluster(IntPtr iter);

        [DllImport(PangoCairoLibrary)]
        internal static extern void pango_cairo_context_set_font_options(IntPtr context, IntPtr options);

        [DllImport(PangoCairoLibrary)]
        internal static extern IntPtr pango_cairo_font_map_get_default();

        [DllImport(PangoCairoLibrary)]
        internal static extern void pango_cairo_font_map_set_default(IntPtr fontMap);

        /// <summary>
        /// The returned font map carries a reference the caller owns, which is why CreateFontMap
        /// wraps it with ownership.
        /// </summary>
        [DllImport(PangoCairoLibrary)]
        internal static extern IntPtr pango_cairo_font_map_new_for_font_type(cairo_font_type_t fontType);

        [DllImport(PangoCairoLibrary)]
        internal static extern cairo_font_type_t pango_cairo_font_map_get_font_type(IntPtr fontMap);
    }
}
