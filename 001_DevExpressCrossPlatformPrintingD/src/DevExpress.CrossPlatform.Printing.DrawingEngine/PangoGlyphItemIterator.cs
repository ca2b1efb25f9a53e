/*
 * Walks the clusters of one shaped glyph item through Pango's native glyph-item iterator. The
 * iterator, a copy of the glyph item and a NUL-terminated UTF-8 copy of the text all live in
 * unmanaged memory. InitStart or InitEnd must run before NextCluster or PrevCluster. After every
 * native call the iterator is copied back, so the Start and End properties describe the current
 * cluster until Dispose frees the memory.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    // A PangoGlyphItemIter kept in native memory, with the glyph item and the UTF-8 text it walks through.
    class PangoGlyphItemIterator : IDisposable {
        /// <summary>
        /// Field order and types must match the native PangoGlyphItemIter exactly, because the
        /// block is read back with PtrToStructure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct GlyphItemIter {
            public IntPtr glyph_item;
            public IntPtr text;
            public int start_glyph;
            public int start_index;
            public int start_char;
            public int end_glyph;
            public int end_index;
            public int end_char;
        }

        /// <summary>
        /// Mirrors PangoGlyphItem; only item and glyphs are written, so the offsets stay zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct GlyphItem {
            public IntPtr item;
            public IntPtr glyphs;
            public int y_offset;
            public int start_x_offset;
            public int end_x_offset;
        }

        readonly IntPtr iter = Marshal.AllocHGlobal(Marshal.SizeOf<GlyphItemIter>());
        readonly IntPtr glyphItem = Marshal.AllocHGlobal(Marshal.SizeOf<GlyphItem>());
        /// <summary>
        /// Starts as IntPtr.Zero; FreeHGlobal ignores zero, so the first SetGlyphItem and a Dispose
        /// without any init both work.
        /// </summary>
        IntPtr text;
        GlyphItemIter current;

        public int StartGlyph => current.start_glyph;
        public int EndGlyph => current.end_glyph;
        /// <summary>
        /// Index values are byte offsets into the UTF-8 text and Char values count characters, so a
        /// cluster holding "é" advances the index by 2 but the char by 1.
        /// </summary>
        public int StartIndex => current.start_index;
        public int EndIndex => current.end_index;
        public int StartChar => current.start_char;
        public int EndChar => current.end_char;

        public bool InitStart(Pango.GlyphItem item, string text) {
            SetGlyphItem(item, text);
            return Update(PangoCairoSharpNativeMethods.pango_glyph_item_iter_init_start(iter, glyphItem, this.text));
        }
        public bool InitEnd(Pango.GlyphItem item, string text) {
            SetGlyphItem(item, text);
            return Update(PangoCairoSharpNativeMethods.pango_glyph_item_iter_init_end(iter, glyphItem, this.text));
        }
        public bool NextCluster() {
            return Update(PangoCairoSharpNativeMethods.pango_glyph_item_iter_next_cluster(iter));
        }
        public bool PrevCluster() {
            return Update(PangoCairoSharpNativeMethods.pango_glyph_item_iter_prev_cluster(iter));
        }

        void SetGlyphItem(Pango.GlyphItem item, string text) {
            // Only handles are copied, so the Pango.GlyphItem must stay alive while iterating;
            // false skips freeing old contents, which own nothing.
            Marshal.StructureToPtr(new GlyphItem { item = item.Item.Handle, glyphs = item.Glyphs.Handle }, glyphItem, false);
            Marshal.FreeHGlobal(this.text);
            // The appended "\0" terminates the C string; the text must be the one the item was
            // itemized from, since the item's offsets index into it.
            byte[] bytes = Encoding.UTF8.GetBytes(text + "\0");
            this.text = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, this.text, bytes.Length);
        }
        bool Update(bool result) {
            // The iterator state lives in native memory, so it is re-read after each native call
            // to keep the properties current.
            current = Marshal.PtrToStructure<GlyphItemIter>(iter);
            return result;
        }

        /// <summary>
        /// There is no finalizer, so the three blocks are released only here.
        /// </summary>
        public void Dispose() {
            Marshal.FreeHGlobal(iter);
            Marshal.FreeHGlobal(glyphItem);
            Marshal.FreeHGlobal(text);
        }
    }
}
