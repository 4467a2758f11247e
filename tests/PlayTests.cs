/*
 * Plays a module through a hand-built play menu: a PlaymodeController on the root, a content
 * window that builds views for the current page's blocks, and an optional page list whose rows
 * select pages. Module() puts the pages into the current module through the data system before the
 * menu is built, and the menu picks its starting page when its root is activated. The tests check
 * stepping past disabled pages, the state of the Prev and Next buttons, the text shown for each
 * block, and guides and download links that open a URL term in the current language.
 */
using System.Linq;
using Example;
using I2.Loc;
using NorveZo.Data.Content;
using NorveZo.Data.Page;
using NorveZo.UI;
using NorveZo.UI.Animation;
using NorveZo.UI.Content;
using NorveZo.UI.EditMode;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static NorveZo.Data.Content.ContentComponent;

namespace Tests
{
    /// <summary>Playing a module, downloads and guides.</summary>
    public class PlayTests
    {
        /// <summary>The play menu: its controller on the root (the list's rows call it), the content window, the page list.</summary>
        sealed class PlayMenu
        {
            public GameObject Root;
            public PlaymodeController Controls;
            public ContentWindowView Window;
            public PageListView List;

            /// <summary>
            /// Builds everything under an App root, which the caller activates once the module is
            /// set; without the list, List stays null and Rows cannot be used.
            /// </summary>
            public PlayMenu(bool withList = true, bool ignoreInactive = false)
            {
                Root = App.Root("Play");
                Controls = Root.AddComponent<PlaymodeController>();
                Window = Scene.Add<ContentWindowView>("Window", Root);
                Window.scroll = Window.gameObject.AddComponent<ScrollRect>();
                (Controls.ContentWindow, Controls.IgnoreInactive) = (Window, ignoreInactive);
                (Controls.PrevPageButton, Controls.NextPageButton) = (Button("Prev"), Button("Next"));
                if (!withList) return;
                List = Scene.Add<PageListView>("Pages", Root);
                (List.Group, List.ContentWindow, List.Controls) = (List.gameObject.AddComponent<ToggleGroup>(), Window, Controls);
                Controls.PageListView = List;
            }

            /// <summary>
            /// Each control button gets a colour preset on its own Image, because the button state
            /// is read from the preset's Alpha as well as from interactable.
            /// </summary>
            PlaymodeController.ControllButtonReference Button(string name)
            {
                var button = Scene.Add<Button>(name, Root);
                var colors = button.gameObject.AddComponent<ColorPresetSet>();
                colors.ColorPreset = ColorPresetSet.EColorPreset.Image;
                Inspector.Set(colors, "_graphic", button.gameObject.AddComponent<Image>());
                return new PlaymodeController.ControllButtonReference { Button = button, ColorPresetSet = colors };
            }

            /// <summary>
            /// Pairs of interactable and alpha; the tests expect (true, 1) for a usable button and
            /// (false, 0.333) for an unusable one.
            /// </summary>
            public (bool, float) Prev => (Controls.PrevPageButton.Button.interactable, Controls.PrevPageButton.ColorPresetSet.Alpha);
            public (bool, float) Next => (Controls.NextPageButton.Button.interactable, Controls.NextPageButton.ColorPresetSet.Alpha);

            public TextContentView[] Shown => Window.GetComponentsInChildren<TextContentView>();
            public PageEntry[] Rows => List.GetComponentsInChildren<PageEntry>();
        }

        /// <summary>
        /// The prefab the page list clones for each page; the toggle's change calls OnClick, so
        /// clicking a row selects its page.
        /// </summary>
        static PageEntry Row()
        {
            var row = App.Root("PageRow").AddComponent<PageEntry>();
            row.MainToggle = row.gameObject.AddComponent<Toggle>();
            row.MainToggle.onValueChanged.AddListener(row.OnClick);
            row.Title = App.Label("Title", row.gameObject);
            row.fitter = row.gameObject.AddComponent<ContentSizeFitter>();
            return row;
        }

        /// <summary>
        /// Makes one page per tuple with terms Page/0, Page/1 and so on, each using row as its list
        /// prefab, wraps them in module 1 and makes it current; the pages come back in order.
        /// </summary>
        static PageData[] Module(PageEntry row, params (bool enabled, ContentComponent[] blocks)[] pages)
        {
            var data = pages.Select((p, i) =>
            {
                var page = Catalogue.Page($"Page/{i}", p.blocks);
                (page.IsEnabled, page.Prefab) = (p.enabled, row);
                return page;
            }).ToArray();
            // Page i gets id 10 + i, so three pages get 10, 11 and 12.
            var module = Catalogue.Module(1, true, data.Select((p, i) => (10 + i, p)).ToArray());
            NorveZo.Systems.AppSystems.Instance.DataSystem.SetCurrentModule(module);
            return data;
        }

        static ContentComponent[] Text(string term, float size = 1) => new ContentComponent[] { new TextContent { Content = term, FontSize = size } };

        [Fact]
        public void Play_menu_shows_the_first_page_steps_past_disabled_ones_and_lists_every_page()
        {
            App.Start();
            // Only Page/0 and Text/Last get English text, so the other row titles are expected to
            // be empty.
            App.Language("English", "Page/0", "Start", "Text/Last", "The end");
            Views.Factory((EContentComponent.TextContent, Views.TextView()), (EContentComponent.TitleContent, Views.TextView()));
            var pages = Module(Row(),
                (true, new ContentComponent[] { new TitleContent { Content = "Text/Title", FontSize = 2 }, new TextContent { Content = "Text/One", FontSize = 1 } }),
                (false, Text("Text/Hidden")),
                (true, Text("Text/Last", 2)));
            var menu = new PlayMenu();
            menu.Root.SetActive(true);
            // Fifteen frames let the window and the list build their views.
            Player.RunFrames(15);

            Assert.Same(pages[0], menu.Window.CurrentPage);
            Assert.Equal(new[] { "Text/Title", "Text/One" }, menu.Shown.Select(v => v.Loc.Term));
            Assert.Equal(new[] { "Start", "", "" }, menu.Rows.Select(r => App.Text(r.Title)));
            Assert.Equal(new[] { true, false, false }, menu.Rows.Select(r => r.MainToggle.isOn));
            // Nothing comes before the first enabled page, so Prev is off and dimmed.
            Assert.Equal(((false, 0.333f), (true, 1f)), (menu.Prev, menu.Next));

            var textView = menu.Shown[1];
            // The scroll is moved to the bottom so the test can see the page change reset it to
            // the top, 1.
            menu.Window.scroll.verticalNormalizedPosition = 0;
            // Forward skips the disabled second page, and the window reuses the same text view for
            // the new block instead of making another.
            menu.Controls.OnForward();
            Assert.Same(pages[2], menu.Window.CurrentPage);
            Assert.Same(textView, menu.Shown.Single());
            // FontSize 2 is expected to display at 40 here.
            Assert.Equal(("The end", 40f), (textView.Text.text, textView.Text.fontSize));
            Assert.Equal(1f, menu.Window.scroll.verticalNormalizedPosition);
            Assert.Equal(new[] { false, false, true }, menu.Rows.Select(r => r.MainToggle.isOn));
            Assert.Equal(((true, 1f), (false, 0.333f)), (menu.Prev, menu.Next));
            menu.Controls.OnForward();
            // On the last enabled page Forward stays where it is.
            Assert.Same(pages[2], menu.Window.CurrentPage);

            // Clicking a row reaches the disabled page directly, and from there both directions
            // are open.
            menu.Rows[1].SimulateClick();
            Assert.Same(pages[1], menu.Window.CurrentPage);
            Assert.Equal(((true, 1f), (true, 1f)), (menu.Prev, menu.Next));
            menu.Controls.OnBack();
            Assert.Same(pages[0], menu.Window.CurrentPage);

            var editor = App.Root("Editor");
            // With edit mode switched on, the same size-2 text is expected at 28 instead of 40.
            editor.AddComponent<EditModeSwitch>().TurnTo = true;
            editor.SetActive(true);
            menu.Rows[2].SimulateClick();
            Assert.Equal(28f, menu.Shown.Single().Text.fontSize);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Disabled_pages_are_skipped_unless_IgnoreInactive_and_no_enabled_page_shows_nothing()
        {
            App.Start();
            Views.Factory((EContentComponent.TextContent, Views.TextView()));
            // The pages alternate between disabled and enabled, starting disabled.
            var pages = Module(Row(), (false, Text("A")), (true, Text("B")), (false, Text("C")), (true, Text("D")));

            var skipping = new PlayMenu(withList: false);
            skipping.Root.SetActive(true);
            // The first enabled page is chosen at start, and Forward and Back hop over the
            // disabled ones.
            Assert.Same(pages[1], skipping.Window.CurrentPage);
            Assert.Equal(((false, 0.333f), (true, 1f)), (skipping.Prev, skipping.Next));
            skipping.Controls.OnForward();
            Assert.Same(pages[3], skipping.Window.CurrentPage);
            skipping.Controls.OnBack();
            Assert.Same(pages[1], skipping.Window.CurrentPage);

            var all = new PlayMenu(withList: false, ignoreInactive: true);
            all.Root.SetActive(true);
            Assert.Same(pages[0], all.Window.CurrentPage);
            all.Controls.OnForward();
            Assert.Same(pages[1], all.Window.CurrentPage);
            all.Controls.OnForward();
            Assert.Same(pages[2], all.Window.CurrentPage);

            // With no enabled page the window shows nothing and both buttons are off, without
            // logging errors.
            foreach (var page in pages) page.IsEnabled = false;
            var none = new PlayMenu(withList: false);
            none.Root.SetActive(true);
            Assert.Null(none.Window.CurrentPage);
            Assert.Equal(((false, 0.333f), (false, 0.333f)), (none.Prev, none.Next));
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Download_links_and_guides_open_the_url_term_in_the_current_language()
        {
            App.Start();
            // The URL terms differ per language, so the language current at click time decides
            // which URL opens.
            App.Language("English", "Sheet/Url", "https://example.org/en/sheet.pdf", "Guide/Url", "https://example.org/en/guide.pdf",
                "Guide/Title", "Teacher guide", "Guide/Description", "How to use the app");
            App.Language("Deutsch", "Sheet/Url", "https://example.org/de/sheet.pdf", "Guide/Url", "https://example.org/de/guide.pdf");
            Views.Factory((EContentComponent.DownloadFileContent, Views.DownloadView()));
            // GetObject builds the download view through the factory registered just above.
            var download = new DownloadFileContent { Text = "Sheet/Label", Url = "Sheet/Url", FontSize = 1 }.GetObject();

            var root = App.Root("Guides");
            var guide = Scene.Add<GuideEntry>("Guide", root);
            (guide.TitleTerm, guide.DescriptionTerm, guide.DownloadUrlTerm) = ("Guide/Title", "Guide/Description", "Guide/Url");
            (guide.Titles, guide.Descriptions) = (new[] { App.Label("Title", guide.gameObject) }, new[] { App.Label("Description", guide.gameObject) });
            (guide.PanelAnimation, guide.ShadowAnimation) = (Animation("Panel", root), Animation("Shadow", root));
            guide.Clickouts = new[] { Scene.Node("Clickout", root, false) };
            root.SetActive(true);
            Assert.Equal(("Teacher guide", "How to use the app"), (App.Text(guide.Titles[0]), App.Text(guide.Descriptions[0])));

            // The first click shows the clickout blocker and plays the panel animation to its end
            // before the shadow starts; the second hides the blocker, drops the shadow to 0 at
            // once and runs the panel back.
            guide.OnClick();
            Assert.True(guide.Clickouts[0].activeSelf);
            Assert.True(Player.RunUntil(() => guide.PanelAnimation.Lerp == 1, 30));
            Assert.Equal(0, guide.ShadowAnimation.Lerp);
            Assert.True(Player.RunUntil(() => guide.ShadowAnimation.Lerp == 1, 30));
            guide.OnClick();
            Assert.False(guide.Clickouts[0].activeSelf);
            Assert.Equal((0f, 1f), (guide.ShadowAnimation.Lerp, guide.PanelAnimation.Lerp));
            Assert.True(Player.RunUntil(() => guide.PanelAnimation.Lerp == 0, 30));

            App.Tap(download.gameObject.GetComponent<Button>());
            guide.OnDownload();
            LocalizationManager.CurrentLanguage = "Deutsch";
            App.Tap(download.gameObject.GetComponent<Button>());
            guide.OnDownload();
            // Opened links are recorded in order: both English ones, then both Deutsch ones after
            // the language change.
            Assert.Equal(new[] { "https://example.org/en/sheet.pdf", "https://example.org/en/guide.pdf", "https://example.org/de/sheet.pdf",
                "https://example.org/de/guide.pdf" }, Player.OpenedUrls);
            Assert.Empty(App.Errors);
        }

        /// <summary>
        /// No animated sets and a linear 0 to 1 curve, so only Lerp moves, which is all the guide
        /// test reads.
        /// </summary>
        static LinearAnimation Animation(string name, GameObject parent)
        {
            var animation = Scene.Add<LinearAnimation>(name, parent);
            (animation.Sets, animation.ScriptCurve) = (new LinearAnimation.IAnimSet[0], AnimationCurve.Linear(0, 0, 1, 1));
            return animation;
        }
    }
}
