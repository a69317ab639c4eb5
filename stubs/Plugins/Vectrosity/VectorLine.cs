// Stand-in for Vectrosity's VectorLine: a line through points with a colour and width, kept on its own GameObject (nothing is rendered).
using UnityEngine;

namespace Vectrosity {
    public class VectorLine {
        public static int vectorLayer3D;
        public static Camera cam3D;

        public GameObject vectorObject;
        public Vector3[] points3;
        public Color color;
        public Material material;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public float textureScale;

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins) {
            vectorObject = new GameObject("Vector " + name);
            points3 = points;
            this.color = color;
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }

        public static void SetCamera3D(Camera camera) {
            cam3D = camera;
        }

        // Puts the line on the 3D vector layer, where the 3D camera draws it.
        public void Draw3D() {
            vectorObject.layer = vectorLayer3D;
        }

        public void SetColor(Color color) {
            this.color = color;
        }

        public void SetTextureScale(Transform transform, float scale) {
            textureScale = scale;
        }
    }
}
