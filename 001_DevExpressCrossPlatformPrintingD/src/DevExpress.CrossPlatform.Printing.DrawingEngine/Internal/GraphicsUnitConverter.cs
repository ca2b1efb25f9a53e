/*
 * Forwards float and SizeF DPI conversions by reflection to a type found by name in
 * ImplementHelper.DataAssembly. The Type is resolved on first use and cached in a static field.
 */
using System;
using System.Drawing;
using System.Reflection;

namespace DevExpress.XtraPrinting.NativeWrappers {
    static class GraphicsUnitConverter {
        static Type graphicsUnitConverterType;
        static Type GraphicsUnitConverterType {
            get {
                // If GetType finds nothing, null is stored, and the next call looks again.
                if(graphicsUnitConverterType == null) {
                    graphicsUnitConverterType = ImplementHelper.DataAssembly.GetType("DevExpress.XtraPrinting.GraphicsUnitConverter");
                }
                return graphicsUnitConverterType;
            }
        }

        public static float Convert(float val, float fromDpi, float toDpi) {
            // The exact parameter-type array picks the float overload of Convert over the SizeF
            // one; the method is invoked with a null target, so it must be static.
            return (float)GraphicsUnitConverterType.GetMethod("Convert", new Type[] { typeof(float), typeof(float), typeof(float) }).Invoke(null, new object[] { val, fromDpi, toDpi });
        }

        public static SizeF Convert(SizeF val, float fromDpi, float toDpi) {
            // Same lookup as the float overload, but matched on SizeF; the boxed SizeF is unboxed
            // on return.
            return (SizeF)GraphicsUnitConverterType.GetMethod("Convert", new Type[] { typeof(SizeF), typeof(float), typeof(float) }).Invoke(null, new object[] { val, fromDpi, toDpi });
        }
    }
}
