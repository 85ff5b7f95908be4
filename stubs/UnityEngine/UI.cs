// Part of the stand-in of the Unity engine: UnityEngine.UI (plain property holders; Button.onClick invokes its listeners),
// Events, EventSystems, UI.Extensions (HorizontalScrollSnap, PaginationManager), Playables, Timeline, and the empty
// namespaces VikingCrew.Tidy, Framework.UI and AssetBundles.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        protected void InvokeAll(params object[] args)
        {
            foreach (var l in listeners.ToArray())
                try { l.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => InvokeAll();
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(arg0, arg1, arg2);
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
        protected virtual void OnDestroy() { }
    }

    /// <summary>current is the last enabled EventSystem, else a detached one (the scene always has one);
    /// no pointer is ever over a UI object.</summary>
    public class EventSystem : UIBehaviour
    {
        static EventSystem cur, fallback;
        public static EventSystem current
        {
            // Unlike Unity, where current is null while no EventSystem is enabled, this getter
            // never gives null: it makes the fallback on first need and keeps it.
            get => cur ? cur : fallback ??= new EventSystem();
            set => cur = value;
        }
        void OnEnable() => cur = this;
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>A click as the event system delivers it: only when active and interactable.</summary>
        public void Click() { if (isActiveAndInteractable) onClick.Invoke(); }
        bool isActiveAndInteractable => interactable && enabled && gameObject.activeInHierarchy;
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }

    public class VertexHelper
    {
        readonly List<UIVertex> stream = new List<UIVertex>();
        /// <summary>
        /// The stream is never filled in this stub, so output always comes back empty; Unity's
        /// VertexHelper hands out the triangles of the graphic's mesh.
        /// </summary>
        public void GetUIVertexStream(List<UIVertex> output) { output.Clear(); output.AddRange(stream); }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public static class DefaultControls
    {
        public struct Resources { public Sprite standard; }

        /// <summary>An "Image" object with a RectTransform and an Image (a root object until parented).</summary>
        public static GameObject CreateImage(Resources resources)
        {
            var go = new GameObject("Image", false, new RectTransform());
            go.AddComponent<Image>();
            return go;
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    /// <summary>Pages are the children of the ScrollRect's content on the same object (unbounded without one).</summary>
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int StartingScreen;
        public float transitionSpeed = 7.5f;
        public int CurrentPage { get; private set; }
        int Pages { get { var s = GetComponent<ScrollRect>(); return s != null && s.content != null ? s.content.childCount : int.MaxValue; } }
        void Start() => CurrentPage = StartingScreen;
        public void NextScreen() { if (CurrentPage < Pages - 1) CurrentPage++; }
    }

    public class PaginationManager : MonoBehaviour { }
}

namespace UnityEngine.Playables
{
    public struct PlayableGraph { }
    public struct Playable { }
    public interface IPlayableBehaviour { }
    public abstract class PlayableBehaviour : IPlayableBehaviour { }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        /// <summary>
        /// This stub ignores graph, template and inputCount and returns an empty value; Unity's
        /// Create adds a new playable to the graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) => new ScriptPlayable<T>();
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable();
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}

namespace UnityEngine.Timeline
{
    [Flags] public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16, All = 31 }
    public interface ITimelineClipAsset { ClipCaps clipCaps { get; } }
}

// A namespace reaches other assemblies only through a type in it: each holds one internal marker.
namespace VikingCrew.Tidy { internal static class NamespaceMarker { } }
namespace Framework.UI { internal static class NamespaceMarker { } }
namespace AssetBundles { internal static class NamespaceMarker { } }
