// Stand-in for Unity's built-in components and assets. Nothing is drawn or heard: what would be is
// kept as state, and a sound started is reported to the host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Camera and Canvas have no members in this stub, unlike Unity's, which carry projection and
    /// render settings.
    /// </summary>
    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }

    public class Material : Object { }

    public class TextAsset : Object { }

    public class AudioClip : Object { }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        /// <summary>
        /// Only the size is kept and no pixel data exists, unlike Unity's Texture2D, which
        /// allocates pixels for this size.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public float pixelsPerUnit = 100;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>A clip as the scene gives it: at its end it leaves objects shown or hidden and sends
    /// its animation event as a message.</summary>
    public class AnimationClip : Object
    {
        public float length;
        public readonly Dictionary<GameObject, bool> activeAtEnd = new Dictionary<GameObject, bool>();
        public string endEvent;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private AnimationClip playing;
        private float played;

        /// <summary>The last trigger set.</summary>
        public string trigger;

        /// <summary>The clip a trigger plays, where the scene gives one.</summary>
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public void SetTrigger(string name)
        {
            trigger = name;
            if (clips.TryGetValue(name, out AnimationClip clip))
            {
                playing = clip;
                played = 0;
            }
        }

        /// <summary>Plays on in scaled time, while enabled; the engine calls it each frame.</summary>
        internal void Advance(float deltaTime)
        {
            if (playing == null || (played += deltaTime) < playing.length)
                return;
            AnimationClip ended = playing;
            playing = null;
            foreach (KeyValuePair<GameObject, bool> state in ended.activeAtEnd)
                state.Key.SetActive(state.Value);
            if (ended.endEvent != null)
                gameObject.SendMessage(ended.endEvent);
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Engine.Report("sound", clip?.name);
        }

        public void PlayDelayed(float delay)
        {
            isPlaying = true;
            Engine.Report("sound", clip?.name + " in " + delay + " s");
        }

        public void PlayOneShot(AudioClip clip) => Engine.Report("sound", clip?.name);

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;
    }

    public static class Gizmos
    {
        public static readonly List<(Vector3 center, float radius)> spheres = new List<(Vector3, float)>();
        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3, Vector3)>();

        /// <summary>
        /// These calls only append to the lists and draw nothing, unlike Unity, where Gizmos draws
        /// the shapes in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) => spheres.Add((center, radius));
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to));
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual (Vector2 min, Vector2 max) Bounds() => (Vector2.zero, Vector2.zero);

        internal bool Overlaps(Collider2D other)
        {
            (Vector2 min, Vector2 max) a = Bounds(), b = other.Bounds();
            return a.min.x < a.max.x && a.min.y < a.max.y && b.min.x < b.max.x && b.min.y < b.max.y
                && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override (Vector2 min, Vector2 max) Bounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 center = transform.position + Vector3.Scale(offset, scale);
            Vector2 half = new Vector2(Mathf.Abs(size.x * scale.x) / 2, Mathf.Abs(size.y * scale.y) / 2);
            return (center - half, center + half);
        }
    }

    public class Collision2D
    {
        private readonly Collider2D other;

        public GameObject gameObject => other.gameObject;

        internal Collision2D(Collider2D other) => this.other = other;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The nearest enabled collider on the mask's layers along the ray; one the ray
        /// starts in is hit at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D nearest = new RaycastHit2D();
            foreach (Collider2D collider in Engine.Colliders())
            {
                if ((layerMask & 1 << collider.gameObject.layer) == 0)
                    continue;
                (Vector2 min, Vector2 max) = collider.Bounds();
                float enter = 0, exit = distance;
                if (!slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit) || !slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit))
                    continue;
                if (nearest.collider == null || enter < nearest.distance)
                    nearest = new RaycastHit2D { collider = collider, distance = enter };
            }
            return nearest;
        }

        private static bool slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0)
                return origin >= min && origin <= max;
            // Distances here are in multiples of direction, which this stub does not normalize,
            // unlike Unity: with origin 0 and direction (2, 0), a box starting at x 4 is reported
            // at distance 2, and a distance of 3 reaches 6 world units.
            float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
            enter = System.Math.Max(enter, System.Math.Min(t1, t2));
            exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "snakes" };

        public static int NameToLayer(string layerName) => System.Array.IndexOf(layers, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                if (NameToLayer(layerName) >= 0)
                    mask |= 1 << NameToLayer(layerName);
            }
            return mask;
        }
    }
}
