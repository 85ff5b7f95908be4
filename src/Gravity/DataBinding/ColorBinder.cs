/*
 * Binds the value at path to the color of the Graphic on the same GameObject, so an Image or Text
 * follows the view data. The binding is created in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gravity.DataBinding
{
    /// <summary>
    /// BindTarget: Graphic.Color
    /// </summary>
    [Binder]
    [AddComponentMenu("Gravity/DataBinding/Binder/UI/Color Binder")]
    public class ColorBinder : MonoBehaviour
    {
        public string path;

        private IBinding binding;
        private IDataContext dataContext;

        private void Start()
        {
            CreateBinding();
        }

        private void OnDestroy()
        {
            BindingUtility.RemoveBinding(binding, dataContext);
        }

        private void CreateBinding()
        {
            var target = GetComponent<Graphic>();
            // Without a Graphic, it logs an error and creates no binding, so the colour never
            // updates.
            if (target == null)
            {
                Debug.LogError("Require UI.Graphic Component", gameObject);
                return;
            }
            binding = new Binding(path, target, "color");
            BindingUtility.AddBinding(binding, transform, out dataContext);
        }
    }
}
