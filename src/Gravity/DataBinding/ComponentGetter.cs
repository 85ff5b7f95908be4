/*
 * Publishes a Component assigned in the inspector into the data context at path. It uses a
 * one-way-to-source binding on the read-only Target property, so view data can reach the UI
 * component. The binding is created in Start and removed in OnDestroy.
 */
using UnityEngine;

namespace Gravity.DataBinding
{
    [Binder]
    [AddComponentMenu("Gravity/DataBinding/Binder/Getter/Component Getter")]
    public class ComponentGetter : MonoBehaviour
    {
        public string path;
        public Component target;
        public Component Target
        {
            get { return target; }
        }

        private Binding binding;
        private IDataContext dataContext;

        private void Start()
        {
            // If target is unassigned, no binding is created and the path stays unset.
            if (target == null)
            {
                Debug.LogError("target is null", gameObject);
                return;
            }
            CreateBinding();
        }

        private void OnDestroy()
        {
            BindingUtility.RemoveBinding(binding, dataContext);
        }

        private void CreateBinding()
        {
            // OneWayToSource sends the value from Target into the source at path; nothing flows
            // back, so Target needs no setter.
            binding = new Binding(path, this, "Target", Binding.BindingMode.OneWayToSource);
            binding.Flags = Binding.ControlFlags.ResetSourceValue;
            BindingUtility.AddBinding(binding, transform, out dataContext);
        }
    }
}
