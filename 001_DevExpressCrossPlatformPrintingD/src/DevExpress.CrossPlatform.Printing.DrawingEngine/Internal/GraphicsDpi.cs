/*
 * Forwards unit-to-DPI lookups by reflection to a type found by name in
 * ImplementHelper.DataAssembly, caching the resolved Type after first use.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace DevExpress.XtraPrinting.NativeWrappers {
    static class GraphicsDpi {
        static Type graphicsDpiType;
        static Type GraphicsDpiType {
            get {
                if(graphicsDpiType == null) {
                    graphicsDpiType = ImplementHelper.DataAssembly.GetType("DevExpress.XtraPrinting.GraphicsDpi");
                }
                return graphicsDpiType;
            }
        }

        public static float UnitToDpiI(GraphicsUnit unit) {
            // The method is looked up again on each call and invoked with a null target, so it
            // must be static; the boxed result is unboxed to float.
            return (float)GraphicsDpiType.GetMethod("UnitToDpiI", new Type[] { typeof(GraphicsUnit) }).Invoke(null, new object[] { unit });
        }
    }
}
