/*
 * Keeps a stack of menus under one root object. SwitchTo hides the current menu and pushes it,
 * while PopupTo pushes it but leaves it visible under the new one. Back pops to the previous menu,
 * or quits when the stack is empty. Quit hides everything, deactivates the root and calls Back on
 * a parent controller, so nested controllers unwind in turn. OnAwake hands this controller to
 * every child menu, including inactive ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace UI.Menu
{
    public class MenuController
        : FixedBehaviour
    {
        [SerializeField]
        private MenuController _parent;

        [SerializeField]
        private GameObject _root;

        private Stack<Menu> _menus;
        private Menu _current;

        protected override void OnAwake()
        {
            base.OnAwake();
            _menus = new Stack<Menu>();

            var menus = GetComponentsInChildren<Menu>(true);
            foreach (var menu in menus)
            {
                menu.Initialize(this);
            }
        }

        public void SwitchTo(Menu menu)
        {
            SwitchTo(menu, false);
        }

        public void SwitchTo(Menu menu, bool clear)
        {
            // The root is activated even when menu is null.
            _root.SetActive(true);

            if (menu == null)
            {
                return;
            }

            if (_current != null)
            {
                _current.SetActive(false);
                _menus.Push(_current);
            }

            // Clearing happens after the push, so it also discards the menu just left. E.g. stack
            // [A, B] with current C, switched to D with clear, leaves an empty stack, and Back
            // from D quits.
            if (clear)
            {
                _menus.Clear();
            }

            _current = menu;
            Refresh();
        }

        public void PopupTo(Menu menu)
        {
            _root.SetActive(true);

            if (menu == null)
            {
                return;
            }

            if (_current != null)
            {
                // The covered menu is not hidden, so it stays visible behind the popup.
                _menus.Push(_current);
            }

            _current = menu;
            _current.SetActive(true);
            _current.transform.SetAsLastSibling();
        }

        public void Back()
        {
            if (_current != null)
            {
                _current.SetActive(false);
            }

            if (_menus.Count > 0)
            {
                _current = _menus.Pop();
            }
            else
            {
                Quit();
                return;
            }

            Refresh();
        }

        public void Quit()
        {
            if (_current != null)
            {
                _current.SetActive(false);
            }

            _current = null;

            // Deactivate all child menues (eg. tooltips that doesn't exit menu stack).
            foreach (var item in _menus)
            {
                item.SetActive(false);
            }

            _menus.Clear();
            _root.SetActive(false);

            if (_parent != null)
            {
                // The parent's Back may itself quit and climb further up.
                _parent.Back();
            }
        }

        /// <summary>
        /// Hides every menu still on the stack, including those left visible by PopupTo, and shows
        /// only the current one.
        /// </summary>
        private void Refresh()
        {
            foreach (var item in _menus)
            {
                item.SetActive(item == _current);
            }

            if (_current != null)
            {
                _current.SetActive(true);
            }
        }
    } // MenuController
} // UI.Menu
