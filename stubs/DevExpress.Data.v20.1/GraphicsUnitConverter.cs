// Stand-in for the printing host's unit converter (DevExpress.Data): converts a value from one dpi to another,
// written from the drawing engine's reflection calls (Internal/GraphicsUnitConverter.cs).
using System.Drawing;

namespace DevExpress.XtraPrinting {
    public static class GraphicsUnitConverter {
        public static float Convert(float val, float fromDpi, float toDpi) {
            return val * toDpi / fromDpi;
        }

        public static SizeF Convert(SizeF val, float fromDpi, float toDpi) {
            return new SizeF(Convert(val.Width, fromDpi, toDpi), Convert(val.Height, fromDpi, toDpi));
        }
    }
}
