using UnityEngine;

namespace UI.Menu
{
    // This structure is very weird but is AFAIK the best way to get around prefab cycle dependency.
    public class Menu
        : MonoBehaviour
    {
        // Cache referenece
        [SerializeField]
        private Menu[] _menuLookup;

        private MenuController _controller;

        private bool _active;

        public void SetActive(bool active)
        {
            _active = active;
            gameObject.SetActive(_active);
        }

        /// <summary>
        /// The index is looked up in _menuLookup, and an out-of-range index throws.
        /// </summary>
        public void SwitchTo(int index)
        {
            // Calls are ignored until a controller has called Initialize.
            if (_controller != null)
            {
                _controller.SwitchTo(_menuLookup[index]);
            }
        }

        public void Back()
        {
            if (_controller != null)
            {
                _controller.Back();
            }
        }

        public void Initialize(MenuController menuController)
        {
            _controller = menuController;
        }
    } // Menu
} // UI.Menu
