/*
 * Wraps Pango's native insert-hyphens attribute constructor so the flag comes back as a managed
 * Pango.Attribute.
 */
namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    static class AttrInsertHyphens {
        public static Pango.Attribute Create(bool insertHyphens) {
            return Pango.Attribute.GetAttribute(PangoCairoSharpNativeMethods.pango_attr_insert_hyphens_new(insertHyphens));
        }
    }
}
