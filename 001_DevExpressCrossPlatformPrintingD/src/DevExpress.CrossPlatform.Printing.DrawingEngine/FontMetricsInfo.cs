/*
 * Immutable ascent, descent and height triple, set once by the constructor and then only readable.
 */
namespace DevExpress.CrossPlatform.Printing.DrawingEngine {
    struct FontMetricsInfo {
        public float Ascent { get; }
        public float Descent { get; }
        public float Height { get; }

        public FontMetricsInfo(float ascent, float descent, float height) {
            Ascent = ascent;
            Descent = descent;
            Height = height;
        }
    }
}
