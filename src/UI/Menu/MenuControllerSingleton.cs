/*
 * Publishes an inspector-assigned MenuController through a static property in OnAwake. The last
 * instance to wake overwrites earlier ones, and the property is null until one has.
 */
using Utils;

namespace UI.Menu
{
    public class MenuControllerSingleton
        : FixedBehaviour
    {
        public MenuController Controller;

        public static MenuController Instance { get; private set; }

        protected override void OnAwake()
        {
            base.OnAwake();
            Instance = Controller;
        }
    } // MenuControllerSingleton
} // UI.Menu
