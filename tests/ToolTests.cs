/*
 * Drives the example's UI helpers frame by frame through the test harness. Each test calls
 * App.Start(boot: false), builds GameObjects under a root with Scene.Add or Scene.Node and sets
 * their fields. Only then does it activate the root, so the components wake with their settings in
 * place. Player.Frame, RunFrames and RunUntil advance time, and RunUntil reports whether its
 * condition came true before its limit.
 */
using System.Collections.Generic;
using System.IO;
using Example;
using NorveZo.UI.Animation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>The splash screen, screenshots, layout and animation helpers.</summary>
    public class ToolTests
    {
        [Fact]
        public void Splash_activates_its_scene_only_once_the_load_reached_0_9_and_the_delay_passed()
        {
            App.Start(boot: false);
            var loaded = new List<string>();
            Player.Scenes["Main"] = () => loaded.Add("Main");
            Player.Scenes["Quick"] = () => loaded.Add("Quick");
            var root = App.Root("Splash");
            // Two controllers share one root. Quick has no delay and Slow waits 0.5 s, so Quick's
            // scene is expected first and Main only once Time.time reaches 0.5.
            var slow = Scene.Add<SplashScreenController>("Slow", root);
            (slow.SceneToLoad, slow.Delay) = ("Main", 0.5f);
            var quick = Scene.Add<SplashScreenController>("Quick", root);
            (quick.SceneToLoad, quick.Delay) = ("Quick", 0f);
            root.SetActive(true);

            // No scene may be activated in the first three frames, not even Quick with zero delay,
            // because activation also waits for the load to reach 0.9.
            Player.RunFrames(3);
            Assert.Empty(loaded);
            Assert.True(Player.RunUntil(() => loaded.Count > 0, 5));
            Assert.Equal(new[] { "Quick" }, loaded);
            Player.RunFrames(20);
            Assert.Single(loaded);
            Assert.True(Player.RunUntil(() => loaded.Count == 2));
            Assert.True(Time.time >= 0.5f);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void ScreenshotRunner_runs_its_steps_in_order_then_removes_itself()
        {
            App.Start(boot: false);
            // Adds a Polish translation. A screenshot is then expected under both the English and
            // the Polish folders.
            App.Language("Polish", "License/NoLicense", "Brak licencji");
            var root = App.Root("Screens");
            var field = Scene.Add<InputField>("Name", root);
            field.textComponent = Scene.Add<Text>("Text", field.gameObject);
            var pressed = new List<string>();
            var open = Scene.Add<Button>("Open", root);
            open.onClick.AddListener(() => pressed.Add("Open"));
            var list = Scene.Node("List", root);
            Scene.Add<Button>("Other", list).onClick.AddListener(() => pressed.Add("Other"));
            var banner = Scene.Node("Banner", root);

            // The steps are components on the runner's own GameObject, added in the order they
            // should run: type, press, press a listed button, wait, shoot, destroy, exit.
            var runner = Scene.Add<ScreenshotRunner>("Runner", root);
            var steps = runner.gameObject;
            var type = Scene.Add<InputFieldScreenshotBehaviour>("Type", steps);
            (type.Input, type.Value) = (field, "Alice");
            Scene.Add<PressButtonScreenshotBehaviour>("Press", steps).Button = open;
            var find = Scene.Add<PressButtonFromListScreenshotBehaviour>("PressLate", steps);
            (find.Root, find.NameCheck) = (list.transform, "Late");
            Scene.Add<Wait>("Wait", steps).Frames = 3;
            Scene.Add<TakeScreenshot>("Shot", steps).Name = "home";
            Scene.Add<DestroyScreenshotBehaviour>("Destroy", steps).GO = banner;
            Scene.Add<ExitAppScreenshotBehaviour>("Exit", steps);
            // A change in the Inspector: the editor's OnValidate collects the steps under the runner.
            Inspector.Set(runner, nameof(ScreenshotRunner.ScreenshotBehaviours), null);
            root.SetActive(true);

            Player.RunFrames(3);
            Assert.Equal(("Alice", "Alice"), (field.text, field.textComponent.text));
            Assert.Equal(new[] { "Open" }, pressed);
            var pressedAt = 0;
            // The Late button is created inactive, and only after the run has started, yet the
            // list step is still expected to find it by name under List and press it.
            Scene.Add<Button>("Late", list, false).onClick.AddListener(() => pressedAt = Time.frameCount);
            string Shot(string language) => Path.Combine(Application.dataPath, "SS", "1920x1080", language, "home.png");
            Assert.True(Player.RunUntil(() => File.Exists(Shot("English")), 20));
            // At least 5 frames, the Wait step's 3 plus 2, must pass between the late press and
            // the English file appearing.
            Assert.True(pressedAt > 0 && Time.frameCount - pressedAt >= 3 + 2);
            // When the English shot exists, the Destroy and Exit steps have not yet taken effect.
            Assert.True(banner != null && Player.ExitCode == null);

            // The run then goes on to the Polish shot, destroys the banner, exits with code 0 and
            // removes the runner.
            Assert.True(Player.RunUntil(() => runner == null, 20));
            Assert.True(File.Exists(Shot("Polish")) && banner == null);
            Assert.Equal(0, Player.ExitCode);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void MaxSizeUI_clamps_on_rebuild_and_never_enlarges_and_ChildLimitedLayoutElement_caps_at_its_child()
        {
            App.Start(boot: false);
            var root = App.Root();
            var max = Scene.Add<MaxSizeUI>("Max", root);
            (max.UseMaxWidth, max.MaxWidth, max.UseMaxHeight, max.MaxHeight) = (true, 300, true, 100);
            var rect = (RectTransform)max.transform;
            // The size is 500 × 80 against limits of 300 × 100. Only the width is over, so the
            // expected size is 300 × 80.
            rect.sizeDelta = new Vector2(500, 80);
            // Free leaves both Use flags at their defaults, so its 10 × 10 limits are ignored.
            var free = Scene.Add<MaxSizeUI>("Free", root);
            (free.MaxWidth, free.MaxHeight) = (10, 10);
            ((RectTransform)free.transform).sizeDelta = new Vector2(500, 500);
            root.SetActive(true);
            Player.Frame();
            Assert.Equal(new Vector2(300, 80), rect.sizeDelta);
            Assert.Equal(new Vector2(500, 500), ((RectTransform)free.transform).sizeDelta);
            rect.sizeDelta = new Vector2(200, 400);
            // The new size is clamped only after a layout rebuild is marked and a frame passes.
            // 200 × 400 becomes 200 × 100, and the smaller width is not enlarged.
            LayoutRebuilder.MarkLayoutForRebuild(rect);
            Player.Frame();
            Assert.Equal(new Vector2(200, 100), rect.sizeDelta);

            var element = Scene.Add<ChildLimitedLayoutElement>("Scroll", root);
            var content = (RectTransform)Scene.Node("Content", element.gameObject).transform;
            // preferredHeight acts as a cap on the child's height. With the cap at 300, a 120-high
            // child gives 120 and a 500-high child gives 300.
            element.preferredHeight = 300;
            content.sizeDelta = new Vector2(100, 120);
            Assert.Equal(120, element.preferredHeight);
            content.sizeDelta = new Vector2(100, 500);
            Assert.Equal(300, element.preferredHeight);
        }

        [Fact]
        public void Objects_follow_their_switch_and_platform_and_the_version_is_shown()
        {
            App.Start(boot: false);
            Player.Version = "2.3.1";
            var root = App.Root();
            var extras = new[] { Scene.Node("Extra1", root, false), Scene.Node("Extra2", root, false) };
            var panel = Scene.Node("Panel", root, false);
            // The extras follow the panel's active state both ways, turning on and off with it.
            panel.AddComponent<EnableAdditionalObjects>().objects = new List<GameObject>(extras);
            var here = Scene.Node("Here", root, false);
            var elsewhere = Scene.Node("Elsewhere", root);
            var other = Application.platform == RuntimePlatform.Android ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
            // ShowHere lists the current platform and so activates Here. ShowElsewhere lists only
            // the other platform and deactivates Elsewhere, which starts active.
            var show = Scene.Add<ShowHideOnPlatform>("ShowHere", root);
            (show.Enable, show.Platforms, show.Objects) = (true, new[] { other, Application.platform }, new[] { here });
            var hide = Scene.Add<ShowHideOnPlatform>("ShowElsewhere", root);
            (hide.Enable, hide.Platforms, hide.Objects) = (true, new[] { other }, new[] { elsewhere });
            var version = Scene.Add<TextMeshProUGUI>("Version", root);
            version.gameObject.AddComponent<VersionText>();
            root.SetActive(true);

            Assert.True(here.activeSelf && !elsewhere.activeSelf);
            Assert.Equal("2.3.1", version.text);
            panel.SetActive(true);
            Assert.True(extras[0].activeSelf && extras[1].activeSelf);
            panel.SetActive(false);
            Assert.False(extras[0].activeSelf || extras[1].activeSelf);
        }

        [Fact]
        public void LinearAnimation_tweens_along_the_curve_sets_position_and_alpha_calls_back_and_a_new_tween_cancels_the_old()
        {
            App.Start(boot: false);
            var root = App.Root();
            var (a, b, target) = (Scene.Node("A", root).transform, Scene.Node("B", root).transform, Scene.Node("Panel", root).transform);
            b.position = new Vector3(100, 0, 0);
            var image = target.gameObject.AddComponent<Image>();
            image.color = new Color(1, 0, 0, 0);
            var animation = target.gameObject.AddComponent<LinearAnimation>();
            // The keyframes are (0,0), (0.5,0.8) and (1,1), so halfway through a tween the curve
            // gives 0.8.
            animation.ScriptCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 1));
            animation.Sets = new LinearAnimation.IAnimSet[]
            {
                new LinearAnimation.PositionAnimSet { Target = target, A = a, B = b },
                new LinearAnimation.ColorAlphaAnimSet { Target = image, A = 0, B = 1 },
            };
            root.SetActive(true);
            var done = new List<string>();

            animation.TweenOn(0.5f, () => done.Add("on"));
            // After fourteen frames, Lerp is expected to report the curve's value, 0.8.
            Player.RunFrames(14);
            Assert.Equal(0.8f, animation.Lerp, 3);
            // Targets are checked a frame after Lerp. 0.8 of the way from A at x 0 to B at x 100
            // is x 80, and alpha goes from 0 to 0.8 while red, green and blue stay at 1, 0, 0.
            Player.Frame();
            Assert.Equal(80, target.position.x, 2);
            Assert.Equal((1f, 0f, 0f), (image.color.r, image.color.g, image.color.b));
            Assert.Equal(0.8f, image.color.a, 2);
            Assert.True(Player.RunUntil(() => done.Count > 0, 30));
            Assert.Equal(new[] { "on" }, done);
            Player.Frame();
            Assert.Equal((100f, 1f), (target.position.x, image.color.a));

            animation.TweenOff(0.5f, () => done.Add("off"));
            Player.RunFrames(5);
            // Starting TweenOn five frames into TweenOff cancels the off tween. Its callback never
            // fires, only "on again" does, and Lerp finishes at 1.
            animation.TweenOn(0.5f, () => done.Add("on again"));
            Assert.True(Player.RunUntil(() => done.Count > 1, 60));
            Player.RunFrames(30);
            Assert.Equal(1f, animation.Lerp);
            Assert.Equal(new[] { "on", "on again" }, done);
        }
    }
}
