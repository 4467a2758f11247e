/*
 * Drives the class-group screens and web calls end to end. Each test boots the app with Start and
 * signs accounts up, then switches the one client session between teacher and student with LogIn,
 * so each Web call acts for whoever logged in last. Screens.Build wires the list, create, join,
 * edit, rename, delete, leave and kick views by hand and shows the list; tests then press buttons
 * and run frames until a view appears. Groups are found by the name the user typed, because the
 * stored name carries a four-digit suffix. Later tests cover the per-group module editor and the
 * fetch-on-activate components.
 */
using System.Linq;
using DuloGames.UI;
using Example;
using I2.Loc;
using NorveZo.Data.Module;
using NorveZo.Systems;
using NorveZo.Systems.Web;
using NorveZo.UI;
using NorveZo.UI.Accounts;
using NorveZo.UI.EditMode;
using PlayFab;
using PlayFab.GroupsModels;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.AccountTests;
using static Tests.App;

namespace Tests;

/// <summary>Class groups on the PlayFab stand-in, teacher and student in one process.</summary>
public class GroupTests
{
    /// <summary>
    /// Collects the text of every TMP_Text under the row container in hierarchy order, so a row's
    /// name label gives one entry per row.
    /// </summary>
    static string[] Names(Component rows) => rows.GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
    /// <summary>
    /// Takes the first T under the container, which is the first row's component, and throws if
    /// there are no rows.
    /// </summary>
    static T Row<T>(Component rows) where T : Component => rows.GetComponentsInChildren<T>()[0];
    /// <summary>
    /// Stored names look like "Math (1234)", so a prefix of name plus " (" picks the group. First
    /// throws if no group matches, and with two matching groups it returns whichever the dictionary
    /// yields first.
    /// </summary>
    static EntityKeyWrapper Group(string name) => Web.Groups.Values.First(g => g.GroupName.StartsWith(name + " (")).GroupID;

    /// <summary>
    /// Boots a fresh app with a disabled module 3 that has page 12, then signs the accounts up. The
    /// module is returned so tests can read and set IsEnabled.
    /// </summary>
    static ModuleData Start(params string[] accounts)
    {
        App.Start();
        // Module id 3 is the value that later appears in the uploaded selection JSON as "m":[3].
        var module = Catalogue.Module(3, false, (12, Catalogue.Page("Page/One")));
        SignUp(accounts);
        return module;
    }

    static void LogIn(string name)
    {
        // Credentials are dropped first so the login below replaces the previous user instead of
        // mixing sessions.
        PlayFabClientAPI.ForgetAllCredentials();
        Web.LoginUser(name.ToLower() + "@school.test", "secret1");
        Player.RunFrames(4);
    }

    /// <summary>
    /// Leaves the teacher logged in, which later calls such as a second CreateGroup rely on.
    /// </summary>
    static EntityKeyWrapper NewGroup(string teacher, string name)
    {
        LogIn(teacher);
        Web.CreateGroup(name);
        Player.RunFrames(2);
        return Group(name);
    }

    /// <summary>The student applies and the teacher accepts; the teacher stays logged in.</summary>
    static void Join(string student, string teacher, EntityKeyWrapper group)
    {
        LogIn(student);
        // The entity is read while the student is still logged in, because after the next LogIn it
        // would belong to the teacher.
        var who = Web.UserEntity;
        Web.ApplyToJoinGroup(group.ID);
        LogIn(teacher);
        // The teacher loads the group's applications and members before accepting, and the frames
        // let those answers arrive.
        Web.GetIncomingApplications(group);
        Web.GetGroupMembers(group);
        Player.RunFrames(2);
        Web.AcceptGroupApplication(group, who);
        Player.RunFrames(2);
    }

    /// <summary>The groups screens under one controller; each view sits on its menu. Delete and leave are popups of
    /// that controller with their own controller; the kick popup lives on an overlay.</summary>
    sealed class Screens
    {
        /// <summary>
        /// Controller that every view and popup switches through; Back returns to the previous menu
        /// in its history.
        /// </summary>
        public MenuController C;
        public GroupListView List;
        public CreateGroupView Create;
        public GroupEditView Edit;
        public JoinGroupView Join;
        public RenameGroupPopup Rename;
        public DeleteGroupPopup Delete;
        public LeaveGroupPopup Leave;
        public KickFromGroupPopup Kick;
        /// <summary>Member listings answered; the edit view fetches them on a worker thread, so tests wait for it.</summary>
        public int Listed;

        /// <summary>
        /// Creates a menu under the menus node and puts the view component on that same object, so
        /// showing the menu shows the view.
        /// </summary>
        static T View<T>(string name, GameObject menus) where T : Component => Scene.Menu(name, menus).gameObject.AddComponent<T>();

        /// <summary>
        /// Builds a confirm popup: an inactive inner node with its own controller parented to C,
        /// holding a Confirm menu with name and code labels and a Loading menu.
        /// </summary>
        T Popup<T>(string name, GameObject menus) where T : Component
        {
            var p = View<T>(name, menus);
            var inner = Scene.Node("Inner", p.gameObject, false);
            var controller = Scene.Controller(p.gameObject, inner, C);
            var confirm = Scene.Menu("Confirm", inner);
            // Each popup field is assigned by name through Inspector.Set, so a renamed field on
            // the popup types breaks this loop.
            foreach (var (field, value) in new (string, object)[] { ("GroupName", Add<TextMeshProUGUI>("Name", confirm)),
                ("GroupCode", Add<TextMeshProUGUI>("Code", confirm)), ("Parent", C), ("Controller", controller), ("Popup", confirm), ("Loading", Scene.Menu("Loading", inner)) })
                Inspector.Set(p, field, value);
            return p;
        }

        public static Screens Build(bool student)
        {
            var prefabs = App.Root("Prefabs");
            // The row prefab stays inactive, so only the copies the list view makes from it appear
            // as rows.
            var entry = Scene.Add<GroupEntry>("GroupEntry", prefabs, false);
            (entry.Name, entry.MainButton) = (Add<TextMeshProUGUI>("Name", entry), Add<Button>("Open", entry));
            (entry.OpenImage, entry.RemoveImage) = (Scene.Node("OpenImage", entry.gameObject), Scene.Node("RemoveImage", entry.gameObject));
            // The main button's click goes to the row's own OnClick, which a pending student row
            // ignores in the student test.
            entry.MainButton.onClick.AddListener(entry.OnClick);
            var member = Scene.Add<GroupMemberEntry>("MemberEntry", prefabs, false);
            (member.Name, member.Accept, member.Decline, member.Kick) = (Add<TextMeshProUGUI>("Name", member), Add<Button>("Accept", member), Add<Button>("Decline", member), Add<Button>("Kick", member));

            var s = new Screens();
            // Counts every member listing the web layer answers, including ones the tests request
            // directly, so tests can wait for the edit view's threaded fetch.
            Web.OnGetMembers += _ => s.Listed++;
            var root = App.Root("Groups");
            var menus = Scene.Node("Menus", root, false);
            s.C = Scene.Controller(root, menus);
            var (l, c, e, j) = (s.List = View<GroupListView>("List", menus), s.Create = View<CreateGroupView>("Create", menus), s.Edit = View<GroupEditView>("Edit", menus), s.Join = View<JoinGroupView>("Join", menus));
            // Create and join share this one loader menu. Below, the list learns from StudentMode
            // whether it behaves as teacher or student, and the edit view gets the member row
            // prefab.
            var loader = Scene.Menu("Loader", menus);
            (e.Name, e.NameButton, e.Root, e.Prefab) = (Add<TextMeshProUGUI>("Name", e), Add<Button>("NameButton", e), Scene.Node("Members", e.gameObject).transform, member);
            (e.ID = Add<UneditableInputField>("ID", e)).InputField = e.ID.gameObject.AddComponent<TMP_InputField>();
            (e.QRCode, e.DeleteButton, e.LeaveButton) = (Scene.Node("QR", e.gameObject), Scene.Node("Delete", e.gameObject), Scene.Node("Leave", e.gameObject));
            (l.Controller, l.GroupEdit, l.GroupMenu, l.GroupCreation, l.GroupJoin, l.StudentMode) = (s.C, e, e.GetComponent<Menu>(), c.GetComponent<Menu>(), j.GetComponent<Menu>(), student);
            (l.Root, l.Username, l.Email, l.ButtonPrefab) = (Scene.Node("Rows", l.gameObject).transform, Add<TextMeshProUGUI>("User", l), Add<TextMeshProUGUI>("Email", l), entry);
            (c.Name, c.Controller, c.Loader, c.GroupList) = (Add<TMP_InputField>("Name", c), s.C, loader, l);
            (j.Name, j.Controller, j.Loader) = (Add<TMP_InputField>("Code", j), s.C, loader);

            // NameDisplay is the edit view's own name label, so a rename updates the open edit
            // view in place.
            var r = s.Rename = View<RenameGroupPopup>("Rename", menus);
            (r.NameDisplay, r.Id, r.OldName, r.NewName, r.Controller, r.This) = (e.Name, Add<TextMeshProUGUI>("Id", r), Add<TextMeshProUGUI>("Old", r), Add<TMP_InputField>("New", r), s.C, r.GetComponent<Menu>());
            var rb = e.NameButton.gameObject.AddComponent<RenameGroupButton>();
            (rb.GroupEdit, rb.Popup) = (e, r);
            var d = e.DeleteButton.AddComponent<DeleteGroupButton>();
            (d.GroupEdit, d.Popup, d.Controller) = (e, s.Delete = s.Popup<DeleteGroupPopup>("DeletePopup", menus), s.C);
            // Each button opens its popup through this Menu on top of the edit view, which stays
            // shown beneath.
            d.DeletePopup = s.Delete.GetComponent<Menu>();
            var lb = e.LeaveButton.AddComponent<LeaveGroupButton>();
            (lb.GroupEdit, lb.Popup, lb.Controller) = (e, s.Leave = s.Popup<LeaveGroupPopup>("LeavePopup", menus), s.C);
            // For the leave button this DeletePopup field holds the leave popup's menu.
            lb.DeletePopup = s.Leave.GetComponent<Menu>();

            var overlay = App.Root("Overlay");
            // The kick popup sits under a Menus node on the overlay with its own controller, so
            // opening it does not change the groups controller's history.
            var k = e.KickPopup = s.Kick = View<KickFromGroupPopup>("Kick", Scene.Node("Menus", overlay, false));
            (k.Controller, k.Popup, k.GroupName, k.MemberName) = (Scene.Controller(overlay, k.transform.parent.gameObject), k.GetComponent<Menu>(), Add<TextMeshProUGUI>("Group", k), Add<TextMeshProUGUI>("Member", k));
            overlay.SetActive(true);
            root.SetActive(true);
            // The list is shown last, once every reference is set, and the two frames let it fill
            // its rows.
            s.C.SwitchTo(l.GetComponent<Menu>());
            Player.RunFrames(2);
            return s;
        }
    }

    // Teacher's groups

    [Fact]
    public void Teacher_creates_a_group_from_the_list_and_it_opens_in_the_edit_view()
    {
        // Ana is first a student in Ben's Art group, so the teacher list is checked for groups she
        // did not create.
        Start("Ana", "Ben");
        Join("Ana", "Ben", NewGroup("Ben", "Art"));
        LogIn("Ana");
        // Ana's outgoing applications are loaded, including the accepted one for Art.
        Web.GetOutgoingApplications(); // her application, accepted, as a new session on her device holds it
        Player.RunFrames(1);
        var s = Screens.Build(student: false);
        Assert.Equal("Ana", s.List.Username.text);
        Assert.Equal("ana@school.test", s.List.Email.text);
        // Even with her Art membership, the teacher list starts with no rows.
        Assert.Empty(Names(s.List.Root));

        s.List.OnClickCreateGroup();
        s.Create.Name.text = "Math";
        s.Create.OnClickCreate();
        // The loader appears at once, before the create call answers.
        Assert.True(Shown(s.Create.Loader));
        Assert.True(Player.RunUntil(() => Shown(s.Edit)));
        Assert.False(Shown(s.Create) || Shown(s.Create.Loader));
        var math = Group("Math");
        // The edit view shows the bare typed name, while the stored name keeps the suffix checked
        // below.
        Assert.Equal("Math", s.Edit.Name.text);
        Assert.Equal(math.ID, s.Edit.ID.InputField.text);
        // The owner sees the QR code and delete button and can press the name to rename; leave
        // stays hidden.
        Assert.True(s.Edit.QRCode.activeSelf && s.Edit.DeleteButton.activeSelf && s.Edit.NameButton.interactable);
        Assert.False(s.Edit.LeaveButton.activeSelf);
        // Exactly one member listing arrives, the edit view's own fetch for the new group.
        Assert.True(Player.RunUntil(() => s.Listed == 1));

        s.C.Back();
        Player.RunFrames(2);
        // Only Math is listed, not Art.
        Assert.Equal(new[] { "Math" }, Names(s.List.Root));
        Assert.Matches(@"^Math \(\d{4}\)$", Web.Groups[math].GroupName);
        Assert.Empty(App.Errors);
    }

    [Fact]
    public void Teacher_renames_and_deletes_a_group_through_their_popups()
    {
        Start("Ana");
        var math = NewGroup("Ana", "Math");
        var s = Screens.Build(student: false);
        // Clicking the only row opens that group in the edit view.
        Row<Button>(s.List.Root).OnPointerClick(null);
        Assert.True(Shown(s.Edit));
        Assert.True(Player.RunUntil(() => s.Listed == 1));

        s.Edit.NameButton.GetComponent<RenameGroupButton>().OnClick();
        Assert.True(Shown(s.Rename));
        // The rename popup shows the full stored name, suffix included, and the group ID.
        Assert.Equal((Web.Groups[math].GroupName, math.ID), (s.Rename.OldName.text, s.Rename.Id.text));
        s.Rename.NewName.text = "Algebra";
        s.Rename.OnAccept();
        // Accepting returns to the edit view at once. The new name shows a frame later, and the
        // stored name gets a fresh suffix.
        Assert.True(Shown(s.Edit) && !Shown(s.Rename));
        Player.RunFrames(1);
        Assert.Equal("Algebra", s.Edit.Name.text);
        Assert.Matches(@"^Algebra \(\d{4}\)$", Web.Groups[math].GroupName);

        s.Edit.DeleteButton.GetComponent<DeleteGroupButton>().OnClick();
        // The delete popup opens over the edit view, which stays shown.
        Assert.True(Shown(s.Edit) && Shown(s.Delete.Popup));
        Assert.Equal((Web.Groups[math].GroupName, math.ID), (s.Delete.GroupName.text, s.Delete.GroupCode.text));
        s.Delete.OnAccept();
        // Accepting swaps the confirm menu for Loading until the delete call answers and the list
        // is shown again.
        Assert.True(Shown(s.Delete.Loading) && !Shown(s.Delete.Popup));
        Assert.True(Player.RunUntil(() => Shown(s.List)));
        Assert.False(Shown(s.Delete) || Shown(s.Edit));
        Player.RunFrames(2);
        Assert.Empty(Names(s.List.Root));
        Assert.Empty(Web.Groups);
    }

    [Fact]
    public void Teacher_accepts_or_declines_applications_and_kicks_a_member()
    {
        // Ben and Cid apply while Ana is still logged out, so both appear as applicants when she
        // opens the group.
        Start("Ana", "Ben", "Cid");
        var math = NewGroup("Ana", "Math");
        foreach (var student in new[] { "Ben", "Cid" })
        {
            LogIn(student);
            Web.ApplyToJoinGroup(math.ID);
        }
        LogIn("Ana");
        var s = Screens.Build(student: false);
        s.List.OpenGroup(math);
        var rows = s.Edit.Root;
        Assert.True(Player.RunUntil(() => Names(rows).SequenceEqual(new[] { "Ben", "Cid" })));
        var (ben, cid) = (Row<GroupMemberEntry>(rows), rows.GetComponentsInChildren<GroupMemberEntry>()[1]);
        // An applicant row offers accept and decline but no kick.
        Assert.True(Shown(ben.Accept) && Shown(ben.Decline) && !Shown(ben.Kick));

        ben.OnAccept();
        // Accepting turns Ben's row into a member row right away, without waiting for the call.
        Assert.True(Shown(ben.Kick) && !Shown(ben.Accept));
        cid.OnDecline();
        Player.RunFrames(2);
        s.C.Back();
        // Going back and reopening reloads the rows: Cid is gone and Ben remains.
        s.List.OpenGroup(math);
        Assert.True(Player.RunUntil(() => Names(rows).SequenceEqual(new[] { "Ben" })));
        Assert.Empty(Web.IncomingApplications[math]);

        // Puts the leave popup into the controller's history and closes it, so the kick below runs
        // after another popup has been shown.
        s.C.PopupTo(s.Leave.GetComponent<Menu>()); // opened earlier for another group, then closed
        s.C.Back();
        Row<GroupMemberEntry>(rows).OnKick();
        Assert.True(Shown(s.Kick));
        Assert.Equal("Math", s.Kick.GroupName.text);
        Player.RunFrames(1);
        // The member name is filled a frame after the popup opens, while the group name is set at
        // once.
        Assert.Equal("Ben", s.Kick.MemberName.text);
        s.Kick.OnAccept();
        Assert.False(Shown(s.Kick));
        Assert.True(Shown(s.Edit));
        // Kicking removes the row at once and keeps the edit view open. The fresh member listing
        // below confirms the server has no members left.
        Assert.Empty(Names(rows));
        Web.GetGroupMembers(math);
        Player.RunFrames(1);
        Assert.Empty(Web.Groups[math].Members);
        Assert.True(Shown(s.Edit));
    }

    [Fact]
    public void A_new_account_creates_a_group_and_members_are_accepted_and_leave_before_any_member_list()
    {
        Start("Ben");
        // Ana registers as a new account rather than through SignUp, and creates the group right
        // away in that first session.
        Web.RegisterUser("ana@school.test", "Ana", "secret1");
        Player.RunFrames(3);
        Web.CreateGroup("Math");
        Player.RunFrames(2);
        var math = Group("Math");
        LogIn("Ben");
        var ben = Web.UserEntity;
        Web.ApplyToJoinGroup(math.ID);
        LogIn("Ana");
        // Only incoming applications are loaded before accepting, never the member list.
        Web.GetIncomingApplications(math);
        Player.RunFrames(2);
        var accepted = 0;
        // The accept handler must fire exactly once.
        Web.OnAcceptJoinSuccess += () => accepted++;
        Web.AcceptGroupApplication(math, ben);
        Player.RunFrames(2);
        Assert.Equal(1, accepted);
        LogIn("Ben");
        // After logging in, Ben sees the group among his groups, and leaving removes it.
        Assert.Contains(math, Web.Groups.Keys);
        Web.LeaveGroup(math);
        Player.RunFrames(2);
        Assert.Empty(Web.Groups);
        Assert.Empty(App.Errors);
    }

    // Student's groups

    [Fact]
    public void Student_joins_with_a_group_id_withdraws_then_opens_and_leaves_the_group_once_accepted()
    {
        Start("Ana", "Ben");
        var (math, art) = (NewGroup("Ana", "Math"), NewGroup("Ana", "Art"));
        LogIn("Ben");
        var s = Screens.Build(student: true);

        s.List.OnClickJoinGroup();
        // An unknown code keeps the join view open once the loader finishes.
        s.Join.Name.text = "0000";
        s.Join.OnClickJoin();
        Assert.True(Shown(s.Join.Loader));
        Assert.True(Player.RunUntil(() => Shown(s.Join)));
        s.Join.Name.text = math.ID;
        s.Join.OnClickJoin();
        Assert.True(Player.RunUntil(() => Shown(s.List)));
        s.List.OnClickJoinGroup();
        s.Join.Name.text = art.ID;
        s.Join.OnClickJoin();
        Assert.True(Player.RunUntil(() => Shown(s.List)));
        // Both pending applications are listed in the order they were made.
        Assert.True(Player.RunUntil(() => Names(s.List.Root).SequenceEqual(new[] { "Math", "Art" })));
        var row = Row<GroupEntry>(s.List.Root);
        // A pending row cannot be opened: its main button is off, the remove icon shows and
        // clicking does nothing.
        Assert.False(row.MainButton.interactable);
        Assert.True(row.RemoveImage.activeSelf && !row.OpenImage.activeSelf);
        row.OnClick();
        Assert.False(Shown(s.Edit));
        // Removing the Art row withdraws that application. The row goes at once, and both the
        // local list and a fresh fetch keep only Math.
        s.List.Root.GetComponentsInChildren<GroupEntry>()[1].OnRemove();
        Assert.Equal(new[] { "Math" }, Names(s.List.Root));
        Player.RunFrames(2);
        Assert.Equal(math.ID, Web.OutgoingApplications.Single().Group.Id);
        Web.GetOutgoingApplications();
        Player.RunFrames(2);
        Assert.Equal(math.ID, Web.OutgoingApplications.Single().Group.Id);

        // Ana accepts Ben into Math and stays logged in, so Ben logs back in afterwards.
        Join("Ben", "Ana", math);
        LogIn("Ben");
        s.List.OnClickJoinGroup();
        // Opening join and going back shows the list again, which then lists Math as a joined
        // group.
        s.C.Back();
        Assert.True(Player.RunUntil(() => Names(s.List.Root).SequenceEqual(new[] { "Math" })));
        Row<Button>(s.List.Root).OnPointerClick(null);
        Assert.True(Shown(s.Edit) && s.Edit.LeaveButton.activeSelf);
        // A member sees only leave: no delete, no QR code, and the name cannot be renamed.
        Assert.False(s.Edit.DeleteButton.activeSelf || s.Edit.QRCode.activeSelf || s.Edit.NameButton.interactable);
        Assert.True(Player.RunUntil(() => Names(s.Edit.Root).Contains("Ben")));

        s.Edit.LeaveButton.GetComponent<LeaveGroupButton>().OnClick();
        Assert.True(Shown(s.Leave.Popup) && Shown(s.Edit));
        s.Leave.OnAccept();
        // Like delete, leaving shows Loading until the list returns and the group is gone.
        Assert.True(Shown(s.Leave.Loading));
        Assert.True(Player.RunUntil(() => Shown(s.List)));
        Assert.False(Shown(s.Leave) || Shown(s.Edit));
        Player.RunFrames(2);
        Assert.Empty(Web.Groups);
        Assert.Empty(Names(s.List.Root));
    }

    // Per-group module selection

    /// <summary>The teacher's editor: the groups dropdown, a module card and the update button.</summary>
    static (TMP_Dropdown, ModuleEntry, UpdateModificationsButton) Editor(ModuleData module, out GameObject root)
    {
        // Builds the editor inactive, wires every reference, and activates it last so the
        // components start fully wired.
        root = App.Root("Editor");
        var dropdown = Scene.Add<TMP_Dropdown>("Groups", root);
        // Picking a dropdown entry goes to GroupsDropdown, which sets the current group.
        dropdown.onValueChanged.AddListener(dropdown.gameObject.AddComponent<GroupsDropdown>().OnValueChanged);
        var card = Scene.Add<ModuleEntry>("Card", root);
        (card.Properties, card.Title, card.Description) = (new ModuleEntry.ModuleViewProperties { Module = module }, new Localize[0], new Localize[0]);
        (card.Toggle, card.Icon, card.Checkmark) = (Add<Toggle>("Toggle", card), Add<Image>("Icon", card), Scene.Node("Check", card.gameObject));
        card.CheckmarkHighlight = card.Checkmark.AddComponent<UIHighlightTransition>();
        card.Toggle.onValueChanged.AddListener(card.OnToggle);
        var button = Scene.Add<Button>("Update", root);
        var update = button.gameObject.AddComponent<UpdateModificationsButton>();
        (update.Loader, update.Tick) = (Scene.Node("Loader", root, false), Scene.Node("Tick", root, false));
        update.ErrorLocalize = Scene.Add<Localize>("Error", root, false);
        update.ErrorLocalize.gameObject.AddComponent<TextMeshProUGUI>();
        button.onClick.AddListener(update.UpdateModifications);
        root.SetActive(true);
        return (dropdown, card, update);
    }

    [Fact]
    public void Teacher_uploads_a_groups_module_selection_and_its_student_receives_it()
    {
        // Ana owns Math and Art, and Ben joins Math so he can receive its selection later.
        var module = Start("Ana", "Ben");
        var math = NewGroup("Ana", "Math");
        Web.CreateGroup("Art");
        Join("Ben", "Ana", math);
        module.IsEnabled = true;
        var (dropdown, card, update) = Editor(module, out var root);
        // The dropdown lists both groups by their bare names.
        Assert.Equal(new[] { "Math", "Art" }, dropdown.options.Select(o => o.text));
        // The dropdown fires onValueChanged only when the value changes, so it goes to 1 first to
        // make selecting Math fire.
        dropdown.value = 1;
        dropdown.value = 0;
        Assert.Equal(math.ID, AppSystems.Instance.DataSystem.CurrentGroup.ID);
        // Selecting a group with no stored selection turns the module off even though it was
        // enabled before.
        Assert.False(module.IsEnabled || card.Toggle.isOn);
        // With nothing changed, the tick shows in place of the update button.
        Assert.True(update.Tick.activeSelf && !Shown(update));

        card.Toggle.isOn = true;
        // Toggling the card records the group's selection at once as JSON: module 3 in "m" and no
        // pages in "p".
        Assert.Equal("{\"m\":[3],\"p\":[]}", Web.GroupModifications[math]);
        Assert.True(Shown(update) && !update.Tick.activeSelf);
        update.GetComponent<Button>().OnPointerClick(null);
        // During the upload the loader replaces the button, and on success the tick returns and
        // edit mode is no longer dirty.
        Assert.True(update.Loader.activeSelf && !Shown(update));
        Assert.True(Player.RunUntil(() => update.Tick.activeSelf));
        Assert.False(update.Loader.activeSelf || AppSystems.Instance.EditModeSystem.IsDirty);
        // Switching groups applies each group's own selection: Art turns the module off and Math
        // turns it back on.
        dropdown.value = 1;
        Assert.False(module.IsEnabled);
        dropdown.value = 0;
        Assert.True(module.IsEnabled);
        Assert.Empty(App.Errors);

        Object.Destroy(root);
        LogIn("Ben");
        module.IsEnabled = false;
        // Ben's client fetches Math's selection when this component activates and turns module 3
        // back on.
        App.Root("Play").AddComponent<GetModificationsOnActivate>().gameObject.SetActive(true);
        Assert.True(Player.RunUntil(() => module.IsEnabled));
    }

    [Fact]
    public void An_upload_error_shows_its_code_and_brings_the_button_back()
    {
        var module = Start("Ana");
        var math = NewGroup("Ana", "Math");
        var (_, card, update) = Editor(module, out _);
        card.Toggle.isOn = true;
        // The group is deleted straight through the Groups API, so the upload below fails on the
        // server.
        PlayFabGroupsAPI.DeleteGroup(new DeleteGroupRequest { Group = math }, null, null); // from another device
        update.UpdateModifications();
        Assert.True(Player.RunUntil(() => Shown(update)));
        // The failure shows the server's error code as a localization term, and the button comes
        // back with loader and tick hidden.
        Assert.Equal("GroupNotFound", update.ErrorLocalize.Term);
        Assert.True(Shown(update.ErrorLocalize));
        Assert.False(update.Loader.activeSelf || update.Tick.activeSelf);
    }

    [Fact]
    public void Groups_and_modifications_are_fetched_again_after_the_period_only_when_periodic()
    {
        Start("Ana");
        // A current group is set so modification fetches have a group to ask for.
        AppSystems.Instance.DataSystem.SetCurrentGroup(NewGroup("Ana", "Math"));
        var (groups, modifications) = (0, 0);
        Web.OnGetGroups += () => groups++;
        Web.OnGetModuleModifications += () => modifications++;
        foreach (var periodic in new[] { false, true })
        {
            (groups, modifications) = (0, 0);
            var root = App.Root();
            var (g, m) = (root.AddComponent<GetGroupsOnActivate>(), root.AddComponent<GetModificationsOnActivate>());
            (g.Periodic, g.Period, m.Periodic, m.Period) = (periodic, 1, periodic, 1);
            root.SetActive(true);
            Player.RunFrames(30);
            Assert.Equal((1, 1), (groups, modifications));
            Player.RunFrames(60);
            Assert.Equal(periodic ? (2, 2) : (1, 1), (groups, modifications));
            Player.RunFrames(60);
            // Deactivating leaves the next iteration counting only its own fresh components.
            root.SetActive(false);
        }

        Player.RunFrames(60); // the last periodic fetch that was already scheduled
        var systems = AppSystems.Instance;
        // AppSystems is destroyed so the component below activates before the systems exist.
        Object.DestroyImmediate(systems); // not loaded yet when the component wakes
        var early = App.Root().AddComponent<GetModificationsOnActivate>();
        (early.Periodic, early.Period, modifications) = (true, 1, 0);
        early.gameObject.SetActive(true);
        var loaded = ScriptableObject.CreateInstance<AppSystems>();
        // A new AppSystems copies every public field of the destroyed one and is registered in
        // Resources, standing for systems that load late.
        foreach (var field in typeof(AppSystems).GetFields()) field.SetValue(loaded, field.GetValue(systems));
        Resources.Add(nameof(AppSystems), loaded);
        Player.RunFrames(90);
        // Even with the systems loaded late, the first fetch arrives within 90 frames and the
        // periodic one 60 frames later.
        Assert.Equal(1, modifications);
        Player.RunFrames(60);
        Assert.Equal(2, modifications);
    }
}
