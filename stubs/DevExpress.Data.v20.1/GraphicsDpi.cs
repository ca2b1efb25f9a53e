// Stand-in for the printing host's unit helper (DevExpress.Data): the dots per inch of each GraphicsUnit,
// written from the drawing engine's reflection call (Internal/GraphicsDpi.cs).
using System.Drawing;

namespace DevExpress.XtraPrinting {
    public static class GraphicsDpi {
        public static float UnitToDpiI(GraphicsUnit unit) {
            switch(unit) {
                case GraphicsUnit.Inch:
                    return 1f;
                case GraphicsUnit.Document:
                    return 300f;
                case GraphicsUnit.Millimeter:
                    return 25.4f;
                case GraphicsUnit.Point:
                    return 72f;
            }
            return 96f;
        }
    }
}
