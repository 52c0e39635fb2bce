// Stand-in for the game engine (UnityEngine and UnityEngine.UI): objects with their components and
// transform trees, copying and destroying, the 2D physics that moves bodies and blocks sight, the
// image-loading call, input and time. Nothing is drawn.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnhollowerBaseLib;

namespace UnityEngine
{
    public class Object : Il2CppObjectBase
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        public virtual string name { get; set; }
        internal bool destroyed;
        internal virtual bool IsDestroyed => destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.IsDestroyed, bNull = b is null || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        /// <summary>
        /// Copies the GameObject behind the original with its children and components; references
        /// into the copied tree are pointed at the copy's parts, as the engine does.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = CloneTree(source, map);
            if (parent == null) copy.transform.localPosition = source.transform.position;
            copy.transform.SetParent(parent, false);
            foreach (Object clone in map.Values.ToList())
                for (Type type = clone.GetType(); clone is Component && type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(clone) is Object value && map.TryGetValue(value, out Object copied))
                            field.SetValue(clone, copied);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private and non-serialized ones too, and
                // leaves lists and arrays shared with the original, where Unity copies serialized
                // data only; no Awake or OnEnable runs on the copy.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame; here it acts at once, like
        /// DestroyImmediate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Destroy(Object obj) => DestroyImmediate(obj);

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                    DestroyImmediate(child.gameObject);
                foreach (Component component in gameObject.components.ToList())
                    component.GetType().GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
                gameObject.transform.SetParent(null);
                Live.Remove(gameObject);
            }
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (obj is not null) obj.destroyed = true;
        }

        public static Il2CppArrayBase<T> FindObjectsOfType<T>() where T : Object =>
            new Il2CppReferenceArray<T>(Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray());

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Live.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Unlike Unity, a path with slashes is not followed: the name must match a GameObject's
        /// whole name.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool IsDestroyed => destroyed || gameObject.destroyed;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// Unity's parameterless GetComponentInChildren skips inactive objects; this one includes
        /// them.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(true).FirstOrDefault();

        public Il2CppArrayBase<T> GetComponentsInChildren<T>(bool includeInactive) =>
            new Il2CppReferenceArray<T>(transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).OfType<T>().ToArray());

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent => parentTransform;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Only the parent's position is added; Unity would also apply the parents' rotation
            // and scale.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        internal IEnumerable<Transform> Walk() => new[] { this }.Concat(children.SelectMany(c => c.Walk()));
    }

    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }

    public class Material
    {
        public Color color = Color.white;
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string property, Color value) => colors[property] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum TextureFormat { ARGB32 }

    public class Texture2D : Object
    {
        public int width, height;
        /// <summary>
        /// Format and mipChain are ignored and no pixels are kept, only the size.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }

    /// <summary>The engine's icall behind ImageConversion.LoadImage: reads the size from the PNG header.</summary>
    internal static class ImageConversion
    {
        internal static bool LoadImage(IntPtr tex, IntPtr data, bool markNonReadable)
        {
            var texture = Il2CppObjectBase.FromPointer<Texture2D>(tex);
            byte[] png = Il2CppObjectBase.FromPointer<Il2CppStructArray<byte>>(data).ToArray();
            // Unlike Unity, which decodes PNG and JPG pixels, only a PNG is accepted and just the
            // IHDR width and height are read, big-endian at bytes 16 and 20; markNonReadable is
            // ignored.
            if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return false;
            texture.width = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16));
            texture.height = BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20));
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour { public bool isTrigger; }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>Whether the segment from a to b passes through the box (slab test).</summary>
        internal bool Crosses(Vector2 a, Vector2 b)
        {
            Vector2 centre = transform.position;
            float enter = 0f, exit = 1f;
            for (int i = 0; i < 2; i++)
            {
                float delta = b[i] - a[i], low = centre[i] - size[i] / 2, high = centre[i] + size[i] / 2;
                if (Math.Abs(delta) < 1e-6f)
                {
                    if (a[i] < low || a[i] > high) return false;
                    continue;
                }
                float t0 = (low - a[i]) / delta, t1 = (high - a[i]) / delta;
                enter = Math.Max(enter, Math.Min(t0, t1));
                exit = Math.Min(exit, Math.Max(t0, t1));
            }
            return enter <= exit;
        }
    }

    public static class Physics2D
    {
        /// <summary>One physics step: each active body moves by its velocity.</summary>
        public static void Simulate(float step)
        {
            // Unlike Unity, there is no gravity, gravityScale or collision: each body on an active
            // GameObject moves by velocity × step, e.g. (3, 0) × 0.02 = 0.06 along x.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                body.transform.position += (Vector3)(body.velocity * step);
        }

        internal static bool AnyBoxBetween(Vector2 from, Vector2 to, int layerMask) =>
            Object.FindObjectsOfType<BoxCollider2D>().Any(c => c.enabled && !c.isTrigger && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Crosses(from, to));
    }

    public static class LayerMask
    {
        private static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Players", "Ship", "Objects" };
        public static int NameToLayer(string name) => Array.IndexOf(Layers, name);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
    }

    public enum KeyCode { Q }

    public static class Input
    {
        /// <summary>The keys pressed in this frame; the host's loop fills it.</summary>
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
    }

    public static class Time
    {
        /// <summary>
        /// In Unity, Time.deltaTime is read-only and set by the engine each frame; here it is a
        /// field the caller assigns.
        /// </summary>
        public static float deltaTime = 1f / 60f;
        public static float fixedDeltaTime = 0.02f;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        /// <summary>
        /// Unity throws for an index other than 0 or 1; here every index but 0 gives y.
        /// </summary>
        public float this[int index] => index == 0 ? x : y;
        public float magnitude => MathF.Sqrt(x * x + y * y);
        /// <summary>
        /// Unity returns zero below a small magnitude threshold; here only an exact zero length
        /// does.
        /// </summary>
        public Vector2 normalized => magnitude > 0f ? this / magnitude : zero;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0f) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}

namespace UnityEngine.UI
{
    public class Button
    {
        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action listener) => listeners.Add(listener);
            public void Invoke() => listeners.ToList().ForEach(listener => listener());
        }
    }
}
