/*
 * Tests each content view made from a content block, along with the quiz and the video and image
 * preview popups. Views registers a ContentComponentFactory whose prefabs map each content key to
 * one inactive view; calling GetObject on a block then returns a view from that prefab, set up
 * with the block's values. End frees a view, and in the text, picture and video tests the next
 * GetObject of the same kind returns that same instance. Start boots the app, leaves edit mode and
 * loads English terms before any view is built. Font sizes here are FontSize times 20: 2 gives 40,
 * 1.5 gives 30 and 0.5 gives 10.
 */
using System.Linq;
using System.Threading;
using Example;
using FactorySystem;
using I2.Loc;
using NorveZo.Data.Content;
using NorveZo.UI;
using NorveZo.UI.Content;
using NorveZo.UI.EditMode;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Utils;
using Xunit;
using E = NorveZo.Data.Content.ContentComponent.EContentComponent;

namespace Tests
{
    /// <summary>Content view prefabs as the ContentComponentFactory asset holds them: inactive, one per key.</summary>
    public static class Views
    {
        /// <summary>
        /// Each call builds a new factory from the given pairs. ToDictionary throws on a repeated
        /// key, so each key may appear only once per call.
        /// </summary>
        public static void Factory(params (E key, IPooledObject prefab)[] prefabs)
        {
            var factory = ScriptableObject.CreateInstance<ContentComponentFactory>();
            Inspector.Set(factory, "prefabs", prefabs.ToDictionary(p => p.key, p => p.prefab));
            // The factory is stored under its type name, the name GetObject finds it by in these
            // tests.
            Resources.Add(nameof(ContentComponentFactory), factory);
        }


        public static TextContentView TextView()
        {
            var view = App.Root("TextView").AddComponent<TextContentView>();
            view.Loc = App.Label("Text", view.gameObject);
            view.Text = view.Loc.GetComponent<TextMeshProUGUI>();
            view.TooltipButton = Scene.Node("TooltipButton", view.gameObject);
            view.Tooltip = view.TooltipButton.AddComponent<Tooltip>();
            var tooltip = Scene.Node("Tooltip", view.TooltipButton, false);
            // The private _tooltip node is hidden under the button, and TooltipLoc sits inside it,
            // so hiding that node hides the tooltip text; the text test checks exactly that
            // parent.
            Inspector.Set(view.Tooltip, "_tooltip", tooltip);
            view.TooltipLoc = App.Label("TooltipText", tooltip);
            return view;
        }

        public static ArtContentView ArtView()
        {
            var view = App.Root("ArtView").AddComponent<ArtContentView>();
            (view.Image, view.Loc) = (Scene.Add<Image>("Image", view.gameObject), App.Label("Caption", view.gameObject));
            // The preview button holds the view's own image, so a click can open the preview popup
            // with this sprite, as the last test does.
            view.Image.gameObject.AddComponent<ImagePreviewButton>().image = view.Image;
            return view;
        }

        public static DownloadFileContentView DownloadView()
        {
            var view = App.Root("DownloadView").AddComponent<DownloadFileContentView>();
            view.Loc = App.Label("Label", view.gameObject);
            view.Text = view.Loc.GetComponent<TextMeshProUGUI>();
            // A tap on the view reaches OnDownload only through this listener.
            view.gameObject.AddComponent<Button>().onClick.AddListener(view.OnDownload);
            return view;
        }

        /// <summary>
        /// The view may be null: the preview popup test builds two buttons with no view and leaves
        /// the popup to drive them.
        /// </summary>
        public static VideoPlayPause PlayPause(GameObject parent, VideoContentView view)
        {
            var button = Scene.Add<Button>("PlayPause", parent);
            var playPause = button.gameObject.AddComponent<VideoPlayPause>();
            (playPause.VideoView, playPause.Image) = (view, button.gameObject.AddComponent<Image>());
            (playPause.PlaySprite, playPause.PauseSprite) = (new Sprite(), new Sprite());
            button.onClick.AddListener(playPause.RelayPlayPause);
            return playPause;
        }

        public static VideoContentView VideoView()
        {
            var root = App.Root("VideoView");
            var view = root.AddComponent<VideoContentView>();
            (view.Player, view.RawImage, view.SeekSlider) = (root.AddComponent<VideoPlayer>(), Scene.Add<RawImage>("Screen", root), Scene.Add<Slider>("Seek", root));
            (view.NoVideoInfo, view.LoadingBlock) = (Scene.Node("NoVideo", root), Scene.Node("Loading", root));
            var bar = Scene.Node("ControlBar", root);
            var playPause = PlayPause(bar, view);
            (playPause.VideoControlBar, playPause.VideoControlBarVisibilityTime) = ((RectTransform)bar.transform, 0.25f);
            playPause.VideoControlBar.sizeDelta = new Vector2(400, 40);
            var seeker = bar.AddComponent<VideoSeeker>();
            seeker.VideoView = view;
            // The slider reaches the seeker only through this listener, and the seeker then sets
            // the player frame.
            view.SeekSlider.onValueChanged.AddListener(seeker.RelaySeek);
            Scene.Add<VideoPreviewButton>("Enlarge", bar).Content = view;
            return view;
        }

        public static VideoContentView Video(ulong frames)
        {
            var clip = new VideoClip();
            // The frame count is written into the clip's private m_FrameCount; the view's seek
            // slider takes its maximum from it, so 300 gives a maxValue of 300.
            Inspector.Set(clip, "m_FrameCount", frames);
            return (VideoContentView)new VideoContent { Clip = clip }.GetObject();
        }
    }

    /// <summary>Each content view, the quiz, and video and picture viewing.</summary>
    public class ContentTests
    {
        static void Start(params string[] englishTerms)
        {
            App.Start();
            // Views are built outside edit mode because the flag is cleared here, before any
            // GetObject call.
            EditModeSwitch.IsEditMode = false;
            App.Language("English", englishTerms);
        }

        [Fact]
        public void Text_and_title_views_take_term_and_size_and_show_a_tooltip_button_only_with_a_tooltip()
        {
            Start("Text/Body", "Body", "Title/Head", "Head", "Title/Tip", "A tip");
            Views.Factory((E.TextContent, Views.TextView()), (E.TitleContent, Views.TextView()));

            // No HasTooltip is set, so the tooltip button stays hidden; FontSize 2 becomes 40.
            var text = (TextContentView)new TextContent { Content = "Text/Body", FontSize = 2 }.GetObject();
            Assert.Equal(("Body", 40f, false), (text.Text.text, text.Text.fontSize, text.TooltipButton.activeSelf));
            var title = (TextContentView)new TitleContent { Content = "Title/Head", FontSize = 1.5f, HasTooltip = true, TooltipContent = "Title/Tip" }.GetObject();
            Assert.Equal(("Head", 30f, true), (title.Text.text, title.Text.fontSize, title.TooltipButton.activeSelf));
            Assert.Equal("A tip", App.Text(title.TooltipLoc));

            // The tooltip is forced open before End, so the check below shows that End hides it
            // again.
            title.Tooltip.OverrideShow(true);
            title.End();
            Assert.False(title.TooltipLoc.transform.parent.gameObject.activeSelf);
            // The same instance is reused for a block with no tooltip, and its button is hidden
            // again.
            Assert.Same(title, new TitleContent { Content = "Title/Head", FontSize = 1 }.GetObject());
            Assert.False(title.TooltipButton.activeSelf);
            // One more frame catches any error logged on the frame after the view is reused.
            Player.Frame();
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Picture_gets_its_sprite_a_frame_later_hides_an_empty_caption_and_releases_the_asset()
        {
            Start("Art/Caption", "A cat");
            var sprite = new Sprite();
            // The resource key matches the reference's guid, so loading the reference yields this
            // sprite.
            Resources.Add("guid-cat", sprite);
            Views.Factory((E.ArtContent, Views.ArtView()));
            var reference = new AssetReference("guid-cat");

            var view = (ArtContentView)new ArtContent { ImageReference = reference, Text = "Art/Caption" }.GetObject();
            // The sprite arrives only after a frame, so it is still null straight after GetObject.
            Assert.Null(view.Image.sprite);
            Player.Frame();
            Assert.Same(sprite, view.Image.sprite);
            Assert.Equal((true, "A cat"), (view.Loc.gameObject.activeSelf, App.Text(view.Loc)));

            // End clears the image and releases the loaded asset, which leaves reference.Asset
            // null.
            view.End();
            Assert.Null(view.Image.sprite);
            Assert.Null(reference.Asset);
            // Reusing the view with an empty Text hides the caption instead of showing an empty
            // label.
            Assert.Same(view, new ArtContent { ImageReference = reference, Text = "" }.GetObject());
            Assert.False(view.Loc.gameObject.activeSelf);
        }

        [Fact]
        public void Gallery_fills_one_slot_per_picture_and_hides_extra_slots_and_dash_captions()
        {
            Start("Gallery/One", "First");
            var (sprites, refs) = (new[] { new Sprite(), new Sprite() }, new[] { new AssetReference("g0"), new AssetReference("g1") });
            Resources.Add("g0", sprites[0]);
            Resources.Add("g1", sprites[1]);
            var prefab = App.Root("GalleryView").AddComponent<MultiArtContentView>();
            // There are three slots for two pictures, so the third slot must stay empty and
            // hidden.
            for (var i = 0; i < 3; i++)
            {
                var slot = Scene.Add<MultiArtPicture>($"Slot{i}", prefab.gameObject);
                (slot.Image, slot.Text) = (slot.gameObject.AddComponent<Image>(), App.Label("Caption", slot.gameObject));
            }
            Inspector.Set(prefab, "Loc", App.Label("Text", prefab.gameObject)); // the editor's OnValidate collects the slots
            Views.Factory((E.MultiArtContent, prefab));

            var view = (MultiArtContentView)new MultiArtContent
            {
                References = new[]
                {
                    new MultiArtContent.AssetRefTextTuple { Art = refs[0], TextTerm = "Gallery/One" },
                    new MultiArtContent.AssetRefTextTuple { Art = refs[1], TextTerm = "-" },
                },
                Text = "-",
            }.GetObject();
            Player.Frame();
            Assert.Equal(new[] { sprites[0], sprites[1], null }, view.Images.Select(s => s.Image.sprite));
            Assert.Equal(new[] { true, true, false }, view.Images.Select(s => s.gameObject.activeSelf));
            // The first caption is shown, the "-" caption is hidden, and the view's own Loc, whose
            // Text is "-", is hidden as well.
            Assert.Equal(new[] { true, false, false }, view.Images.Take(2).Select(s => s.Text.gameObject.activeSelf).Append(view.Loc.gameObject.activeSelf));

            view.End();
            Assert.All(view.Images, s => Assert.Null(s.Image.sprite));
            // End clears every slot and releases both references.
            Assert.All(refs, r => Assert.Null(r.Asset));
        }

        public class CustomProbe : CustomContentView
        {
            /// <summary>
            /// This exposes the protected Properties so the custom test can check what GetObject
            /// passed in.
            /// </summary>
            public CustomContent.EmptyProperties Given => Properties;
        }

        [Fact]
        public void Equation_download_and_custom_views_begin_from_their_blocks()
        {
            Start("Eq/Square", "x^2", "Sheet/Label", "Worksheet");
            var equation = App.Root("EquationView").AddComponent<EquationContentView>();
            equation.Text = Scene.Add<TEXDraw>("Equation", equation.gameObject);
            equation.Loc = equation.Text.gameObject.AddComponent<Localize>();
            (equation.Loc.LocalizeCallBack.Target, equation.Loc.LocalizeCallBack.MethodName) = (equation, nameof(EquationContentView.OnLocalize));
            Views.Factory((E.EquationContent, equation), (E.DownloadFileContent, Views.DownloadView()));

            var eq = (EquationContentView)new EquationContent { Content = "Eq/Square", FontSize = 1.5f }.GetObject();
            Assert.Equal(("x^2", 30f), (eq.Text.text, eq.Text.size));
            // The Url term has no English text registered; only the label and the size (0.5
            // becomes 10) are checked.
            var download = (DownloadFileContentView)new DownloadFileContent { Text = "Sheet/Label", Url = "Sheet/Url", FontSize = 0.5f }.GetObject();
            Assert.Equal(("Worksheet", 10f), (download.Text.text, download.Text.fontSize));

            var custom = App.Root("Custom").AddComponent<CustomProbe>();
            var made = (CustomProbe)new CustomContent { Prefab = custom }.GetObject();
            // GetObject returns a clone of the given prefab, not the prefab itself, active and not
            // marked Free, with empty properties whose Reference is null.
            Assert.NotSame(custom, made);
            Assert.True(made.gameObject.activeSelf && !made.Free);
            Assert.Null(Assert.IsType<CustomContent.EmptyProperties>(made.Given).Reference);
        }

        static QuizContentView QuizView()
        {
            // The answer prefab is cloned by each question, and its colour preset paints the
            // answer text.
            var answer = App.Root("Answer").AddComponent<QuizAnswer>();
            (answer.Toggle, answer.AnswerText) = (answer.gameObject.AddComponent<Toggle>(), Scene.Add<TextMeshProUGUI>("Text", answer.gameObject));
            answer.AnswerColorSet = answer.AnswerText.gameObject.AddComponent<ColorPresetSet>();
            answer.AnswerColorSet.ColorPreset = ColorPresetSet.EColorPreset.Image;
            Inspector.Set(answer.AnswerColorSet, "_graphic", answer.AnswerText);

            var question = App.Root("Question").AddComponent<QuizQuestion>();
            (question.Prefab, question.QuestionText) = (answer, Scene.Add<TextMeshProUGUI>("Question", question.gameObject));
            (question.Group, question.fitter) = (question.gameObject.AddComponent<ToggleGroup>(), question.gameObject.AddComponent<ContentSizeFitter>());
            question.Group.enabled = false; // several answers of a question may be on

            var view = App.Root("QuizView").AddComponent<QuizContentView>();
            (view.Prefab, view.WrongTerm, view.CorrectTerm) = (question, "Quiz/Wrong", "Quiz/Correct");
            view.ResponseLoc = App.Label("Response", view.gameObject);
            view.ResponseText = view.ResponseLoc.GetComponent<TMP_Text>();
            view.AnswerButton = Scene.Node("AnswerButton", view.gameObject);
            (view.AnswerTooltip, view.Bottom) = (App.Label("Answer", view.AnswerButton), Scene.Node("Bottom", view.gameObject).transform);
            Views.Factory((E.QuizContent, view));
            return view;
        }

        /// <summary>
        /// This groups answers by question in child order, so tests can reach a given answer's
        /// toggle by index.
        /// </summary>
        static QuizAnswer[][] Answers(QuizContentView view)
            => view.GetComponentsInChildren<QuizQuestion>().Select(q => q.GetComponentsInChildren<QuizAnswer>()).ToArray();

        [Fact]
        public void Quiz_builds_its_questions_and_checks_right_and_wrong_answers()
        {
            // In the quiz text a line starting with "#" begins a question, "+" marks a right
            // answer and "-" a wrong one; the checks below follow from choosing yes, a and b.
            Start("Quiz/Text", "#Q1\n+yes\n-no\n#Q2\n+a\n+b\n-c", "Quiz/Correct", "Correct!", "Quiz/Wrong", "Wrong", "Quiz/Answer", "yes; a and b");
            QuizView();
            var colors = ColorPresetSettings.Instance.ActiveColorSet;

            var view = (QuizContentView)new QuizContent { Content = "Quiz/Text", Answer = "Quiz/Answer", FontSize = 1 }.GetObject();
            Assert.Equal(new[] { "Q1", "Q2" }, view.GetComponentsInChildren<QuizQuestion>().Select(q => q.QuestionText.text));
            var answers = Answers(view);
            Assert.Equal(new[] { "yes no", "a b c" }, answers.Select(q => string.Join(" ", q.Select(a => a.AnswerText.text))));
            Assert.False(view.AnswerButton.activeSelf);

            (answers[0][0].Toggle.isOn, answers[1][0].Toggle.isOn, answers[1][1].Toggle.isOn) = (true, true, true);
            // Every "+" answer is chosen and no "-" answer, so the result is Correct in GoodColor,
            // and the answer button shows with the Answer term's text.
            view.Check();
            Assert.Equal(("Correct!", colors.GoodColor, true), (view.ResponseText.text, view.ResponseText.color, view.AnswerButton.activeSelf));
            Assert.Equal("yes; a and b", App.Text(view.AnswerTooltip));
            // After five frames the chosen right answer b is GoodColor, while the unchosen wrong
            // answer c keeps TextColor.
            Player.RunFrames(5);
            Assert.Equal((colors.GoodColor, colors.TextColor), (answers[1][1].AnswerText.color, answers[1][2].AnswerText.color));

            // Adding the wrong answer c turns the result to Wrong in BadColor and hides the answer
            // button.
            answers[1][2].Toggle.isOn = true;
            view.Check();
            Assert.Equal(("Wrong", colors.BadColor, false), (view.ResponseText.text, view.ResponseText.color, view.AnswerButton.activeSelf));
            Player.RunFrames(5);
            Assert.Equal(colors.BadColor, answers[1][2].AnswerText.color);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Random_order_keeps_the_question_first_stray_answers_are_dropped_and_no_answer_term_no_button()
        {
            // "+stray" comes before any "#", so it belongs to no question and is dropped; one
            // question with five answers remains.
            Start("Quiz/Mixed", "+stray\n#Q\n+w\n-x\n-y\n-z\n-v", "Quiz/Correct", "Correct!");
            QuizView();

            var view = (QuizContentView)new QuizContent { Content = "Quiz/Mixed", RandomOrder = true, FontSize = 1 }.GetObject();
            var question = view.GetComponentsInChildren<QuizQuestion>().Single();
            // Random order shuffles only the answers, and the question text stays the first child.
            Assert.Same(question.QuestionText.transform, question.transform.GetChild(0));
            var order = Answers(view)[0].Select(a => a.AnswerText.text).ToArray();
            Assert.Equal(new[] { "v", "w", "x", "y", "z" }, order.OrderBy(a => a));
            // The set of answers is unchanged but the order is expected to differ from the written
            // order.
            Assert.NotEqual(new[] { "w", "x", "y", "z", "v" }, order);

            // Choosing only the right answer w gives Correct, yet with no Answer term the answer
            // button stays hidden.
            Answers(view)[0].Single(a => a.AnswerText.text == "w").Toggle.isOn = true;
            view.Check();
            Assert.Equal(("Correct!", false), (view.ResponseText.text, view.AnswerButton.activeSelf));
        }

        [Fact]
        public void Video_view_plays_on_one_texture_seeks_and_hides_its_control_bar_while_playing()
        {
            Start();
            Views.Factory((E.VideoContent, Views.VideoView()));
            var view = Views.Video(300);
            // The view makes a RenderTexture as the player's target and shows that same texture in
            // its RawImage.
            var texture = Assert.IsType<RenderTexture>(view.Player.targetTexture);
            Assert.Same(texture, view.RawImage.texture);
            // With a clip, the no-video note is hidden, the slider maximum is the 300 frames, and
            // the player sits at frame 1.
            Assert.Equal((false, 300f, 1L), (view.NoVideoInfo.activeSelf, view.SeekSlider.maxValue, view.Player.frame));
            // A slider value of 120.7 seeks to frame 120, dropping the fraction.
            view.SeekSlider.value = 120.7f;
            Assert.Equal(120, view.Player.frame);

            var playPause = view.GetComponentsInChildren<VideoPlayPause>().Single();
            var (bar, button) = (playPause.VideoControlBar, playPause.GetComponent<Button>());
            Player.Frame();
            Assert.Same(playPause.PlaySprite, playPause.Image.sprite);
            App.Tap(button);
            Player.Frame();
            // Play shows the pause sprite and keeps the bar up at y = 0.
            Assert.Equal((true, playPause.PauseSprite, 0f), (view.Player.isPlaying, playPause.Image.sprite, bar.anchoredPosition.y));
            // 400 ms is longer than the 0.25 s visibility time, so the next frame finds the bar
            // slid down to -40.
            Thread.Sleep(400);
            Player.Frame();
            Assert.Equal(-40, bar.anchoredPosition.y);
            // A tap while the bar is hidden brings it back without pausing; only the next tap
            // pauses.
            App.Tap(button);
            Player.Frame();
            Assert.Equal((true, 0f), (view.Player.isPlaying, bar.anchoredPosition.y));
            App.Tap(button);
            Assert.False(view.Player.isPlaying);

            view.End();
            // A block with no clip reuses the same view, shows the no-video note, sets the slider
            // maximum to 0 and keeps the same texture.
            Assert.Same(view, new VideoContent().GetObject());
            Assert.Equal((true, 0f, texture), (view.NoVideoInfo.activeSelf, view.SeekSlider.maxValue, view.RawImage.texture));
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Seeker_mirrors_the_frame_but_not_while_dragging_nor_until_0_2_s_after()
        {
            Start();
            Views.Factory((E.VideoContent, Views.VideoView()));
            var view = Views.Video(300);
            var seeker = view.GetComponentsInChildren<VideoSeeker>().Single();

            view.Player.frame = 50;
            // The slider follows the player's frame within two frames.
            Player.RunFrames(2);
            Assert.Equal(50, view.SeekSlider.value);
            // While a drag is running the slider stays at 50 even though the frame moved to 80.
            seeker.OnBeginDrag(null);
            view.Player.frame = 80;
            Player.RunFrames(2);
            Assert.Equal(50, view.SeekSlider.value);
            seeker.OnEndDrag(null);
            // Six frames after the drag ends the slider still holds; seven more frames later it
            // has caught up to 80.
            Player.RunFrames(6);
            Assert.Equal(50, view.SeekSlider.value);
            Player.RunFrames(7);
            Assert.Equal(80, view.SeekSlider.value);
        }

        [Fact]
        public void Preview_buttons_open_the_video_and_image_popups_through_the_menu_singleton()
        {
            Start();
            var root = App.Root("Popups");
            var menus = Scene.Node("Menus", root, false);
            // The preview buttons reach the menus through this singleton's controller.
            root.AddComponent<MenuControllerSingleton>().Controller = Scene.Controller(root, menus);
            var video = root.AddComponent<VideoPreviewPopup>();
            video.ThisMenu = Scene.Menu("VideoPreview", menus);
            var menu = video.ThisMenu.gameObject;
            (video.RawImage, video.PlayPause1, video.PlayPause2) = (Scene.Add<RawImage>("Screen", menu), Views.PlayPause(menu, null), Views.PlayPause(menu, null));
            video.Seeker = Scene.Add<VideoSeeker>("Seeker", menu);
            // The popup's seeker drives this extra slider, which the checks below read.
            video.Seeker.AdditionalSlider = video.Seeker.gameObject.AddComponent<Slider>();
            var image = root.AddComponent<ImagePreviewPopup>();
            image.ThisMenu = Scene.Menu("ImagePreview", menus);
            image.Preview = Scene.Add<Image>("Preview", image.ThisMenu.gameObject);
            root.SetActive(true);
            Views.Factory((E.VideoContent, Views.VideoView()), (E.ArtContent, Views.ArtView()));

            var clip = Views.Video(300);
            // Clicking enlarge opens the video popup, which shows the clip's own render texture
            // and sets its slider maximum to the clip's 300 frames.
            clip.GetComponentsInChildren<VideoPreviewButton>().Single().OnClick();
            Assert.True(menu.activeInHierarchy);
            Assert.Same(clip.Player.targetTexture, video.RawImage.texture);
            Assert.Equal(300f, video.Seeker.AdditionalSlider.maxValue);
            // Tapping the popup's second play button starts the clip in the content view itself.
            App.Tap(video.PlayPause2.GetComponent<Button>());
            Assert.True(clip.Player.isPlaying);
            clip.Player.frame = 42;
            Player.Frame();
            // After one frame the popup slider mirrors the clip's frame, 42.
            Assert.Equal(42f, video.Seeker.AdditionalSlider.value);

            var sprite = new Sprite();
            Resources.Add("guid-map", sprite);
            var art = (ArtContentView)new ArtContent { ImageReference = new AssetReference("guid-map"), Text = "" }.GetObject();
            // A frame passes first so the sprite is loaded before the preview opens; the popup
            // then shows that sprite.
            Player.Frame();
            art.GetComponentsInChildren<ImagePreviewButton>().Single().OnClick();
            Assert.True(image.ThisMenu.gameObject.activeInHierarchy);
            Assert.Same(sprite, image.Preview.sprite);
            Assert.Empty(App.Errors);
        }
    }
}
