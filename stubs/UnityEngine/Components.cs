// Stand-in for Unity's engine: the built-in components and assets the scripts use (physics bodies and box
// colliders, renderers, materials, particles, audio, animator, camera, canvas group) and the immediate-mode GUI.
// Nothing is drawn or simulated: each keeps the state it is given; contacts are tested in EngineHost.cs.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        // There is no physics simulation here, so the force moves nothing.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        // The box tested for contacts: centre and full size in world space.
        internal virtual void Box(out Vector3 centre, out Vector3 size)
        {
            centre = transform.position;
            size = transform.localScale;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override void Box(out Vector3 centre, out Vector3 boxSize)
        {
            centre = transform.position + center;
            Vector3 s = transform.localScale;
            boxSize = new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), System.Math.Abs(size.z * s.z));
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material assigned;
        bool own;

        // The first read gives this renderer its own copy of the material, so changing it changes no other renderer.
        public Material material
        {
            get
            {
                if (!own)
                {
                    assigned = assigned is null ? new Material() : new Material(assigned) { name = assigned.name + " (Instance)" };
                    own = true;
                }
                return assigned;
            }
            set { assigned = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        public AudioClip lastPlayedClip { get; private set; }
        public void Play() => lastPlayedClip = clip;
    }

    public class Animator : Behaviour
    {
        public string currentState { get; private set; }
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object.
        public static Camera main => EngineCore.LiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy);

        // A plain mapping: offset from the camera in units of 10, centred on 0.5; z is the distance.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(0.5f + d.x / 10f, 0.5f + d.y / 10f, (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z));
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // The text of the last label drawn.
        public static string lastLabel { get; internal set; }
        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }
}
