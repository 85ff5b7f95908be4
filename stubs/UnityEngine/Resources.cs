// Part of the stand-in of the Unity engine: Resources (text assets beside the program, blank placeholders otherwise),
// AsyncOperation, and SceneManager with the scene builders the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Reset() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>A TextAsset reads Resources/&lt;path&gt;.json, .txt or .bytes beside the program (null when absent);
        /// any other asset loads as a blank placeholder named after the path's last part (a GameObject one is a template
        /// outside the scene, not found nor updated; its clones are ordinary objects).</summary>
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var hit)) return hit;
            var baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var file = new[] { ".json", ".txt", ".bytes" }.Select(e => baseName + e).FirstOrDefault(File.Exists);
            var last = path.Split('/').Last();
            Object asset;
            if (file != null && type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllBytes(file));
            else if (type == typeof(TextAsset)) return null;
            else if (type == typeof(Object) || type == typeof(GameObject)) asset = new GameObject(last, true);
            else if (typeof(Component).IsAssignableFrom(type)) asset = new GameObject(last, true).AddComponent(type);
            else asset = (Object)Activator.CreateInstance(type);
            asset.name = last;
            return cache[(path, type)] = asset;
        }

        public static ResourceRequest LoadAsync(string path, Type type)
            => new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1 };

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(AsyncOperation op, string name)> pending = new List<(AsyncOperation, string)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };

        /// <summary>Stand-in entry for the host: the builder creates the scene's root objects; buildIndex = registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " is not registered."); return; }
            LoadScene(scenes[sceneBuildIndex].name);
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad (OnDestroy runs now), then runs the scene's builder.</summary>
        public static void LoadScene(string sceneName)
        {
            int i = scenes.FindIndex(s => s.name == sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered; loading an empty scene.");
            foreach (var g in Engine.objects.ToArray()) if (g.transform.parentT is null && !g.keep) Object.Destroy(g);
            Engine.FlushDestroy();
            active = new Scene { name = sceneName, buildIndex = i };
            if (i >= 0) EngineLoop.BuildScene(scenes[i].build);
        }

        /// <summary>Loads on a later frame: progress stays 0.9 while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add((op, sceneName));
            return op;
        }

        internal static void ProcessAsync()
        {
            foreach (var p in pending.ToArray())
            {
                p.op.progress = 0.9f;
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                LoadScene(p.name);
                p.op.progress = 1; p.op.isDone = true;
            }
        }

        internal static void Reset()
        {
            scenes.Clear(); pending.Clear();
            active = new Scene { name = "", buildIndex = -1 };
        }
    }
}
