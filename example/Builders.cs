/*
 * Builds in code what a Unity scene and project would hold for the licence screen. Assets.Build
 * fills the asset store and the English terms, and Program runs it first. LicenseScene.Build then
 * makes the Main hierarchy with its Home menu, and after it the LicenseScreen hierarchy, wiring
 * the key fields, tooltips, validators, keyboard chain and Accept button into LicenseScreenMenu.
 * Each root is made inactive and switched on only after its components are wired, because Unity
 * runs Awake and OnEnable when an object becomes active.
 */
using I2.Loc;
using NorveZo.Serialization;
using NorveZo.Systems;
using NorveZo.Systems.Data;
using NorveZo.Systems.EditMode;
using NorveZo.Systems.License;
using NorveZo.Systems.Performance;
using NorveZo.Systems.PlayMode;
using NorveZo.Systems.Save;
using NorveZo.Systems.Web;
using NorveZo.UI;
using NorveZo.UI.Validation;
using TMPro;
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Example
{
    /// <summary>Builds GameObjects as a scene holds them: under an inactive root that wakes once it is whole.</summary>
    public static class Scene
    {
        /// <summary>
        /// Parents the node before activating it, so a node made active under an inactive parent
        /// stays inactive in the hierarchy and its components wait; SetParent with false keeps the
        /// local position rather than the world one.
        /// </summary>
        public static GameObject Node(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
            => Node(name, parent, active).AddComponent<T>();

        /// <summary>A controller whose menus sit, hidden, under its root.</summary>
        public static MenuController Controller(GameObject go, GameObject root, MenuController parent = null)
        {
            // AddComponent on an active object runs Awake and OnEnable at once, before _root and
            // _parent are set below, so callers pass an object that is still inactive.
            var controller = go.AddComponent<MenuController>();
            Inspector.Set(controller, "_root", root);
            Inspector.Set(controller, "_parent", parent);
            return controller;
        }

        public static Menu Menu(string name, GameObject parent) => Add<Menu>(name, parent, false);

        /// <summary>A serialized field of a plain struct set as the Inspector does.</summary>
        public static T With<T>(T value, string field, object fieldValue) where T : struct
        {
            // Boxing once lets Inspector.Set write into that one box, and unboxing returns the
            // changed copy; passing value directly would box a fresh copy for the call, and the
            // write would be lost.
            object boxed = value;
            Inspector.Set(boxed, field, fieldValue);
            return (T)boxed;
        }
    }

    /// <summary>The asset database: what Resources.Load finds in the app.</summary>
    public static class Assets
    {
        /// <summary>
        /// Each row is a term key and its English text; the keys are also the _condition values of
        /// the validators in LicenseScene.Build.
        /// </summary>
        public static readonly string[,] Terms =
        {
            { "License/Length", "Five characters" },
            { "License/Characters", "Capital letters and digits only" },
            { "License/NoLicense", "No licence: student mode" },
            { "License/TeacherLicense", "Teacher licence" },
        };

        public static AppSystems Build(string licenseServerUrl)
        {
            var systems = ScriptableObject.CreateInstance<AppSystems>();
            systems.PerformanceSystem = new PerformanceSystem { FrameRate = 60 };
            systems.WebSystem = new PlayFabWebSystem();
            systems.LicenseSystem = new LicenseSystem { ServerURL = licenseServerUrl };
            systems.DataSystem = new DataSystem();
            systems.EditModeSystem = new EditModeSystem();
            systems.PlayModeSystem = new PlayModeSystem();
            systems.SaveSystem = new SaveSystem { SavePath = SaveSystem.ApplicationPath.PersistentDataPath };
            systems.Serializer = new DataSerializer();
            systems.Deserializer = new DataDeserializer();
            Resources.Add(nameof(AppSystems), systems);

            var colors = ScriptableObject.CreateInstance<ColorPresetSettings>();
            colors.WhiteModeSet = ColorSet(Color.white, Color.black, new Color(0, 0.6f, 0), new Color(0.8f, 0, 0));
            colors.DarkModeSet = ColorSet(Color.black, Color.white, new Color(0, 1, 0), new Color(1, 0, 0));
            Resources.Add(nameof(ColorPresetSettings), colors);

            var source = new LanguageSourceData();
            // GetLength(0) is the row count, 4, so row 0 becomes AddTerm("English",
            // "License/Length", "Five characters"); all rows go into one source, which is then
            // registered.
            for (var i = 0; i < Terms.GetLength(0); i++) source.AddTerm("English", Terms[i, 0], Terms[i, 1]);
            LocalizationManager.AddSource(source);
            return systems;
        }

        public static ColorSet ColorSet(Color primary, Color text, Color good, Color bad)
        {
            // Primary, secondary and additional colours all take the same primary value.
            var set = ScriptableObject.CreateInstance<ColorSet>();
            (set.PrimaryColor, set.SecondaryColor, set.AdditionalColor) = (primary, primary, primary);
            (set.TextColor, set.GoodColor, set.BadColor) = (text, good, bad);
            return set;
        }
    }

    /// <summary>The licence screen: its menus, four key fields with tooltips and validators, the Accept button.</summary>
    public sealed class LicenseScene
    {
        public LicenseScreenMenu Screen;
        public MenuController Controller;
        public Menu LoadingMenu, InputMenu, NextMenu;
        /// <summary>
        /// Both arrays are indexed like the fields Key1 to Key4, so Fields[i] and Tooltips[i]
        /// belong to the same field.
        /// </summary>
        public TMP_InputField[] Fields = new TMP_InputField[4];
        public Tooltip[] Tooltips = new Tooltip[4];
        public Button Accept;

        public static LicenseScene Build()
        {
            var s = new LicenseScene();
            // Main, its controller and Home are built first so that LicenseScreenMenu can be
            // handed them as NextController and NextMenu; Main is switched on before the licence
            // screen exists.
            var main = Scene.Node("Main", active: false);
            var mainMenus = Scene.Node("MainMenus", main, false);
            var nextController = Scene.Controller(main, mainMenus);
            s.NextMenu = Scene.Menu("Home", mainMenus);
            main.SetActive(true);

            // Stays inactive while everything below is wired, so LicenseScreenMenu and the
            // controller wake at the end with all fields set.
            var root = Scene.Node("LicenseScreen", active: false);
            var menus = Scene.Node("Menus", root, false);
            s.Controller = Scene.Controller(root, menus);
            s.LoadingMenu = Scene.Menu("Loading", menus);
            s.InputMenu = Scene.Menu("Input", menus);
            s.Screen = root.AddComponent<LicenseScreenMenu>();
            s.Accept = Scene.Add<Button>("Accept", s.InputMenu.gameObject);
            s.Accept.onClick.AddListener(s.Screen.RegisterLicense);

            var navigation = new KeyboardNavigation[4];
            for (var i = 0; i < 4; i++)
            {
                var field = Scene.Node($"Key{i + 1}", s.InputMenu.gameObject);
                s.Fields[i] = field.AddComponent<TMP_InputField>();
                navigation[i] = field.AddComponent<KeyboardNavigation>();
                navigation[i].SimulateButton = s.Accept;
                // This inactive child holds the two condition texts; the Tooltip component itself
                // goes on the field and is pointed at the child through _tooltip.
                var tooltip = Scene.Node("Tooltip", field, false);
                s.Tooltips[i] = field.AddComponent<Tooltip>();
                s.Tooltips[i].Provider = new InputFieldTextProvider { InputField = s.Fields[i] };
                s.Tooltips[i].Validators = new IValidateCondition[]
                {
                    new ValidateCondition
                    {
                        // The pattern of the second validator admits only capitals and digits, and
                        // because of * an empty field matches too: "AB12" matches, "ab12" does
                        // not.
                        Validator = Scene.With(new LengthValidator { Length = 5 }, "_condition", "License/Length"),
                        Display = Scene.Add<TextMeshProUGUI>("Length", tooltip)
                    },
                    new ValidateCondition
                    {
                        Validator = Scene.With(new RegexValidator { RegexMatch = "^[A-Z0-9]*$" }, "_condition", "License/Characters"),
                        Display = Scene.Add<TextMeshProUGUI>("Characters", tooltip)
                    },
                };
                Inspector.Set(s.Tooltips[i], "_tooltip", tooltip);
                var input = field.AddComponent<LicenseInputField>();
                (input.Screen, input.Input, input.Nav, input.Tooltip) = (s.Screen, s.Fields[i], navigation[i], s.Tooltips[i]);
                // Setting a field's text raises onValueChanged, so every change reaches OnInput;
                // ending an edit hands over to the navigation.
                s.Fields[i].onValueChanged.AddListener(input.OnInput);
                s.Fields[i].onEndEdit.AddListener(navigation[i].OnEndEdit);
                // Chains each field to the one after it: Key1 to Key2, Key2 to Key3, Key3 to Key4;
                // Key4 gets no NextElement.
                if (i > 0) navigation[i - 1].NextElement = navigation[i];
            }

            (s.Screen.Controller, s.Screen.LoadingMenu, s.Screen.InputMenu) = (s.Controller, s.LoadingMenu, s.InputMenu);
            (s.Screen.InputFields, s.Screen.AcceptButton) = (s.Tooltips, s.Accept);
            (s.Screen.NextController, s.Screen.NextMenu) = (nextController, s.NextMenu);
            root.SetActive(true);
            return s;
        }

        /// <summary>Types each part of the key into its field, as a user would.</summary>
        public void Type(params string[] parts)
        {
            // One part goes to each field in order, so a fifth part throws on Fields[4], and
            // "ABCDE-FGHIJ" fills Key1 and Key2 and leaves Key3 and Key4 as they were.
            for (var i = 0; i < parts.Length; i++)
            {
                Fields[i].ActivateInputField();
                Fields[i].text = parts[i];
            }
        }

        /// <summary>
        /// Checked in order, and the first active one wins; activeInHierarchy also needs every
        /// parent active, so a menu under a still hidden Menus node reads as not shown.
        /// </summary>
        public string ShownMenu => LoadingMenu.gameObject.activeInHierarchy ? "loading"
            : InputMenu.gameObject.activeInHierarchy ? "input"
            : NextMenu.gameObject.activeInHierarchy ? "next" : "none";
    }
}
