/*
 * Connects a UI Button to a command object bound at path. Start binds the Command property and
 * adds a click listener, and OnDestroy removes both. Every frame Update asks CanExecute and
 * mirrors the answer into Button.interactable, firing interactableEvent only when it changes. A
 * click runs Execute only while bound and executable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace Gravity.DataBinding
{
    /// <summary>
    /// Use to bind Button.onClick
    /// </summary>
    [Binder]
    [RequireComponent(typeof(Button))]
    [AddComponentMenu("Gravity/DataBinding/Binder/UI/Button Binder")]
    public class ButtonBinder : MonoBehaviour
    {
        public string path;


        private Button button;
        private Binding binding;
        private IDataContext dataContext;

        private ICommand command;
        /// <summary>
        /// Write-only, so only the binding supplies the command.
        /// </summary>
        public ICommand Command
        {
            set
            {
                command = value;
            }
        }

        private void Start()
        {
            button = GetComponent<Button>();
            if (button == null)
            {
                Debug.LogError("Require Button Component", gameObject);
                // Returns early, so no binding or click listener is set up.
                return;
            }

            CreateBinding();
            button.onClick.AddListener(OnButtonClick);
        }

        private void OnDestroy()
        {
            if (button != null)
            {
                button.onClick.RemoveListener(OnButtonClick);
            }
            BindingUtility.RemoveBinding(binding, dataContext);
        }

        [Serializable]
        public class ButtonInteractableEvent : UnityEvent { }
        /// <summary>
        /// Invoked on each change of interactable, in either direction.
        /// </summary>
        [SerializeField]
        private ButtonInteractableEvent interactableEvent = new ButtonInteractableEvent();

        private void Update()
        {
            if (binding.IsBound && command != null)
            {
                bool prev = button.interactable;
                // If interactable is true and CanExecute becomes false, the button is disabled and
                // the event fires once; it does not fire again until the value flips back.
                bool curr = command.CanExecute();
                if (prev != curr)
                {
                    button.interactable = curr;
                    interactableEvent.Invoke();
                }
            }
        }

        private void OnButtonClick()
        {
            // CanExecute is checked again here because it may have changed since the last Update.
            if (binding.IsBound && command != null && command.CanExecute())
            {
                command.Execute();
            }
        }


        private void CreateBinding()
        {
            binding = new Binding(path, this, "Command");
            binding.Flags = Binding.ControlFlags.ResetTargetValue;
            BindingUtility.AddBinding(binding, transform, out dataContext);
        }
    }
}
