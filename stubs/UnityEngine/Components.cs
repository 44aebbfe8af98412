// Stand-in for Unity's sound, effect, render and 2D physics components (Unity engine): AudioSource,
// ParticleSystem, Renderer and its kinds, CanvasGroup, Canvas, Rigidbody2D, Collision2D. Nothing is
// played, drawn or simulated: they keep the values the scripts set as plain state (public fields
// where Unity serializes the value, so data and Instantiate carry them).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;

        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        // As in Unity, reading material gives the renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (ReferenceEquals(m_Material, null) || !m_Material.name.EndsWith(" (Instance)", System.StringComparison.Ordinal))
                {
                    m_Material = ReferenceEquals(m_Material, null) ? new Material() : new Material(m_Material);
                    m_Material.name += " (Instance)";
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        // Seen by a camera: here, shown (active and enabled).
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collision2D
    {
    }
}
