/*
 * Checks settings components on the simulated player: theme switching and the colour presets that
 * follow it, an override theme for popups, the frame-rate limit and display-mode switches with
 * their PlayerPrefs keys, and remote config values read after boot. Presets recolour their targets
 * when the colour mode or the current module changes, so the tests run frames before reading
 * colours, and the sliders animate, so slider checks wait longer. RemoteSpeed stands in for a
 * caller's remotely configured behaviour.
 */
using System;
using System.IO;
using DuloGames.UI;
using Example;
using NorveZo.Systems;
using Remoting;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static Utils.ColorPresetSet;

namespace Tests
{
    /// <summary>A caller of the remoting library: a behaviour whose field comes from remote config.</summary>
    public class RemoteSpeed : RemoteConfigurableMonoBehaviour
    {
        /// <summary>
        /// The defaults for both fields; the test expects a fetched "speed" to replace Speed in new
        /// instances, while Greeting keeps its default because the fetched file has no "greeting"
        /// key.
        /// </summary>
        [RemoteFloat("speed")] public float Speed = 1;
        [RemoteString("greeting")] public string Greeting = "Welcome";
    }

    /// <summary>Appearance, performance and display, remote config.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Adds a preset that colours the given graphic as an image; its target is a private field
        /// and is set by name.
        /// </summary>
        static ColorPresetSet Preset(Graphic graphic)
        {
            var preset = graphic.gameObject.AddComponent<ColorPresetSet>();
            preset.ColorPreset = EColorPreset.Image;
            Inspector.Set(preset, "_graphic", graphic);
            return preset;
        }

        [Fact]
        public void ThemeSwitch_flips_White_and_Dark_and_presets_slider_and_image_follow()
        {
            App.Start(boot: false);
            var root = App.Root("Settings");
            var button = Scene.Add<Button>("Theme", root);
            button.onClick.AddListener(button.gameObject.AddComponent<ThemeSwitch>().OnSubmit);
            var slider = Scene.Add<Slider>("Slider", root);
            slider.gameObject.AddComponent<ThemeSlider>().slider = slider;
            var background = Scene.Add<Image>("Background", root);
            Preset(background);
            var images = background.gameObject.AddComponent<ImagePresetSet>();
            (images.Image, images.WhiteImage, images.DarkImage) = (background, new Sprite(), new Sprite());
            root.SetActive(true);
            // Dark mode is expected at start: black colour, slider at 0 and the dark sprite.
            Assert.Equal((Color.black, 0f), (background.color, slider.value));
            Assert.Same(images.DarkImage, background.sprite);

            // One click stores White in PlayerPrefs at once, while the colour, sprite and slider
            // catch up over frames.
            button.onClick.Invoke();
            Assert.Equal((int)ColorPresetSettings.EColorMode.White, PlayerPrefs.GetInt("CurrentColorMode"));
            Player.RunFrames(30);
            Assert.Equal(Color.white, background.color);
            Assert.Same(images.WhiteImage, background.sprite);
            Assert.True(slider.value > 0.99f);

            button.onClick.Invoke();
            Player.RunFrames(5);
            Assert.Equal(Color.black, background.color);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void ColorPresetSet_colours_only_the_flagged_targets_with_alpha_from_the_module_or_the_active_set()
        {
            App.Start(boot: false);
            var root = App.Root();
            var go = Scene.Node("Button", root);
            var graphic = go.AddComponent<Image>();
            var camera = go.AddComponent<Camera>();
            var highlight = go.AddComponent<UIHighlightTransition>();
            var selectable = go.AddComponent<Selectable>();
            var preset = Preset(graphic);
            // The flags choose which targets take the colour; highlight pressed and selectable
            // highlighted are not flagged and stay at their default.
            preset.ColorPreset |= EColorPreset.CameraBackground | EColorPreset.HighlightNormal | EColorPreset.HighlightActive
                | EColorPreset.SelectableNormal | EColorPreset.SelectablePressed;
            preset.ColorFlag = EColorFlag.Text;
            Inspector.Set(preset, "_camera", camera);
            Inspector.Set(preset, "_highlight", highlight);
            Inspector.Set(preset, "_selectable", selectable);
            // Alpha 0.5 replaces the colour's own alpha, so white text comes out as (1, 1, 1,
            // 0.5).
            Inspector.Set(preset, "Alpha", 0.5f);
            root.SetActive(true);
            var text = new Color(1, 1, 1, 0.5f);
            Assert.All(new[] { graphic.color, camera.backgroundColor, highlight.m_NormalColor, highlight.m_ActiveColor,
                selectable.colors.normalColor, selectable.colors.pressedColor }, c => Assert.Equal(text, c));
            Assert.All(new[] { highlight.m_PressedColor, selectable.colors.highlightedColor }, c => Assert.Equal(default, c));

            // Switching the flag to Bad recolours the flagged targets red, keeping the alpha of
            // 0.5.
            preset.SwitchColorFlag(EColorFlag.Bad);
            Player.RunFrames(5);
            Assert.Equal((new Color(1, 0, 0, 0.5f), new Color(1, 0, 0, 0.5f)), (graphic.color, selectable.colors.pressedColor));

            var module = Catalogue.Module(1, true);
            // The module's own colour set takes over once the module is current; its fourth
            // colour, blue, is the one that comes out for the Text flag, at alpha 0.5.
            module.ColorPreset = Assets.ColorSet(Color.white, Color.black, Color.white, new Color(0, 0, 1));
            AppSystems.Instance.DataSystem.SetCurrentModule(module);
            Player.RunFrames(5);
            Assert.Equal((new Color(0, 0, 1, 0.5f), new Color(0, 0, 1, 0.5f)), (graphic.color, camera.backgroundColor));
        }

        [Fact]
        public void OverrideColorPreset_uses_the_override_mode_while_enabled_and_its_switch_flips_only_that_mode()
        {
            App.Start(boot: false);
            var root = App.Root();
            var panel = Scene.Add<Image>("Panel", root);
            Preset(panel);
            var popup = Scene.Node("Popup", root, false);
            // While the popup with OverrideColorPreset is enabled, presets use its override mode,
            // white here, instead of the saved dark mode.
            popup.AddComponent<OverrideColorPreset>();
            var theme = popup.AddComponent<ThemeSwitch>();
            theme.Override = true;
            var slider = Scene.Add<Slider>("Slider", popup);
            var themeSlider = slider.gameObject.AddComponent<ThemeSlider>();
            (themeSlider.slider, themeSlider.Override) = (slider, true);
            root.SetActive(true);
            Assert.Equal(Color.black, panel.color);

            popup.SetActive(true);
            Player.RunFrames(5);
            Assert.Equal((Color.white, 1f), (panel.color, slider.value));
            // A switch marked Override flips only the override mode and writes no PlayerPrefs key.
            theme.OnSubmit();
            Player.RunFrames(5);
            Assert.Equal(Color.black, panel.color);
            Assert.False(PlayerPrefs.HasKey("CurrentColorMode"));

            theme.OnSubmit();
            Player.RunFrames(5);
            Assert.Equal(Color.white, panel.color);
            // Disabling the popup ends the override, so the panel goes back to the global dark
            // mode although the override was white.
            popup.SetActive(false);
            Player.RunFrames(5);
            Assert.Equal(Color.black, panel.color);
        }

        [Fact]
        public void LimitFPSSettings_toggles_the_limit_saves_it_and_the_next_boot_restores_it()
        {
            App.Start();
            var root = App.Root("Settings");
            var button = Scene.Add<Button>("LimitFPS", root);
            button.onClick.AddListener(button.gameObject.AddComponent<LimitFPSSettings>().OnSubmit);
            var slider = Scene.Add<Slider>("Slider", root);
            slider.gameObject.AddComponent<LimitFPSSlider>().slider = slider;
            root.SetActive(true);
            // The limit starts on, at 60 frames per second.
            Assert.Equal((60, 1f), (Application.targetFrameRate, slider.value));

            button.onClick.Invoke();
            // Turning the limit off sets targetFrameRate to -1 and saves 0.
            Assert.Equal((-1, 0), (Application.targetFrameRate, PlayerPrefs.GetInt("PerformanceSystem_IsLimitOn")));
            Player.RunFrames(30);
            Assert.True(slider.value < 0.01f);
            button.onClick.Invoke();
            Assert.Equal(60, Application.targetFrameRate);
            // The third click turns the limit off again, and that is the value kept for the next
            // boot.
            button.onClick.Invoke();

            // The next launch: a fresh player that keeps the saved preference, as PlayerPrefs persist on a device.
            var saved = PlayerPrefs.GetInt("PerformanceSystem_IsLimitOn");
            App.Start(boot: false);
            PlayerPrefs.SetInt("PerformanceSystem_IsLimitOn", saved);
            Player.Boot();
            // Boot reads the saved preference and restores the limit's off state as -1.
            Assert.Equal(-1, Application.targetFrameRate);
        }

        [Fact]
        public void DisplayModeSwitch_goes_fullscreen_at_the_largest_resolution_and_back_to_the_window()
        {
            App.Start(boot: false);
            var root = App.Root("Settings");
            var button = Scene.Add<Button>("Fullscreen", root);
            button.onClick.AddListener(button.gameObject.AddComponent<DisplayModeSwitch>().OnSubmit);
            var slider = Scene.Add<Slider>("Slider", root);
            slider.gameObject.AddComponent<DisplaySlider>().slider = slider;
            root.SetActive(true);
            Assert.Equal(0f, slider.value);

            button.onClick.Invoke();
            // Fullscreen takes the largest resolution, 2560x1440 here, and stores the earlier
            // window size 1920x1080 as the preferred resolution.
            Assert.Equal((true, 2560, 1440), (Screen.fullScreen, Screen.width, Screen.height));
            Assert.Equal("1920x1080", PlayerPrefs.GetString("PREFERED_RESOLUTION"));
            Player.RunFrames(30);
            Assert.True(slider.value > 0.99f);
            button.onClick.Invoke();
            Assert.Equal((false, 1920, 1080), (Screen.fullScreen, Screen.width, Screen.height));
        }

        [Fact]
        public void DisplayModeSwitch_started_fullscreen_windows_at_the_stored_resolution_or_half_the_largest()
        {
            App.Start(boot: false);
            Screen.SetResolution(2560, 1440, FullScreenMode.FullScreenWindow);
            PlayerPrefs.SetString("PREFERED_RESOLUTION", "1600x900");
            var root = App.Root();
            var stored = Scene.Add<DisplayModeSwitch>("Stored", root);
            root.SetActive(true);
            stored.OnSubmit();
            // Started fullscreen with a stored preference, the switch goes back to a window at
            // that size.
            Assert.Equal((false, 1600, 900), (Screen.fullScreen, Screen.width, Screen.height));

            Screen.SetResolution(2560, 1440, FullScreenMode.FullScreenWindow);
            PlayerPrefs.DeleteKey("PREFERED_RESOLUTION");
            root = App.Root();
            var fresh = Scene.Add<DisplayModeSwitch>("Fresh", root);
            root.SetActive(true);
            fresh.OnSubmit();
            // Without a stored preference it uses half the largest, 2560x1440 giving 1280x720, and
            // saves that size when the object is disabled.
            Assert.Equal((false, 1280, 720), (Screen.fullScreen, Screen.width, Screen.height));
            root.SetActive(false);
            Assert.Equal("1280x720", PlayerPrefs.GetString("PREFERED_RESOLUTION"));
        }

        [Fact]
        public void Remote_config_file_gives_remote_values_after_boot_and_defaults_without_it()
        {
            // The process id in the name gives separate test processes separate files.
            var file = Path.Combine(Path.GetTempPath(), $"remote-config-{Environment.ProcessId}.json");
            File.WriteAllText(file, "{\"speed\": 3.5, \"count\": 7, \"on\": true, \"title\": \"Spring\"}");
            try
            {
                // Without the file: the boot's fetch fails, whatever an earlier test fetched.
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
                App.Start();
                Player.Frame();
                var prefab = Scene.Add<RemoteSpeed>("Prefab", App.Root("Prefabs"));
                prefab.Speed = 4.5f;
                Assert.False(RemoteConfigUtility.Fetched);
                // Before any fetch, a RemoteFloat returns its own Value.
                Assert.Equal(2f, new RemoteFloat { VarKey = "speed", Value = 2 }.Value);
                var offline = UnityEngine.Object.Instantiate(prefab);
                // A clone of the prefab keeps the prefab's 4.5, because nothing was fetched.
                Assert.Equal((4.5f, "Welcome"), (offline.Speed, offline.Greeting));

                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", file);
                App.Start();
                prefab = Scene.Add<RemoteSpeed>("Prefab", App.Root("Prefabs"));
                // With the file set, the boot's fetch is expected to finish within five frames.
                Assert.True(Player.RunUntil(() => RemoteConfigUtility.Fetched, 5));
                Assert.Equal(3.5f, new RemoteFloat { VarKey = "speed", Value = 2 }.Value);
                Assert.Equal(7, new RemoteInt { VarKey = "count", Value = 1 }.Value);
                Assert.True(new RemoteBool { VarKey = "on" }.Value);
                Assert.Equal("Spring", new RemoteString { VarKey = "title", Value = "Winter" }.Value);
                // Keys missing from the file fall back to the Value given.
                Assert.Equal(2f, new RemoteFloat { VarKey = "missing", Value = 2 }.Value);
                var fetched = UnityEngine.Object.Instantiate(prefab);
                // The clone's Speed comes from the fetched "speed" instead of the prefab's value,
                // and Greeting keeps its default.
                Assert.Equal((3.5f, "Welcome"), (fetched.Speed, fetched.Greeting));
                Assert.Empty(App.Errors);
            }
            finally
            {
                // Cleared in finally so that later tests boot without the file, even when an
                // assertion fails.
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_FILE", null);
                File.Delete(file);
            }
        }
    }
}
