// Part of the stand-in of the Unity engine: Input set by the host/tests, and 2D colliders (Physics2D.Raycast, trigger messages).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    /// <summary>State the host or a test sets; one-frame parts (key/button down and up, touches) clear at the end of a frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static bool mouseHeld, mouseDown, mouseUp;
        static Touch[] current = new Touch[0];

        /// <summary>GetKeyDown is true until the end of the next frame, GetKeyUp during the frame after.</summary>
        public static void PressKey(KeyCode key) => down.Add(key);
        /// <summary>Moves the mouse; a change of held makes GetMouseButtonDown/Up(0) true until the end of the next frame.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            if (held && !mouseHeld) mouseDown = true;
            if (!held && mouseHeld) mouseUp = true;
            mouseHeld = held;
        }
        /// <summary>The touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches) => current = touches ?? new Touch[0];
        public static void SetButton(string buttonName, bool pressed) { if (pressed) buttons.Add(buttonName); else buttons.Remove(buttonName); }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        public static int touchCount => current.Length;
        public static Touch[] touches => current.ToArray();
        public static Touch GetTouch(int index) => current[index];
        public static float GetAxisRaw(string axisName) => 0; // no joystick or axis device
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);

        internal static void EndFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
            mouseDown = mouseUp = false;
            current = new Touch[0];
        }
        internal static void Reset()
        {
            down.Clear(); up.Clear(); buttons.Clear();
            mouseHeld = mouseDown = mouseUp = false;
            mousePosition = Vector3.zero;
            current = new Touch[0];
        }
    }

    /// <summary>An axis-aligned box: centre transform.position + offset, size scaled by lossyScale (rotation ignored).</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public bool isTrigger { get; set; }

        internal bool Contains(Vector2 p, out float z)
        {
            var c = transform.position; var s = transform.lossyScale;
            z = c.z;
            return System.Math.Abs(p.x - c.x - offset.x) <= System.Math.Abs(size.x * s.x) / 2
                && System.Math.Abs(p.y - c.y - offset.y) <= System.Math.Abs(size.y * s.y) / 2;
        }
        internal bool Overlaps(Collider2D o)
        {
            Vector3 a = transform.position, b = o.transform.position, sa = transform.lossyScale, sb = o.transform.lossyScale;
            return System.Math.Abs(a.x + offset.x - b.x - o.offset.x) < (System.Math.Abs(size.x * sa.x) + System.Math.Abs(o.size.x * sb.x)) / 2
                && System.Math.Abs(a.y + offset.y - b.y - o.offset.y) < (System.Math.Abs(size.y * sa.y) + System.Math.Abs(o.size.y * sb.y)) / 2;
        }
    }

    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.FindAll(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();

        /// <summary>A point query at origin (the only form the game uses): the collider there nearest the camera (lowest z),
        /// ties to the most recently created.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null; float bestZ = 0;
            foreach (var c in Colliders())
                if (c.Contains(origin, out var z) && (best == null || z < bestZ || (z == bestZ && c.id > best.id))) { best = c; bestZ = z; }
            return new RaycastHit2D { collider = best, point = best != null ? origin : Vector2.zero };
        }

        /// <summary>Each frame: OnTriggerEnter2D/Stay2D/Exit2D between overlapping active enabled colliders, to both objects.</summary>
        internal static void Step()
        {
            var list = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                    if (list[i].gameObject != list[j].gameObject && list[i].Overlaps(list[j])) now.Add((list[i], list[j]));
            foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var p in touching) if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
            touching = now;
        }
        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            if (p.a) foreach (var m in p.a.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (m) Engine.Call(m, message, p.b);
            if (p.b) foreach (var m in p.b.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (m) Engine.Call(m, message, p.a);
        }
        internal static void Reset() => touching.Clear();
    }
}
