/*
 * Builds small menu hierarchies on the simulated player and checks how MenuController moves
 * between menus: switching, popups shown over the current menu, going back through its history,
 * and handing Back and Quit to a parent controller once the child has nothing left. Menus are
 * wired through private fields set by name, and Shown comes from the App helper imported
 * statically.
 */
using Example;
using UI.Menu;
using UnityEngine;
using Xunit;
using static Tests.App;

namespace Tests
{
    /// <summary>Menus.</summary>
    public class MenuTests
    {
        [Fact]
        public void MenuController_switches_pops_up_goes_back_and_passes_quit_to_its_parent()
        {
            App.Start(boot: false);
            var parentRoot = App.Root("Parent");
            var parentMenus = Scene.Node("Menus", parentRoot, false);
            var parent = Scene.Controller(parentRoot, parentMenus);
            var home = Scene.Menu("Home", parentMenus);
            var settings = Scene.Menu("Settings", parentMenus);
            var root = App.Root("Child");
            var menus = Scene.Node("Menus", root, false);
            var controller = Scene.Controller(root, menus, parent);
            var a = Scene.Menu("A", menus);
            var b = Scene.Menu("B", menus);
            var popup = Scene.Menu("Popup", menus);
            // Menu a's lookup table holds b at index 0, so a.SwitchTo(0) switches to b.
            Inspector.Set(a, "_menuLookup", new[] { b });
            parentRoot.SetActive(true);
            root.SetActive(true);

            // Two switches on the parent leave home in its history, which the child's later Back
            // reaches.
            parent.SwitchTo(home);
            parent.SwitchTo(settings);
            controller.SwitchTo(a);
            Assert.True(Shown(a));
            a.SwitchTo(0);
            Assert.True(Shown(b) && !Shown(a));
            // The popup is shown over b instead of replacing it, and Back closes only the popup.
            controller.PopupTo(popup);
            Assert.True(Shown(b) && Shown(popup));
            controller.Back();
            Assert.True(Shown(b) && !Shown(popup));
            b.Back();
            Assert.True(Shown(a) && !Shown(b));

            // With the second argument set, Back from b closes the child's menus and the parent
            // goes back from settings to home.
            controller.SwitchTo(b, true);
            controller.Back();
            Assert.False(menus.activeSelf);
            Assert.True(Shown(home) && !Shown(settings));

            controller.SwitchTo(a);
            // Quit is passed on to the parent, which closes its own menus as well.
            controller.Quit();
            Assert.False(Shown(a));
            Assert.False(parentMenus.activeSelf);
        }

        [Fact]
        public void ActivateMenu_switches_on_start_and_the_singleton_exposes_its_controller()
        {
            App.Start(boot: false);
            var root = App.Root();
            var menus = Scene.Node("Menus", root, false);
            var controller = Scene.Controller(root, menus);
            var first = Scene.Menu("First", menus);
            // ActivateMenu's target is a private field, so it is set by name.
            Inspector.Set(root.AddComponent<ActivateMenu>(), "_menuToActivate", first);
            root.AddComponent<MenuControllerSingleton>().Controller = controller;
            root.SetActive(true);
            Assert.Same(controller, MenuControllerSingleton.Instance);
            // The menu is not shown on activation but after one frame, when the start-up code
            // runs.
            Assert.False(Shown(first));
            Player.Frame();
            Assert.True(Shown(first));
        }
    }
}
