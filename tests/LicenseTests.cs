/*
 * Drives the licence screen on the simulated player: its four key fields, the Accept button, the
 * menu it shows and the licence system's OnError event, plus the tooltip validators, keyboard
 * navigation and read-only input field used on such forms. Screen() boots the app, builds the
 * scene and runs one frame before each screen test, so the screen has settled on its first menu. A
 * typed key is sent through the licence system, which the tests expect to refuse it and report an
 * error term, while the screen goes from loading back to input.
 */
using Example;
using I2.Loc;
using NorveZo.Systems;
using NorveZo.UI;
using NorveZo.UI.Validation;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>The licence screen and key entry, behind the check that stays in force, and the form helpers.</summary>
    public class LicenseTests
    {
        /// <summary>
        /// Boots the app and builds the screen; the one frame afterwards lets start-up code pick
        /// the menu that is shown.
        /// </summary>
        static (AppSystems, LicenseScene) Screen()
        {
            var systems = App.Start();
            var screen = LicenseScene.Build();
            Player.Frame();
            return (systems, screen);
        }

        [Fact]
        public void A_typed_key_is_sent_and_refused_and_the_input_menu_comes_back()
        {
            var (systems, screen) = Screen();
            string error = null;
            systems.LicenseSystem.OnError += e => error = e;
            Assert.Equal("input", screen.ShownMenu);

            // Lowercase input is expected to come out uppercase, and after one frame focus is
            // expected to have moved to the second field.
            screen.Type("abcde");
            Assert.Equal("ABCDE", screen.Fields[0].text);
            Player.Frame();
            Assert.True(screen.Fields[1].isFocused);
            // Accept stays off until all four fields hold a valid part.
            Assert.False(screen.Accept.interactable);
            screen.Type("ABCDE", "FGHIJ", "KLMNO", "PQRST");
            Assert.True(screen.Accept.interactable);

            // Tapping shows the loading menu while the check runs; frames run until the error
            // arrives, after which the input menu is back.
            App.Tap(screen.Accept);
            Assert.Equal("loading", screen.ShownMenu);
            Assert.True(Player.RunUntil(() => error != null));
            Assert.Equal("IncorrectLicenceCode", error);
            Assert.Equal("input", screen.ShownMenu);
            Assert.False(systems.LicenseSystem.IsLicenseValid);
            // The refusal is reported through OnError only, with nothing in the app's error log.
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void An_empty_field_keeps_Accept_off_and_sends_nothing_and_no_internet_fails_at_once()
        {
            var (systems, screen) = Screen();
            screen.Type("ABCDE", "FGHIJ", "KLMNO");
            Assert.False(screen.Accept.interactable);
            // Calling RegisterLicense directly while a field is still short must not start a
            // check.
            screen.Screen.RegisterLicense();
            Assert.False(systems.LicenseSystem.IsLicenseChecking);
            Assert.Equal("input", screen.ShownMenu);

            string error = null;
            systems.LicenseSystem.OnError += e => error = e;
            // With the network marked unreachable, the tap raises the error at once, no check is
            // recorded and the screen stays on input.
            Player.InternetReachability = NetworkReachability.NotReachable;
            screen.Type("ABCDE", "FGHIJ", "KLMNO", "PQRST");
            App.Tap(screen.Accept);
            Assert.Equal("NoInternetConnection", error);
            Assert.False(systems.LicenseSystem.IsLicenseChecked);
            Assert.Equal("input", screen.ShownMenu);
        }

        [Fact]
        public void The_screen_shows_loading_while_the_check_runs()
        {
            App.Start(boot: false);
            // Booting before the screen exists starts the check, so a screen built while it runs
            // opens on the loading menu.
            Player.Boot();
            Assert.Equal("loading", LicenseScene.Build().ShownMenu);
        }

        [Fact]
        public void LicenseText_shows_the_no_licence_term()
        {
            App.Start();
            var root = App.Root();
            var text = root.AddComponent<TextMeshProUGUI>();
            root.AddComponent<Localize>();
            var license = root.AddComponent<LicenseText>();
            (license.TeacherLicense, license.NoLicense) = ("License/TeacherLicense", "License/NoLicense");
            root.SetActive(true);
            Assert.Equal("No licence: student mode", text.text);
        }

        [Fact]
        public void Tooltip_runs_every_validator_shows_overrides_and_reparents_under_the_root()
        {
            var (_, screen) = Screen();
            var tooltip = screen.Tooltips[0];
            var displays = tooltip.GetComponentsInChildren<TMP_Text>(true);
            // "ab" fails both the length and the character validators, and each display shows its
            // own line with the failing sprite.
            screen.Fields[0].SetTextWithoutNotify("ab");
            Assert.False(tooltip.ValidateAll());
            Assert.Contains("<sprite=0 tint=1><indent=2em>Five characters", displays[0].text);
            Assert.Contains("<sprite=0 tint=1><indent=2em>Capital letters and digits only", displays[1].text);
            // "AB12C" passes both validators, and a passing line is wrapped in green with the
            // other sprite.
            screen.Fields[0].SetTextWithoutNotify("AB12C");
            Assert.True(tooltip.ValidateAll());
            Assert.Equal("<color=#00FF00><sprite=1 tint=1><indent=2em>Five characters</indent></color>", displays[0].text);

            var popup = displays[0].transform.parent.gameObject;
            tooltip.Show(true);
            Assert.True(popup.activeSelf);
            // An override wins over Show until it is cleared, so OverrideShow(false) keeps the
            // popup hidden even when asked to show.
            tooltip.OverrideShow(false);
            tooltip.Show(true);
            Assert.False(popup.activeSelf);
            tooltip.ClearOverride();
            tooltip.Show(true);
            Assert.True(popup.activeSelf);

            // Once a TooltipRoot exists and reparenting is on, showing moves the popup under that
            // root; Show runs twice so a repeat must not lose the first parent, which hiding then
            // restores.
            var root = Scene.Node("TooltipRoot").AddComponent<TooltipRoot>();
            Inspector.Set(tooltip, "_reparent", true);
            var parent = popup.transform.parent;
            tooltip.Show(true);
            tooltip.Show(true);
            Assert.Same(root.transform, popup.transform.parent);
            tooltip.Show(false);
            Assert.Same(parent, popup.transform.parent);
        }

        [Fact]
        public void ValidateCondition_without_a_display_still_returns_the_result()
        {
            App.Start();
            // No display is set, only a validator for length 2 over a fresh text component, and
            // Validate still has to return false.
            var condition = new ValidateCondition { Validator = new LengthValidator { Length = 2 } };
            Assert.False(condition.Validate(new TextComponentTextProvider { Text = App.Root().AddComponent<TextMeshProUGUI>() }));
        }

        [Fact]
        public void KeyboardNavigation_tabs_past_inactive_fields_and_submits_on_enter()
        {
            var (_, screen) = Screen();
            var clicks = 0;
            screen.Accept.onClick.AddListener(() => clicks++);
            var navigation = screen.Fields[3].GetComponent<KeyboardNavigation>();
            // Ending an edit without Enter held does not submit; with Return pressed, the same
            // call clicks Accept once.
            navigation.OnEndEdit("x");
            Assert.Equal(0, clicks);
            Player.PressKey(KeyCode.Return);
            navigation.OnEndEdit("x");
            Assert.Equal(1, clicks);

            // A middle field inactive from the start was never woken, and Tab still passes it.
            var chain = App.Root("Chain");
            var fields = new TMP_InputField[3];
            for (var i = 0; i < 3; i++)
            {
                fields[i] = Scene.Add<TMP_InputField>($"Field{i}", chain, i != 1);
                fields[i].gameObject.AddComponent<KeyboardNavigation>();
                // Each field's NextElement is the following field, so Tab from Field0 tries Field1
                // first.
                if (i > 0) fields[i - 1].GetComponent<KeyboardNavigation>().NextElement = fields[i].GetComponent<KeyboardNavigation>();
            }
            chain.SetActive(true);
            fields[0].ActivateInputField();
            Player.Frame();
            Player.PressKey(KeyCode.Tab);
            // Two frames let focus move past the inactive field to Field2.
            Player.RunFrames(2);
            Assert.True(fields[2].isFocused);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void UneditableInputField_puts_its_value_back_after_any_edit()
        {
            App.Start(boot: false);
            var root = App.Root();
            var field = root.AddComponent<TMP_InputField>();
            var uneditable = root.AddComponent<UneditableInputField>();
            uneditable.InputField = field;
            field.onValueChanged.AddListener(uneditable.OnValueChange);
            field.onEndEdit.AddListener(uneditable.OnEndEdit);
            root.SetActive(true);
            uneditable.SetValue("G-123");
            // A text change that notifies is undone through OnValueChange, and a silent one is
            // undone when editing ends.
            field.text = "typed";
            Assert.Equal("G-123", field.text);
            field.SetTextWithoutNotify("typed");
            uneditable.OnEndEdit("typed");
            Assert.Equal("G-123", field.text);
        }
    }
}
