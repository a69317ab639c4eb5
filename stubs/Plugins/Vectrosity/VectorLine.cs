// Stand-in for Vectrosity's VectorLine: a line through points with a colour and width, kept on its own GameObject (nothing is rendered).
using UnityEngine;

namespace Vectrosity {
    public class VectorLine {
        public static int vectorLayer3D;

        public GameObject vectorObject;
        public Vector3[] points3;
        public Color color;
        public float lineWidth;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins) {
            vectorObject = new GameObject("Vector " + name);
            points3 = points;
            this.color = color;
            lineWidth = width;
        }

        // The camera that would draw 3D lines: nothing is rendered here.
        public static void SetCamera3D(Camera camera) {
        }

        // Puts the line on the 3D vector layer, where the 3D camera draws it.
        public void Draw3D() {
            vectorObject.layer = vectorLayer3D;
        }

        public void SetColor(Color color) {
            this.color = color;
        }

        // How often the material's texture repeats along the line: nothing is rendered here.
        public void SetTextureScale(Transform transform, float scale) {
        }
    }
}
