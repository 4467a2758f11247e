/*
 * Chains TextMeshPro input fields so that Tab, or a call to Next, moves focus along a linked list
 * of KeyboardNavigation components. Pressing Enter as an edit ends clicks a configured button.
 * Each instance finds its own input field in OnAwake, so Update, Next and Activate rely on that
 * having run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI
{
    public class KeyboardNavigation
        : FixedBehaviour
    {
        public KeyboardNavigation NextElement;
        public Button SimulateButton;

        private TMP_InputField _input;
        private void Update()
        {
            // Only the focused field reacts to Tab, so one key press advances just one step.
            if (!_input.isFocused)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Tab))
            {
                Next();
            }
        }

        //On submit is handled by OnEndEdit; because of mobile hiding virtual keayboard before we sen submit event
        public void OnEndEdit(string v)
        {
            // The key check separates an edit ended by Enter from one ended by clicking elsewhere,
            // which also raises end-edit.
            if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
            {
                Submit();
            }
        }

        public void Next()
        {
            _input.DeactivateInputField();

            if (NextElement != null)
            {
                NextElement.Activate();
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            _input = GetComponent<TMP_InputField>();
        }

        /// <summary>
        /// Inactive elements are skipped by passing activation further down the chain; e.g. with
        /// A→B→C and B hidden, C gets focus.
        /// </summary>
        void Activate()
        {
            if (gameObject.activeInHierarchy)
            {
                _input.ActivateInputField();
            }
            else if (NextElement != null)
            {
                NextElement.Activate();
            }
        }
        void Submit()
        {
            SimulateButton.onClick?.Invoke();
        }
    } // KeyboardNavigation
} // NorveZo.UI
