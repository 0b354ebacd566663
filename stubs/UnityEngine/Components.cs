// Stand-in for Unity's built-in components and assets (colliders, renderers, animation, camera, textures, GUI):
// they hold their values so the game's code runs and the screen printout can show them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 center, Vector3 size) { min = center - size / 2f; max = center + size / 2f; }
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // the axis-aligned box around a local box turned with the transform
        internal Bounds Box(Vector3 center, Vector3 size)
        {
            Vector3 s = Vector3.Scale(transform.lossyScale, size) / 2f;
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(s.x, 0, 0), ay = r * new Vector3(0, s.y, 0), az = r * new Vector3(0, 0, s.z);
            Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(transform.TransformPoint(center), e * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds WorldBounds() { return Box(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
        }
    }

    public class Rigidbody : Component { }

    public class Texture : Object
    {
        /// <summary>
        /// Width and height start at 64 whatever image is behind the texture, where Unity reports
        /// the texture's real pixel size.
        /// </summary>
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }

    /// <summary>Missing art loads as a blank texture.</summary>
    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored and only the texture's name is copied, where Unity builds
        /// the sprite from that part of the texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture != null ? texture.name : "" }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
    }

    public class Renderer : Component
    {
        Material m_Material;
        public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>Sound is not played: a clip is its name, and each one played is logged.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The position is ignored and nothing plays, where Unity creates a temporary audio source
        /// at that point for the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            Debug.Log("sound " + (clip != null ? clip.name : "(none)") + " volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>Holds its clips ("name:seconds" each) and the clip played last.</summary>
    public class Animation : Behaviour
    {
        public string clips = "";
        public string playing { get; private set; }
        public bool Play() { string[] all = clips.Split(','); return Play(all[0].Split(':')[0]); }
        /// <summary>
        /// Returns true for any name, even one not in clips, where Unity returns false when there
        /// is no clip of that name.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public void Stop() { playing = null; }
        public AnimationClip GetClip(string name)
        {
            foreach (string c in clips.Split(','))
            {
                string[] kv = c.Split(':');
                if (kv[0].Trim() == name) return new AnimationClip { name = name, length = kv.Length > 1 ? float.Parse(kv[1], System.Globalization.CultureInfo.InvariantCulture) : 1f };
            }
            return null;
        }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string playing { get; private set; }
        public void Play(string stateName) { playing = stateName; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        readonly Keyframe[] m_Keys;
        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys; }
        /// <summary>The value at time t, joined linearly between the keys.</summary>
        public float Evaluate(float t)
        {
            if (m_Keys.Length == 0) return t;
            if (t <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
                if (t <= m_Keys[i].time)
                {
                    Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                    // Straight-line blend between the two keys, while Unity eases between keys
                    // along their tangents, which this Keyframe constructor sets flat.
                    return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    /// <summary>Immediate-mode GUI: nothing is drawn.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
