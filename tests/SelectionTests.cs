/*
 * Checks, through the edit-mode and data systems, that the module and page selection is written to
 * a JSON save file under the persistent data path and read back when the group changes while
 * logged out. An unreadable file is expected to undo the restored selection rather than raise an
 * error.
 */
using System.IO;
using NorveZo.Systems;
using NorveZo.Systems.Web;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>At system level: the module and page selection saved on this device with no group.</summary>
    public class SelectionTests
    {
        static string SaveFile => Path.Combine(Application.persistentDataPath, "SaveData", "Data");

        [Fact]
        public void Selection_is_saved_to_disk_and_loaded_back_on_a_group_change_while_logged_out()
        {
            var systems = App.Start();
            var page = Catalogue.Page("Page/One");
            var module = Catalogue.Module(3, false, (12, page));

            systems.EditModeSystem.SetModuleActive(3, true);
            // "m" lists modules switched on and "p" lists pages switched off, so disabling page 12
            // adds it to "p".
            Assert.Equal("{\"m\":[3],\"p\":[]}", File.ReadAllText(SaveFile));
            systems.EditModeSystem.SetPageActive(12, false);
            Assert.Equal("{\"m\":[3],\"p\":[12]}", File.ReadAllText(SaveFile));
            systems.EditModeSystem.SetModuleActive(3, false);
            Assert.True(module.IsEnabled);

            (module.IsEnabled, page.IsEnabled) = (false, true);
            // A group change reapplies the saved selection, module 3 on and page 12 off, over the
            // flags just set by hand.
            systems.DataSystem.SetCurrentGroup(new EntityKeyWrapper("any"));
            Assert.True(module.IsEnabled);
            Assert.False(page.IsEnabled);

            File.WriteAllText(SaveFile, "not json");
            // With the file unreadable, the next group change flips both flags away from the
            // restored selection.
            systems.DataSystem.SetCurrentGroup(new EntityKeyWrapper("other"));
            Assert.False(module.IsEnabled);
            Assert.True(page.IsEnabled);
        }
    }
}
