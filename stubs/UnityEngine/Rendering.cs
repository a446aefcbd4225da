// Stand-in for the Unity engine: camera (orthographic mapping) and plain rendering holders (renderers,
// materials, sprites, textures, gradients, particle systems). Nothing is drawn.

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    var cam = go.GetComponent<Camera>();
                    if (!(cam is null) && cam.enabled) return cam;
                }
                return null;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                               c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f,
                               (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)), Vector3.forward);
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material => _material ??= new Material();
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public sealed class LineRenderer : Renderer
    {
        GradientAlphaKey[] _alphaKeys = new Gradient().alphaKeys;
        public Gradient colorGradient { get => new Gradient { alphaKeys = _alphaKeys }; set => _alphaKeys = value.alphaKeys; }   // a copy of its gradient, as Unity returns
        /// <summary>
        /// Positions are dropped in this stub, whereas Unity's LineRenderer keeps them.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    public sealed class TrailRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.White;
        public Texture mainTexture { get; set; }
        /// <summary>
        /// The offset is dropped here; Unity stores it on the material.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Ignores all three arguments and returns an empty Sprite; Unity's sprite keeps its
        /// texture, rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public struct GradientAlphaKey
    {
        /// <summary>
        /// Alpha and time are dropped, so every key is the default; Unity keeps both.
        /// </summary>
        public GradientAlphaKey(float alpha, float time) { }
    }

    public class Gradient
    {
        GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientAlphaKey[] alphaKeys   // a copy, as Unity returns
        {
            get => (GradientAlphaKey[])_alphaKeys.Clone();
            set => _alphaKeys = (GradientAlphaKey[])value.Clone();
        }
    }

    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}
