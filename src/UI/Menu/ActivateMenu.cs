/*
 * On start, opens the configured menu on the MenuController on the same object, which must be
 * present.
 */
using UnityEngine;

namespace UI.Menu
{
    public class ActivateMenu
        :MonoBehaviour
    {
        [SerializeField]
        private Menu _menuToActivate;

        private void Start()
        {
            GetComponent<MenuController>().SwitchTo(_menuToActivate);
        }
    } // ActivateMenu
} // UI.Menu
