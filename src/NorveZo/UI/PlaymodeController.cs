/*
 * Steps through the current module's pages, showing one at a time in a content window and keeping
 * the page list and the previous/next buttons in step. The shared state is the index of the shown
 * page. When RefreshCurrent is set, that index is first re-read from the window's current page.
 * Disabled pages are skipped unless IgnoreInactive is set. Enabling resets the index to -1 and
 * moves forward, which shows the first eligible page.
 */
using System;
using NorveZo.Data.Module;
using NorveZo.Data.Page;
using NorveZo.Systems;
using NorveZo.UI.Content;
using NorveZo.UI.EditMode;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI
{
    public class PlaymodeController
    : MonoBehaviour
    {
        /// <summary>
        /// Pairs a navigation button with the color set whose alpha dims it when there is no page
        /// in that direction.
        /// </summary>
        [Serializable]
        public struct ControllButtonReference
        {
            public Button Button;
            public ColorPresetSet ColorPresetSet;
        }

        public ContentWindowView ContentWindow;
        public bool IgnoreInactive;
        public bool RefreshCurrent;
        public MenuController Controller;
        public Menu SwitchContext;
        public PageListView PageListView;
        public bool TurnEditModeTo;

        public ControllButtonReference PrevPageButton;
        public ControllButtonReference NextPageButton;

        private int _currentPageIndex;
        private ModuleData _currentModule;

        private void OnEnable()
        {
            _currentModule = SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule;
            // Starting at -1 makes the forward search begin at index 0.
            _currentPageIndex = -1;
            OnForward();
        }

        public void OnForward()
        {
            // Every forward step, including the one from OnEnable, sets the global edit-mode flag.
            EditModeSwitch.IsEditMode = TurnEditModeTo;

            if (RefreshCurrent)
            {
                RefreshIndex();
            }

            // When no later page qualifies, the index and the shown page stay as they were.
            if (TryGetNextPage(_currentPageIndex, out var result))
            {
                _currentPageIndex = result.index;
                ContentWindow.ShowPage(result.page);
                RefreshPageListView();
            }

            RefreshButtons();
        }

        public void OnBack()
        {
            if (RefreshCurrent)
            {
                RefreshIndex();
            }

            if (TryGetPrevPage(_currentPageIndex, out var result))
            {
                _currentPageIndex = result.index;
                ContentWindow.ShowPage(result.page);
                RefreshPageListView();
            }

            RefreshButtons();
        }

        public void OnAccept()
        {
            Controller.SwitchTo(SwitchContext);
        }

        public void RefreshButtons()
        {
            // The index is always re-read here, whatever RefreshCurrent says, so the buttons match
            // the page actually shown. A page missing from the module gives -1, which leaves only
            // forward available.
            RefreshIndex();
            RefreshButton(NextPageButton, TryGetNextPage(_currentPageIndex, out var _));
            RefreshButton(PrevPageButton, TryGetPrevPage(_currentPageIndex, out var _));
        }

        public void RefreshPageListView()
        {
            if (PageListView != null)
            {
                PageListView.SetToggleAtIndex(_currentPageIndex);
            }
        }

        private void RefreshIndex()
        {
            _currentPageIndex = _currentModule.Pages.IndexOf(ContentWindow.CurrentPage);
        }

        /// <summary>
        /// Scans upward from currentIndex+1; e.g. pages [on, off, on] searched from index 0 yield
        /// index 2, or index 1 when IgnoreInactive is set. On failure the index becomes Count, one
        /// past the end.
        /// </summary>
        bool TryGetNextPage(int currentIndex, out (int index, PageData page) page)
        {
            for (int i = currentIndex + 1; i < _currentModule.Pages.Count; i++)
            {
                if (_currentModule.Pages[i].IsEnabled || IgnoreInactive)
                {
                    page = (index: i, page: _currentModule.Pages[i]);
                    return true;
                }
            }

            page = (index: _currentModule.Pages.Count, page: null);
            return false;
        }

        /// <summary>
        /// Mirrors TryGetNextPage but scans downward; on failure the index becomes -1.
        /// </summary>
        bool TryGetPrevPage(int currentIndex, out (int index, PageData page) page)
        {
            for (int i = currentIndex - 1; i >= 0; i--)
            {
                if (_currentModule.Pages[i].IsEnabled || IgnoreInactive)
                {
                    page = (index: i, page: _currentModule.Pages[i]);
                    return true;
                }
            }

            page = (index: -1, page: null);
            return false;
        }

        void RefreshButton(ControllButtonReference reference, bool isVisible)
        {
            reference.Button.interactable = isVisible;
            // An unavailable button stays visible but is drawn at a third of full opacity.
            reference.ColorPresetSet.Alpha = isVisible ? 1f : 0.333f;
        }
    } // PlaymodeController
} // NorveZo.UI
