using System.Collections.Generic;
using Example;
using I2.Loc;
using NorveZo.Systems;
using NorveZo.Systems.Web;
using NorveZo.UI.Accounts;
using PlayFab;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.App;

namespace Tests;

/// <summary>The account screens on the PlayFab stand-in.</summary>
public class AccountTests
{
    internal static IWebSystem Web => AppSystems.Instance.WebSystem;
    internal static T Add<T>(string name, Component parent) where T : Component => Scene.Add<T>(name, parent.gameObject);

    /// <summary>Accounts made earlier on other devices; nobody is logged in afterwards.</summary>
    internal static void SignUp(params string[] names)
    {
        foreach (var name in names)
        {
            Web.RegisterUser(name.ToLower() + "@school.test", name, "secret1");
            Player.RunFrames(3);
            // Forgetting the credentials after each account means nobody is logged in when the
            // next name registers or when the test goes on.
            PlayFabClientAPI.ForgetAllCredentials();
        }
    }

    /// <summary>Teacher: the groups popup on the root routes to the form or the groups menu. Student: the form is a
    /// menu with its own controller for its fields and loader.</summary>
    static LoginRegisterMenu Form(bool student, out Menu home, out Menu account)
    {
        var root = App.Root("Accounts");
        var menus = Scene.Node("Menus", root, false);
        var parent = Scene.Controller(root, menus);
        (home, account) = (Scene.Menu("Home", menus), student ? Scene.Menu("Account", menus) : null);
        // A student form gets its own Inner node under the account menu. A teacher form sits
        // straight among the shared Menus.
        var inner = student ? Scene.Node("Inner", account.gameObject, false) : menus;
        // In student mode a second controller is nested under the parent one. A teacher form is
        // switched by the parent itself.
        var login = student ? Scene.Controller(account.gameObject, inner, parent) : parent;
        var form = Scene.Menu("Form", inner);
        // In student mode the component goes on the account menu, otherwise on the form menu.
        var m = (student ? account : form).gameObject.AddComponent<LoginRegisterMenu>();
        (m.StudentMode, m.ParentController, m.LoginController, m.LoginMenu) = (student, parent, login, form);
        (m.LoadingMenu, m.SuccessMenu) = (Scene.Menu("Loading", inner), Scene.Menu("Groups", menus));
        (m.LoginToggle, m.RegisterToggle, m.RememberToggle) = (Add<Toggle>("LoginTab", form), Add<Toggle>("RegisterTab", form), Add<Toggle>("Remember", form));
        // Both tabs share one group, so turning Register on turns Login off, and the first test
        // checks this through which fields are shown.
        m.LoginToggle.group = m.RegisterToggle.group = form.gameObject.AddComponent<ToggleGroup>();
        var (logins, registers) = (Scene.Node("Login", form.gameObject), Scene.Node("Register", form.gameObject));
        (m.LoginObjects, m.RegisterObjects) = (new List<GameObject> { logins }, new List<GameObject> { registers });
        (m.LoginUsername, m.LoginPassword) = (Scene.Add<TMP_InputField>("User", logins), Scene.Add<TMP_InputField>("Pass", logins));
        m.RegisterEmail = Scene.Add<TMP_InputField>("Email", registers);
        (m.RegisterName, m.RegisterPassword) = (Scene.Add<TMP_InputField>("Name", registers), Scene.Add<TMP_InputField>("Password", registers));
        m.ErrorText = Add<TextMeshProUGUI>("Error", form);
        (m.ErrorText.enabled, m.ErrorLocalize, m.LoginLayout) = (false, m.ErrorText.gameObject.AddComponent<Localize>(), form.gameObject.AddComponent<VerticalLayoutGroup>());
        // Only the login tab gets a listener. Through the shared group, switching to Register also
        // turns Login off and so raises it.
        m.LoginToggle.onValueChanged.AddListener(m.OnLoginToggle);
        if (!student)
        {
            var p = root.AddComponent<GroupsPopupMenu>();
            (p.Controller, p.LoginMenu, p.Groups1stMenu, p.LoginToggle, p.RegisterToggle) = (parent, form, m.SuccessMenu, m.LoginToggle, m.RegisterToggle);
        }
        // The root is switched on only after every field is assigned, so the components wake with
        // their references in place.
        root.SetActive(true);
        return m;
    }

    static void Reopen(LoginRegisterMenu m)
    {
        // Quitting, then turning the controller's object off and on, runs its disable and enable
        // again, as when the screen is opened anew.
        m.ParentController.Quit();
        m.ParentController.gameObject.SetActive(false);
        m.ParentController.gameObject.SetActive(true);
    }

    [Fact]
    public void Registering_from_the_groups_popup_logs_in_and_shows_the_groups_menu()
    {
        App.Start();
        var m = Form(false, out _, out _);
        Assert.True(Shown(m.LoginMenu) && m.LoginToggle.isOn && Shown(m.LoginUsername) && !Shown(m.RegisterEmail));

        // A null event stands for a tap on the Register tab.
        m.RegisterToggle.OnPointerClick(null);
        Assert.True(Shown(m.RegisterEmail) && !Shown(m.LoginUsername));
        (m.RegisterEmail.text, m.RegisterName.text, m.RegisterPassword.text) = ("ana@school.test", "Ana", "secret1");
        m.LoginRegister();
        Assert.True(Shown(m.LoadingMenu) && !Shown(m.LoginMenu));
        Assert.True(Player.RunUntil(() => Shown(m.SuccessMenu)));
        Assert.True(Web.IsLoggedIn);
        Assert.Equal(("Ana", "ana@school.test"), (Web.UserProfile.DisplayName, Web.UserProfile.ContactEmailAddresses[0].EmailAddress));

        // Once logged in, reopening skips the form and lands on the groups menu.
        Reopen(m);
        Assert.True(Shown(m.SuccessMenu) && !Shown(m.LoginMenu));
        Assert.Empty(App.Errors);
    }

    [Fact]
    public void A_wrong_password_comes_back_with_its_error_term_and_remember_me_prefills_the_login()
    {
        App.Start();
        App.Language("English", "PlayFab/ErrorCode/InvalidEmailOrPassword", "Wrong email or password");
        SignUp("Ana");
        var m = Form(false, out _, out _);
        m.RememberToggle.isOn = true;
        (m.LoginUsername.text, m.LoginPassword.text) = ("ana@school.test", "wrong1");
        m.LoginRegister();
        Assert.True(Shown(m.LoadingMenu));
        Assert.True(Player.RunUntil(() => Shown(m.LoginMenu)));
        // The error term is "PlayFab/ErrorCode/" followed by the service's error name, and it is
        // looked up in the language set above.
        Assert.Equal("PlayFab/ErrorCode/InvalidEmailOrPassword", m.ErrorLocalize.Term);
        Assert.True(m.ErrorText.enabled && !Web.IsLoggedIn);
        Assert.Equal("Wrong email or password", m.ErrorText.text);

        m.LoginPassword.text = "secret1";
        m.LoginRegister();
        Assert.True(Player.RunUntil(() => Shown(m.SuccessMenu)));
        Assert.False(m.ErrorText.enabled);

        // Logging out and blanking the field and the toggle shows that reopening restores both
        // from the remembered login, not from what was left on screen.
        PlayFabClientAPI.ForgetAllCredentials();
        (m.LoginUsername.text, m.RememberToggle.isOn) = ("", false);
        Reopen(m);
        Assert.True(Shown(m.LoginMenu) && m.RememberToggle.isOn);
        Assert.Equal("ana@school.test", m.LoginUsername.text);

        // A password under six characters sends nothing: no answer ever takes the form off the loader.
        m.RegisterToggle.isOn = true;
        (m.RegisterEmail.text, m.RegisterName.text, m.RegisterPassword.text) = ("ben@school.test", "Ben", "short");
        m.LoginRegister();
        Player.RunFrames(10);
        Assert.True(Shown(m.LoadingMenu));
        Assert.False(Web.IsLoggedIn);
    }

    [Fact]
    public void Student_mode_shows_the_form_when_logged_out_and_skips_it_when_logged_in()
    {
        App.Start();
        SignUp("Ben");
        var m = Form(true, out var home, out var account);
        // Opening home first makes the account menu reachable by Back, which the end of this test
        // relies on.
        m.ParentController.SwitchTo(home);
        m.ParentController.SwitchTo(account);
        Assert.True(Shown(m.LoginMenu) && m.LoginToggle.isOn && !m.RegisterToggle.isOn);

        (m.LoginUsername.text, m.LoginPassword.text) = ("ben@school.test", "secret1");
        m.LoginRegister();
        Assert.True(Shown(m.LoadingMenu) && Shown(account));
        Assert.True(Player.RunUntil(() => Shown(m.SuccessMenu)));
        Assert.False(Shown(account));

        m.ParentController.Back();
        // While logged in, switching to the account menu goes straight on to the groups menu.
        m.ParentController.SwitchTo(account);
        Assert.True(Shown(m.SuccessMenu) && !Shown(account));
        m.ParentController.Back();
        Assert.True(Shown(home));
    }

    [Fact]
    public void Reset_password_and_rename_popups_follow_the_service_answers()
    {
        App.Start();
        SignUp("Ana");
        var root = App.Root("Popups");
        var menus = Scene.Node("Menus", root, false);
        var controller = Scene.Controller(root, menus);
        var reset = root.AddComponent<ResetPasswordPopup>();
        (reset.Controller, reset.Popup, reset.Loading, reset.Success) = (controller, Scene.Menu("Reset", menus), Scene.Menu("Loading", menus), Scene.Menu("Sent", menus));
        reset.Input = Add<TMP_InputField>("Email", reset.Popup);
        var rename = Scene.Menu("Rename", menus).gameObject.AddComponent<RenameUserPopup>();
        (rename.OldName, rename.NewName) = (Add<TextMeshProUGUI>("Old", rename), Add<TMP_InputField>("New", rename));
        (rename.NameDisplay, rename.Controller) = (Scene.Add<TextMeshProUGUI>("UserName", root), controller);
        root.SetActive(true);

        reset.Show();
        reset.Input.text = "nobody@school.test";
        // An address with no account brings the reset popup back instead of the sent menu.
        reset.OnAccept();
        Assert.True(Shown(reset.Loading));
        Assert.True(Player.RunUntil(() => Shown(reset.Popup)));
        reset.Input.text = "ana@school.test";
        reset.OnAccept();
        Assert.True(Player.RunUntil(() => Shown(reset.Success)));

        Web.LoginUser("ana@school.test", "secret1");
        Player.RunFrames(3);
        controller.SwitchTo(rename.GetComponent<Menu>());
        Assert.Equal("Ana", rename.OldName.text);
        rename.NewName.text = "Anna";
        rename.OnAccept();
        Assert.True(Shown(reset.Success) && !Shown(rename));
        // The shown name is still blank right after accepting and only takes the new name one
        // frame later.
        Assert.Equal("", rename.NameDisplay.text);
        Player.RunFrames(1);
        Assert.Equal("Anna", rename.NameDisplay.text);
        controller.SwitchTo(rename.GetComponent<Menu>());
        Assert.Equal("Anna", rename.OldName.text);
    }
}
