/*
 * Tests the module catalogue screens. Teacher cards and page rows switch modules and pages on and
 * off, a student card and its preview popup lead into play, a teacher card opens into the editor,
 * and a guide card opens and closes. Each test starts the app, builds its scene by hand with the
 * Card, PageRowPrefab, Row, Animation and PreviewPopup helpers, activates the root, then drives
 * taps, clicks and frames. The selection is saved as JSON with module ids under "m" and page ids
 * under "p", and SetCurrentGroup loads it back into the data and into the views still bound to it.
 * Every test ends by expecting App.Errors to be empty.
 */
using System.IO;
using DuloGames.UI;
using Example;
using FactorySystem;
using I2.Loc;
using NorveZo.Data.Module;
using NorveZo.Systems;
using NorveZo.Systems.Web;
using NorveZo.UI.Animation;
using NorveZo.UI.EditMode;
using NorveZo.UI.PlayMode;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;
using Xunit;
using static Tests.App;

namespace Tests
{
    /// <summary>The module catalogue, and the selection on this device made from its cards.</summary>
    public class CatalogueTests
    {
        /// <summary>
        /// The first test reads this path after each tap and overwrites it to steer the next load,
        /// with contents such as {"m":[3],"p":[12]}.
        /// </summary>
        static string SaveFile => Path.Combine(Application.persistentDataPath, "SaveData", "Data");

        /// <summary>
        /// After the language name come alternating term keys and English texts; the assertions
        /// later compare shown text such as "Fractions" or "Grade 5" against these.
        /// </summary>
        static void Terms() => App.Language("English", "Module3/Title", "Fractions", "Module3/Description", "Parts of a whole",
            "Module3/Keywords", "half, third", "Module3/Category", "Maths", "Module3/Program", "Grade 5", "Page/One", "Halves");

        /// <summary>
        /// The image's alpha goes from A = 0 to B = 1 along a straight curve, so a Lerp of 1 means
        /// fully opaque; the teacher card test reads that alpha once the shadow finishes.
        /// </summary>
        static LinearAnimation Animation(string name, GameObject parent, out Image image)
        {
            image = Scene.Add<Image>(name, parent);
            var animation = image.gameObject.AddComponent<LinearAnimation>();
            animation.ScriptCurve = AnimationCurve.Linear(0, 0, 1, 1);
            animation.Sets = new LinearAnimation.IAnimSet[] { new LinearAnimation.ColorAlphaAnimSet { Target = image, A = 0, B = 1 } };
            return animation;
        }

        /// <summary>A teacher's module card as a scene holds it, its toggle wired to OnToggle.</summary>
        static ModuleEntry Card(GameObject parent, ModuleData module, ModuleListView list)
        {
            // Properties carry the module and the list the card reports to; the first two tests
            // pass a null list because they never open or enter the card.
            var go = Scene.Node("ModuleCard", parent);
            var card = go.AddComponent<ModuleEntry>();
            card.Properties = new ModuleEntry.ModuleViewProperties { Module = module, Reference = list };
            (card.Title, card.Description) = (new[] { Label("Title", go) }, new[] { Label("Description", go) });
            (card.Toggle, card.Icon) = (Scene.Add<Toggle>("Toggle", go), Scene.Add<Image>("Icon", go));
            card.Checkmark = Scene.Node("Checkmark", go, false);
            card.CheckmarkHighlight = card.Checkmark.AddComponent<UIHighlightTransition>();
            card.PanelAnimation = Animation("Panel", go, out _);
            card.ShadowAnimation = Animation("Shadow", go, out _);
            // The clickout is placed under the parent, not under the card, and starts hidden;
            // opening the card shows it and closing hides it again.
            card.Clickouts = new[] { Scene.Node("Clickout", parent, false) };
            // A toggle tap reaches the card only through this listener, and the save file writes
            // in the first test depend on it.
            card.Toggle.onValueChanged.AddListener(card.OnToggle);
            return card;
        }

        /// <summary>The page row prefab: inactive, never woken; the pool clones it.</summary>
        static PageEntry PageRowPrefab()
        {
            // The row is built on its own root rather than under the scene root, so only the
            // clones that Row makes are placed in the scene.
            var go = App.Root("PageRow");
            var row = go.AddComponent<PageEntry>();
            row.Title = Label("Title", go);
            (row.MainToggle, row.Toggle) = (Scene.Add<Toggle>("Main", go), Scene.Add<Toggle>("Enabled", go));
            row.fitter = go.AddComponent<ContentSizeFitter>();
            // SetChapterText styles the title by page state: EnabledAlpha 1 for a page that is on,
            // and DisabledAlpha 0.4 with strikethrough for one that is off, as the first test
            // checks.
            row.SetChapterText = row.Title.gameObject.AddComponent<SetChapterTextProperties>();
            (row.SetChapterText.TextMesh, row.SetChapterText.EnabledAlpha, row.SetChapterText.DisabledAlpha)
                = (row.Title.GetComponent<TextMeshProUGUI>(), 1f, 0.4f);
            row.SetChapterText.ColorSet = row.Title.gameObject.AddComponent<ColorPresetSet>();
            (row.SetChapterText.ColorSet.ColorPreset, row.SetChapterText.ColorSet.ColorFlag) = (ColorPresetSet.EColorPreset.Image, ColorPresetSet.EColorFlag.Text);
            // The private _graphic field is set so the colour preset paints the same text mesh
            // whose alpha SetChapterText lowers; the first test runs five frames to check the
            // alpha stays at 0.4.
            Inspector.Set(row.SetChapterText.ColorSet, "_graphic", row.SetChapterText.TextMesh);
            row.Toggle.onValueChanged.AddListener(row.OnToggle);
            return row;
        }

        static PageEntry Row(PageEntry prefab, GameObject parent, NorveZo.Data.Page.PageData page)
        {
            // The second test expects this call to hand back the same row after End, so a freed
            // row is reused before a new clone is made.
            var row = (PageEntry)prefab.GetPooledObject();
            row.transform.SetParent(parent.transform);
            // After Begin the row follows the page and its title term through later loads, until
            // End frees it.
            row.Begin(new PageEntry.PageViewProperties { TitleTerm = page.Title, Page = page });
            return row;
        }

        [Fact]
        public void Teacher_switches_a_module_and_a_page_from_their_cards_saved_on_this_device_and_loaded_back()
        {
            var systems = App.Start();
            Terms();
            var page = Catalogue.Page("Page/One");
            // Module id 3 is made switched off, with the page under id 12; those ids are what
            // appear in the saved JSON.
            var module = Catalogue.Module(3, false, (12, page));
            var root = App.Root();
            var card = Card(root, module, null);
            var prefab = PageRowPrefab();
            root.SetActive(true);
            var row = Row(prefab, root, page);
            Assert.False(card.Toggle.isOn || card.Checkmark.activeSelf);

            Tap(card.Toggle);
            // Tapping the card switched module 3 on. No page is listed yet.
            Assert.Equal("{\"m\":[3],\"p\":[]}", File.ReadAllText(SaveFile));
            Assert.True(module.IsEnabled && card.Toggle.isOn && Shown(card.CheckmarkHighlight));

            Tap(row.Toggle);
            // Page id 12 now appears in "p", and the title is struck through at DisabledAlpha 0.4.
            // Together with the reload below, where an empty "p" turns the row back on, this shows
            // that "p" lists the pages switched off.
            Assert.Equal("{\"m\":[3],\"p\":[12]}", File.ReadAllText(SaveFile));
            var title = row.SetChapterText.TextMesh;
            Assert.Equal(FontStyles.Strikethrough, title.fontStyle);
            Assert.Equal(0.4f, title.color.a);
            // Five frames later the alpha is still 0.4, so nothing that runs per frame lifts it
            // back.
            Player.RunFrames(5);
            Assert.Equal(0.4f, title.color.a);

            // A second tap on a card that is already on leaves the module on, with the toggle and
            // checkmark still shown.
            Tap(card.Toggle);
            Assert.True(module.IsEnabled && card.Toggle.isOn && card.Checkmark.activeSelf);

            (module.IsEnabled, page.IsEnabled) = (false, true);
            // Both flags are flipped in memory only. Reloading brings back the state written
            // above, module on and page off, so a load overrides in-memory changes.
            systems.DataSystem.SetCurrentGroup(new EntityKeyWrapper("any"));
            Assert.True(module.IsEnabled && !page.IsEnabled);

            // With both lists emptied and reloaded, the card turns off. The row toggle turns back
            // on with a normal font because page 12 is no longer listed.
            File.WriteAllText(SaveFile, "{\"m\":[],\"p\":[]}");
            systems.DataSystem.SetCurrentGroup(new EntityKeyWrapper("other"));
            Assert.False(card.Toggle.isOn || card.Checkmark.activeSelf);
            Assert.True(row.Toggle.isOn);
            Assert.Equal(FontStyles.Normal, title.fontStyle);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Ended_cards_stop_following_loads_and_a_reused_row_takes_its_new_page()
        {
            var systems = App.Start();
            var (first, second) = (Catalogue.Page("Page/One"), Catalogue.Page("Page/Two"));
            // The module is created with true as its second argument, and both pages are then
            // flagged off in memory.
            var module = Catalogue.Module(3, true, (12, first), (13, second));
            (first.IsEnabled, second.IsEnabled) = (false, false);
            var root = App.Root();
            var card = Card(root, module, null);
            var prefab = PageRowPrefab();
            root.SetActive(true);
            var row = Row(prefab, root, first);
            // MainToggle is set on only so the next step can show that End resets it.
            row.MainToggle.isOn = true;

            row.End();
            Assert.False(row.MainToggle.isOn);
            // The card is destroyed before the load, and the load must neither reach it nor log an
            // error.
            Object.DestroyImmediate(card.gameObject);
            // The load turns the module off and the first page on. Yet the ended card keeps its
            // toggle on and the ended row keeps its toggle off, so neither one followed the load.
            systems.DataSystem.SetCurrentGroup(new EntityKeyWrapper("a"));
            Assert.True(!module.IsEnabled && first.IsEnabled);
            Assert.True(card.Toggle.isOn);
            Assert.False(row.Toggle.isOn);

            second.IsEnabled = false;
            // The same pooled instance comes back, now bound to the second page: its title term is
            // Page/Two and its toggle is off because that page is off.
            Assert.Same(row, Row(prefab, root, second));
            Assert.Equal("Page/Two", row.Title.Term);
            Assert.False(row.Toggle.isOn);
            // The next load turns the row toggle on with a normal font, so the reused row follows
            // its new page and not its old one.
            systems.DataSystem.SetCurrentGroup(new EntityKeyWrapper("b"));
            Assert.True(row.Toggle.isOn);
            Assert.Equal(FontStyles.Normal, row.SetChapterText.TextMesh.fontStyle);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Student_opens_a_module_card_and_enters_the_module()
        {
            var systems = App.Start();
            Terms();
            var (module, other) = (Catalogue.Module(3, true), Catalogue.Module(5, true));
            var root = App.Root();
            var menus = Scene.Node("Menus", root, false);
            var controller = Scene.Controller(root, menus);
            var listMenu = Scene.Menu("Modules", menus);
            var playMenu = Scene.Menu("Play", menus);
            var popup = Scene.Menu("Preview", menus);
            var list = listMenu.gameObject.AddComponent<ModuleListViewStudent>();
            (list.Controller, list.PlayMenu, list.CurrentController, list.Popup) = (controller, playMenu, controller, popup);
            var preview = PreviewPopup(popup.gameObject, list);
            var titleBar = playMenu.gameObject.AddComponent<TitleBarText>();
            titleBar.Title = Label("Title", playMenu.gameObject, false);
            // Scene cards, set in the Inspector: neither pooled nor begun.
            ModuleEntryStudent Card(ModuleData m)
            {
                var card = Scene.Add<ModuleEntryStudent>("Card", listMenu.gameObject);
                card.Properties = new ModuleEntryStudent.ModuleViewProperties { TitleTerm = m.Title, Module = m, Reference = list };
                (card.Title, card.Icon) = (Label("Title", card.gameObject), Scene.Add<Image>("Icon", card.gameObject));
                (card.Title.Term, card.Icon.sprite) = (m.Title, m.Icon);
                return card;
            }
            var (card, otherCard) = (Card(module), Card(other));
            root.SetActive(true);
            controller.SwitchTo(listMenu);
            // The card title shows the English text of the module's term, not the term key.
            Assert.Equal("Fractions", Text(card.Title));

            // Clicking a card makes its module current and opens the preview over the list; Back
            // closes the preview again.
            otherCard.OnClick();
            Assert.Same(other, systems.DataSystem.CurrentModule);
            controller.Back();
            // This card is built inactive and bound through Begin, as a pooled card would be,
            // while the two scene cards only had Properties set; both routes must select the
            // module on click.
            var pooled = Scene.Add<ModuleEntryStudent>("Pooled", listMenu.gameObject, false);
            (pooled.Title, pooled.Icon) = (Label("Title", pooled.gameObject), Scene.Add<Image>("Icon", pooled.gameObject));
            pooled.Begin(new ModuleEntryStudent.ModuleViewProperties { TitleTerm = module.Title, Module = module, Reference = list });
            pooled.OnClick();
            Assert.Same(module, systems.DataSystem.CurrentModule);
            controller.Back();
            card.OnClick();
            Assert.Same(module, systems.DataSystem.CurrentModule);
            // The preview opens over the list, which stays shown underneath.
            Assert.True(Shown(popup) && Shown(listMenu));
            // For an enabled module without a teacher licence, the enter button shows, the teacher
            // prompt stays hidden and the regular term is used.
            Assert.True(preview.Button.activeSelf);
            Assert.False(preview.TeacherPrompt.activeSelf);
            Assert.Equal("Preview/Open", preview.ButtonLoc.Term);

            // The enter button calls list.EnterModule, which swaps both the popup and the list for
            // the play menu, whose title bar shows the module title.
            Tap(preview.Button.GetComponent<Button>());
            Assert.False(Shown(popup) || Shown(listMenu));
            Assert.True(Shown(playMenu) && Shown(titleBar.Title));
            Assert.Equal("Fractions", Text(titleBar.Title));
            // Back from the play menu returns to the list with the popup closed, not to the popup.
            controller.Back();
            Assert.True(Shown(listMenu) && !Shown(popup));
            Assert.Empty(App.Errors);
        }

        static ModulePreviewPopupMenu PreviewPopup(GameObject parent, ModuleListViewStudent list)
        {
            var preview = parent.AddComponent<ModulePreviewPopupMenu>();
            var button = Scene.Add<Button>("Enter", parent);
            // The enter button is wired straight to the list, so entering uses the list's own menu
            // and controller fields.
            button.onClick.AddListener(list.EnterModule);
            (preview.Button, preview.ButtonLoc) = (button.gameObject, Label("Label", button.gameObject));
            preview.TeacherPrompt = Scene.Node("TeacherPrompt", parent, false);
            (preview.RegularOpenTerm, preview.TeacherOpenTerm) = ("Preview/Open", "Preview/OpenAsTeacher");
            return preview;
        }

        [Fact]
        public void Preview_popup_shows_the_enter_button_and_teacher_prompt_by_licence_and_module_state()
        {
            var systems = App.Start();
            var (on, off) = (Catalogue.Module(3, true), Catalogue.Module(4, false));
            var root = App.Root();
            var menus = Scene.Node("Menus", root, false);
            var controller = Scene.Controller(root, menus);
            var popup = Scene.Menu("Preview", menus);
            var list = root.AddComponent<ModuleListViewStudent>();
            (list.CurrentController, list.Popup) = (controller, popup);
            var preview = PreviewPopup(popup.gameObject, list);
            root.SetActive(true);
            // ShowModule opens the popup for the module. The button, prompt and term are read into
            // one string, then Back closes the popup so each call starts again from the same
            // state.
            string Open(ModuleData module)
            {
                list.ShowModule(module);
                var seen = $"{preview.Button.activeSelf} {preview.TeacherPrompt.activeSelf} {preview.ButtonLoc.Term}";
                controller.Back();
                return seen;
            }

            // With the default licence, a disabled module gives no enter button and no prompt.
            Assert.Equal("False False Preview/Open", Open(off));
            systems.LicenseSystem = new TeacherLicense();
            // With a teacher licence, an enabled module gives the button with the regular term and
            // no prompt.
            Assert.Equal("True False Preview/Open", Open(on));
            // With a teacher licence, a disabled module also gives the button, but with the
            // teacher prompt and the OpenAsTeacher term.
            Assert.Equal("True True Preview/OpenAsTeacher", Open(off));
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Teacher_opens_a_module_card_with_its_animations_and_enters_the_editor()
        {
            var systems = App.Start();
            Terms();
            var module = Catalogue.Module(3, true);
            var root = App.Root();
            var menus = Scene.Node("Menus", root, false);
            var controller = Scene.Controller(root, menus);
            var listMenu = Scene.Menu("Modules", menus);
            var editor = Scene.Menu("Editor", menus);
            var overview = editor.gameObject.AddComponent<Overview>();
            (overview.Title, overview.Description, overview.Keywords) = (Label("Title", editor.gameObject), Label("Description", editor.gameObject), Label("Keywords", editor.gameObject));
            (overview.Category, overview.ProgramEdu) = (Label("Category", editor.gameObject), Label("Program", editor.gameObject));
            var icon = editor.gameObject.AddComponent<ModuleIcon>();
            icon.Icon = Scene.Add<Image>("Icon", editor.gameObject);
            var list = listMenu.gameObject.AddComponent<ModuleListView>();
            (list.Controller, list.EditorMenu) = (controller, editor);
            var card = Card(listMenu.gameObject, module, list);
            // A second sibling makes it visible when a click moves the card to the last place.
            Scene.Node("OtherCard", listMenu.gameObject);
            root.SetActive(true);
            controller.SwitchTo(listMenu);
            Assert.Equal(new[] { "Fractions", "Parts of a whole" }, new[] { Text(card.Title[0]), Text(card.Description[0]) });
            Assert.Same(module.Icon, card.Icon.sprite);
            // The module was made enabled, so the card starts with its toggle and checkmark on.
            Assert.True(card.Toggle.isOn && card.Checkmark.activeSelf);

            card.OnClick();
            // Opening moves the card to the last sibling, so it draws above the other cards, and
            // shows its clickout.
            Assert.Equal(listMenu.transform.childCount - 1, card.transform.GetSiblingIndex());
            Assert.True(card.Clickouts[0].activeSelf);
            // After three frames the panel is partway open while the shadow has not started yet;
            // the shadow begins only once the panel has finished.
            Player.RunFrames(3);
            Assert.InRange(card.PanelAnimation.Lerp, 0.01f, 0.99f);
            Assert.Equal(0f, card.ShadowAnimation.Lerp);
            // The shadow reaches 1 within 30 frames, by which time the panel is fully open.
            Assert.True(Player.RunUntil(() => card.ShadowAnimation.Lerp == 1f, 30));
            Assert.Equal(1f, card.PanelAnimation.Lerp);
            // One more frame lets the shadow image's alpha show the final value B = 1.
            Player.Frame();
            Assert.Equal(1f, card.ShadowAnimation.GetComponent<Image>().color.a);

            // Closing hides the clickout and resets the shadow to 0 at once, while the panel
            // starts from 1 and runs back to 0.
            card.OnClick();
            Assert.False(card.Clickouts[0].activeSelf);
            Assert.Equal(0f, card.ShadowAnimation.Lerp);
            Assert.Equal(1f, card.PanelAnimation.Lerp);
            Assert.True(Player.RunUntil(() => card.PanelAnimation.Lerp == 0f, 30));

            // Entering makes the module current and swaps the list for the editor. There Overview
            // shows all five term texts and ModuleIcon takes the module's icon sprite.
            card.OnEnter();
            Assert.Same(module, systems.DataSystem.CurrentModule);
            Assert.True(Shown(editor) && !Shown(listMenu));
            Assert.Equal("Fractions|Parts of a whole|half, third|Maths|Grade 5", string.Join("|", Text(overview.Title),
                Text(overview.Description), Text(overview.Keywords), Text(overview.Category), Text(overview.ProgramEdu)));
            Assert.Same(module.Icon, icon.Icon.sprite);
            Assert.Empty(App.Errors);
        }

        [Fact]
        public void Guide_card_shows_its_terms_and_opens_and_closes()
        {
            // The guide card uses only its own terms and animations, so the app starts without
            // booting.
            App.Start(boot: false);
            App.Language("English", "Guide/Title", "Getting started", "Guide/Text", "First steps");
            var root = App.Root();
            var guide = root.AddComponent<GuideEntry>();
            (guide.TitleTerm, guide.DescriptionTerm) = ("Guide/Title", "Guide/Text");
            (guide.Titles, guide.Descriptions) = (new[] { Label("Title", root), Label("Small", root) }, new[] { Label("Text", root) });
            guide.PanelAnimation = Animation("Panel", root, out _);
            guide.ShadowAnimation = Animation("Shadow", root, out _);
            guide.Clickouts = new[] { Scene.Node("Clickout", root, false) };
            root.SetActive(true);
            // Both title labels show the same TitleTerm text, and the single description label
            // shows DescriptionTerm.
            Assert.Equal("Getting started|Getting started|First steps", string.Join("|", Text(guide.Titles[0]), Text(guide.Titles[1]), Text(guide.Descriptions[0])));

            guide.OnClick();
            Assert.True(guide.Clickouts[0].activeSelf);
            Assert.True(Player.RunUntil(() => guide.ShadowAnimation.Lerp == 1f, 30));
            Assert.Equal(1f, guide.PanelAnimation.Lerp);

            // Closing mirrors the teacher card: the clickout hides and the panel runs back to 0
            // with the shadow at 0.
            guide.OnClick();
            Assert.False(guide.Clickouts[0].activeSelf);
            Assert.True(Player.RunUntil(() => guide.PanelAnimation.Lerp == 0f, 30));
            Assert.Equal(0f, guide.ShadowAnimation.Lerp);
            Assert.Empty(App.Errors);
        }
    }
}
