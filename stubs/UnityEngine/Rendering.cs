// Part of the stand-in for the Unity engine: renderer-side objects that keep the values set on them.
namespace UnityEngine {
    public class Shader : Object {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object {
        public Material(Shader shader) { name = shader.name; }

        public Material(Material source) {
            renderQueue = source.renderQueue;
            name = source.name;
        }

        public int renderQueue { get; set; } = 2000;
    }

    public class Mesh : Object {
    }

    public class Texture : Object {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture {
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        // Takes width and height from the PNG header (IHDR chunk).
        public bool LoadImage(byte[] data) {
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++) {
                if (data[i] != signature[i]) return false;
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R') return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        static int BigEndian(byte[] d, int at) {
            return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
        }
    }

    public class AudioClip : Object {
    }

    public class AnimationClip : Object {
        public float length { get; set; }
    }

    public class Animation : Behaviour {
        public AnimationClip clip { get; set; }

        public void Play() { }
    }

    public class Camera : Behaviour {
        public static Camera main {
            get {
                foreach (GameObject go in Host.objects) {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    public class Collider : Component {
        public bool enabled { get; set; } = true;
    }

    public class Renderer : Component {
        bool ownMaterial;

        public Material sharedMaterial { get; set; }

        // Like Unity: the first read makes this renderer's own copy of the shared material.
        public Material material {
            get {
                if (!ownMaterial && sharedMaterial != null) {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class ParticleSystem : Component {
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;

        // Nothing is drawn, so there is nothing to play or emit.
        public void Play() { }
        public void Play(bool withChildren) { }
        public void Emit(int count) { }
    }

    public class GUISkin : ScriptableObject {
    }
}
