/*
 * Holds one source and the bindings registered on it. Each binding that is added is bound at once
 * to the current source, and each change of Source binds all of them again. With a sourcePath,
 * Start binds a Binding from BindingManager to this object's Source property, so the context
 * follows the named source as it is added, replaced or removed. LateUpdate gives each binding its
 * one pending refresh after it was bound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Scene component that gives the binders below it their source. Code sets Source (message
    /// boxes), or sourcePath names it in BindingManager as "SourceName[.Path]"; the context then
    /// binds when that source is added and unbinds (resetting what the flags ask) when it is removed.
    /// </summary>
    [AddComponentMenu("Gravity/DataBinding/Data Context")]
    public class DataContext : MonoBehaviour, IDataContext
    {
        public string sourcePath;

        private object source;
        private readonly List<IBinding> bindings = new List<IBinding>();
        private Binding sourceBinding;

        public object Source
        {
            get { return source; }
            set
            {
                // Loops over a copy, so a binding whose Bind changes the list does not break the
                // loop.
                source = value;
                foreach (var binding in bindings.ToArray())
                {
                    binding.Bind(value);
                }
            }
        }

        private void Start()
        {
            if (!string.IsNullOrEmpty(sourcePath))
            {
                sourceBinding = new Binding(sourcePath, this, "Source");
                // When the named source goes away, Source is set to null, and that unbinds every
                // child binding.
                sourceBinding.Flags = Binding.ControlFlags.ResetTargetValue;
                sourceBinding.Bind(BindingManager.Instance);
            }
        }

        private void OnDestroy()
        {
            if (sourceBinding != null)
            {
                // Unbinding drops the subscriptions on BindingManager. Because of
                // ResetTargetValue, it also sets Source to null and unbinds the children.
                sourceBinding.Unbind();
            }
        }

        private void LateUpdate()
        {
            if (sourceBinding != null)
            {
                // This runs before the children's refresh because setting Source binds them again
                // and marks them pending.
                sourceBinding.RefreshAfterBind();
            }
            for (int i = 0; i < bindings.Count; i++)
            {
                bindings[i].RefreshAfterBind();
            }
        }

        public void AddBinding(IBinding binding)
        {
            bindings.Add(binding);
            // If there is no source yet, the binding stays unbound until Source is set.
            binding.Bind(source);
        }

        public void AddBinding(List<IBinding> list)
        {
            foreach (var binding in list)
            {
                AddBinding(binding);
            }
        }

        public void RemoveBinding(IBinding binding)
        {
            // Unbinds a binding only if this context holds it; an unknown or already removed
            // binding is ignored.
            if (bindings.Remove(binding))
            {
                binding.Unbind();
            }
        }

        public void RemoveBinding(List<IBinding> list)
        {
            if (list == null)
            {
                return;
            }
            foreach (var binding in list)
            {
                RemoveBinding(binding);
            }
        }
    }
}
