// Part of the stand-in of the Unity engine: plain property holders for animation, audio, particles, rendering, camera and
// canvas, the asset types (Sprite, textures, clips), WWW (local files only), and no-op GUI/Gizmos/Graphics/Shader/Material.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string tag;
        public bool IsTag(string t) => tag == t;
    }

    /// <summary>Records the calls (Calls lists "SetTrigger Name", "SetBool Name True", "Play Name" ...).</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> Calls = new List<string>();
        AnimatorStateInfo currentState;
        public float speed { get; set; } = 1;
        public void SetTrigger(string name) => Calls.Add("SetTrigger " + name);
        public void SetBool(string name, bool value) => Calls.Add("SetBool " + name + " " + value);
        public void SetInteger(string name, int value) => Calls.Add("SetInteger " + name + " " + value);
        /// <summary>
        /// The state's tag becomes the name last passed to Play, so IsTag matches that name; in
        /// Unity a tag is set on the state in the controller.
        /// </summary>
        public void Play(string stateName) { Calls.Add("Play " + stateName); currentState.tag = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => currentState;
        /// <summary>
        /// Always false here; Unity reports whether the layer is blending between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) => false;
        public void Update(float deltaTime) { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float time { get; set; }
        public int timeSamples { get; set; }
        bool playing;
        float end;
        /// <summary>A play without loop ends after its clip's length (a source with no clip plays until stopped).</summary>
        public bool isPlaying => playing && (loop || clip == null || Time.realtimeSinceStartup < end);
        /// <summary>Also logs "audio: play Name" (the stand-in's speaker).</summary>
        public void Play()
        {
            playing = true; time = 0; end = Time.realtimeSinceStartup + (clip != null ? clip.length : 0);
            Debug.Log("audio: play " + name + (mute ? " (muted)" : ""));
        }
        public void Stop() { playing = false; time = 0; }
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public void AddTorque(Vector3 torque) { }
        public void WakeUp() { }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public Camera worldCamera { get; set; }
        public bool isRootCanvas
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent) if (t.GetComponent<Canvas>() != null) return false;
                return true;
            }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    /// <summary>Screen and world share units: ScreenToWorldPoint(p) = (p.x + x, p.y + y, p.z) with the camera at (x, y).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// With no enabled camera tagged MainCamera, this falls back to the first enabled camera,
        /// or null if there is none; Unity gives null when no camera is tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var o in Engine.FindAll(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3(p.x + c.x, p.y + c.y, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3(p.x - c.x, p.y - c.y, p.z); }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        internal byte[] encoded;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class ImageConversion
    {
        /// <summary>A texture read from an image file encodes as that file's bytes; a blank one as no pixels.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex) => tex.encoded ?? new byte[0];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// Rect and pivot are ignored, and the sprite takes the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    /// <summary>Completes at once: a file:// address gives a texture of that local file's image (blank, with an error,
    /// when there is no such file); any other address a blank texture and an error (no network).</summary>
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public override bool keepWaiting => false;
        public bool isDone => true;
        public string error => url.StartsWith("file://") && File.Exists(url.Substring("file://".Length)) ? null : "Cannot load " + url;
        public void Dispose() { }
        public Texture2D texture
        {
            get
            {
                var file = url.StartsWith("file://") ? url.Substring("file://".Length) : null;
                return new Texture2D { name = url, encoded = file != null && File.Exists(file) ? File.ReadAllBytes(file) : null };
            }
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader; Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
        public static void SetGlobalVector(int nameID, Vector4 value) { }
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader?.name; }
        public void SetFloat(string name, float value) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static void DragWindow() { }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Returns the rectangle unchanged and never calls func; Unity calls the window function to
        /// draw the window's contents.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) => screenRect;
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        /// <summary>
        /// Always false, since nothing is ever clicked; Unity returns true when the button is
        /// clicked.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
    }
}
