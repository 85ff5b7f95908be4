/*
 * Attaches binders to the nearest data context up the transform hierarchy, or else to one shared
 * root context whose source is BindingManager. AddBinding hands the chosen context back through
 * its out parameter, and the caller passes that same context to RemoveBinding later. RemoveBinding
 * does nothing when the binding or the context is null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding
{
    public static partial class BindingUtility
    {
        /// <summary>
        /// Made on first use of Root and kept across scene loads, so binders with no data context
        /// in every scene share this one context.
        /// </summary>
        private static DataContext root;

        /// <summary>
        /// The context of binders with no data context above them: its source is BindingManager,
        /// so their paths start with a source name.
        /// </summary>
        private static IDataContext Root
        {
            get
            {
                // Unity's null check is also true once the root object has been destroyed, so a
                // new root is made then.
                if (root == null)
                {
                    var go = new GameObject("BindingRoot");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    root = go.AddComponent<DataContext>();
                    root.Source = BindingManager.Instance;
                }
                return root;
            }
        }

        /// <summary>
        /// The nearest data context on transform or its parents, or null.
        /// </summary>
        public static IDataContext FindDataContext(Transform transform)
        {
            for (; transform != null; transform = transform.parent)
            {
                // Any component that implements IDataContext counts, not only DataContext.
                var dataContext = transform.GetComponent<IDataContext>();
                if (dataContext != null)
                {
                    return dataContext;
                }
            }
            return null;
        }

        public static void AddBinding(IBinding binding, Transform transform, out IDataContext dataContext)
        {
            // The binding is bound at once to the chosen context's current source.
            dataContext = FindDataContext(transform) ?? Root;
            dataContext.AddBinding(binding);
        }

        public static void AddBinding(List<IBinding> bindings, Transform transform, out IDataContext dataContext)
        {
            dataContext = FindDataContext(transform) ?? Root;
            dataContext.AddBinding(bindings);
        }

        public static void RemoveBinding(IBinding binding, IDataContext dataContext)
        {
            if (binding != null && dataContext != null)
            {
                dataContext.RemoveBinding(binding);
            }
        }

        public static void RemoveBinding(List<IBinding> bindings, IDataContext dataContext)
        {
            if (bindings != null && dataContext != null)
            {
                dataContext.RemoveBinding(bindings);
            }
        }

        public static void SetGameObjectActive(GameObject go, bool active)
        {
            // Calls SetActive only when the state would change.
            if (go.activeSelf != active)
            {
                go.SetActive(active);
            }
        }
    }
}
