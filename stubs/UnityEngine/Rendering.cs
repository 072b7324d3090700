// Stand-in for Unity's rendering and animation components (Unity engine): Sprite, Texture2D, Material,
// MaterialPropertyBlock, Renderer, SpriteRenderer, LineRenderer, TrailRenderer, ParticleSystem, Animator,
// Camera. They hold the values set on them and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture = new Texture2D();
        public float pixelsPerUnit = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit, 0)); } }
        /// A blank sprite (the stand-in's placeholder for missing art).
        public static Sprite Blank(string name) { return new Sprite { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        public Material(Material source) { if (source != null) { color = source.color; foreach (var kv in source.m_values) m_values[kv.Key] = kv.Value; } }
        public Material() { }
        public void SetFloat(string name, float value) { m_values[name] = value; }
        public float GetFloat(string name) { object v; return m_values.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetColor(string name, Color value) { m_values[name] = value; }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> m_values = new Dictionary<int, object>();
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { m_values[nameID] = value; }
        public float GetFloat(int nameID) { object v; return m_values.TryGetValue(nameID, out v) ? (float)v : 0f; }
        internal void CopyFrom(MaterialPropertyBlock other) { m_values.Clear(); foreach (var kv in other.m_values) m_values[kv.Key] = kv.Value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        public int sortingOrder;
        MaterialPropertyBlock m_block = new MaterialPropertyBlock();
        /// <summary>
        /// The getter gives back the shared material itself, unlike Unity, where it makes a copy
        /// for this renderer on first use, so edits here reach every renderer that shares it.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(m_block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block.CopyFrom(properties); }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override Bounds bounds
        {
            get
            {
                var size = sprite == null ? Vector3.zero : sprite.bounds.size;
                // Rotation and the sprite's pivot are ignored, and the box is centred on the
                // transform's position. Unity's bounds enclose the rotated sprite around its
                // pivot.
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true;
        public int positionCount { get { return m_positions.Length; } set { Array.Resize(ref m_positions, value); } }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < m_positions.Length; i++) m_positions[i] = positions[i]; }
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_positions.Length);
            Array.Copy(m_positions, positions, n);
            return n;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f, widthMultiplier = 1f;
        public Gradient colorGradient = new Gradient();
        public Color startColor = Color.white, endColor = Color.white;
        public int ClearCount { get; private set; }
        /// <summary>
        /// This only counts the calls. Unity's Clear removes every point of the trail.
        /// </summary>
        public void Clear() { ClearCount++; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool playOnAwake = true;
        public int PlayCount { get; private set; }
        /// <summary>
        /// Unlike Unity, where Play() also plays child systems, this overload plays only this
        /// system. Stop() below likewise stops only this one.
        /// </summary>
        public void Play() { isPlaying = true; PlayCount++; }
        public void Play(bool withChildren) { Play(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(); }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { Stop(); if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(); }
        /// <summary>
        /// The body is empty, while Unity's Clear removes the living particles.
        /// </summary>
        public void Clear() { }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        // An animation event of a clip (the editor's animation data): when the clip starts (a trigger, or a
        // bool set true), the method is sent to the object's scripts after the delay.
        class ClipEvent { public string Clip, Method; public float Delay; public bool Once; }
        [NonSerialized] static readonly List<KeyValuePair<float, KeyValuePair<Animator, string>>> s_due = new List<KeyValuePair<float, KeyValuePair<Animator, string>>>();
        List<ClipEvent> m_events = new List<ClipEvent>();
        public AnimatorUpdateMode updateMode;
        public float speed = 1f;
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public readonly List<string> Triggers = new List<string>();
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();

        /// The stand-in's own: an animation event on a clip, as the editor's animation data would hold it.
        public void AddEvent(string clip, float delay, string method) { AddEvent(clip, delay, method, false); }
        /// once: the clip is reached only from the entry state (played once in the animator's life).
        public void AddEvent(string clip, float delay, string method, bool once) { m_events.Add(new ClipEvent { Clip = clip, Delay = delay, Method = method, Once = once }); }

        /// <summary>
        /// Ids come from string.GetHashCode, so they need not equal Unity's hashes, and where a
        /// runtime randomises string hashes they change from run to run.
        /// </summary>
        public static int StringToHash(string name) { int h = name.GetHashCode(); s_names[h] = name; return h; }
        static string Name(int id) { string n; return s_names.TryGetValue(id, out n) ? n : id.ToString(); }
        float Now { get { return updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time; } }

        void Play(string clip)
        {
            foreach (var e in m_events.ToList())
            {
                if (e.Clip != clip) continue;
                s_due.Add(new KeyValuePair<float, KeyValuePair<Animator, string>>(Now + e.Delay, new KeyValuePair<Animator, string>(this, e.Method)));
                if (e.Once) m_events.Remove(e);
            }
        }
        internal static void Tick()
        {
            foreach (var d in s_due.ToList())
            {
                var a = d.Value.Key;
                if (a == null) { s_due.Remove(d); continue; }
                if (d.Key > a.Now || !a.isActiveAndEnabled) continue;
                s_due.Remove(d);
                foreach (var mb in a.GetComponents<MonoBehaviour>()) UnityStub.Engine.Send(mb, d.Value.Value);
            }
        }

        public void SetBool(string name, bool value)
        {
            object old;
            bool was = Parameters.TryGetValue(name, out old) && (bool)old;
            Parameters[name] = value;
            if (value && !was) Play(name);
        }
        public void SetBool(int id, bool value) { SetBool(Name(id), value); }
        public bool GetBool(string name) { object v; return Parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetTrigger(string name) { Triggers.Add(name); Play(name); }
        public void SetTrigger(int id) { SetTrigger(Name(id)); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public Color backgroundColor = Color.black;
        public static Camera main
        {
            get
            {
                return UnityStub.Engine.LiveObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            // Every camera is treated as orthographic and unrotated here, even when orthographic
            // is false, unlike Unity, which also projects perspective and rotated cameras.
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return transform.position + new Vector3((p.x - 0.5f) * 2 * w, (p.y - 0.5f) * 2 * h, p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            var d = p - transform.position;
            return new Vector3(d.x / (2 * w) + 0.5f, d.y / (2 * h) + 0.5f, d.z);
        }
    }
}
