/*
 * Shared test scaffolding. App resets the engine, builds the example's assets against a licence
 * server started once per process, boots, and records logged errors; it also offers small lookups
 * for shown state, taps and labels. TeacherLicense reports a checked, valid licence. Catalogue
 * creates module and page assets and registers them both ways in the ID sets, creating and
 * registering each set the first time.
 */
using System;
using System.Collections.Generic;
using Example;
using LicenseServer;
using NorveZo.Data;
using NorveZo.Data.Content;
using NorveZo.Data.Module;
using NorveZo.Data.Page;
using NorveZo.Systems;
using NorveZo.Systems.License;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tests
{
    /// <summary>The app as the example starts it: a fresh engine, the example's assets, then the boot.</summary>
    public static class App
    {
        /// <summary>
        /// Started once when App is first used and shared by every test.
        /// </summary>
        static readonly LicenseServerStandIn server = LicenseServerStandIn.Start();

        /// <summary>Exceptions and errors the engine logged since Start.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// The log handler is added once in the static constructor, so errors from every test go
        /// into Errors and Start clears them.
        /// </summary>
        static App() => Application.logMessageReceived += (message, _, type) =>
        {
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(message);
        };

        public static AppSystems Start(bool boot = true)
        {
            Player.Reset();
            Errors.Clear();
            var systems = Assets.Build(server.Url);
            if (boot)
            {
                Player.Boot();
                // Boot returns only after the licence check has finished.
                Player.RunUntil(() => systems.LicenseSystem.IsLicenseChecked);
            }
            return systems;
        }

        public static GameObject Root(string name = "Scene") => Scene.Node(name, active: false);

        /// <summary>
        /// Uses activeInHierarchy, so an object whose own flag is on still counts as hidden under
        /// an inactive parent.
        /// </summary>
        public static bool Shown(Component c) => c.gameObject.activeInHierarchy;
        /// <summary>
        /// Throws an invalid cast if the component does not handle pointer clicks.
        /// </summary>
        public static void Tap(Component c) => ((IPointerClickHandler)c).OnPointerClick(new PointerEventData(EventSystem.current));
        public static string Text(Component c) => c.GetComponent<TMP_Text>().text;

        public static Localize Label(string name, GameObject parent, bool active = true)
            => Scene.Add<TextMeshProUGUI>(name, parent, active).gameObject.AddComponent<Localize>();

        public static void Language(string language, params string[] termsAndTexts)
        {
            var source = new LanguageSourceData();
            // Reads pairs of term and text, so the array length must be even or termsAndTexts[i +
            // 1] throws.
            for (var i = 0; i < termsAndTexts.Length; i += 2) source.AddTerm(language, termsAndTexts[i], termsAndTexts[i + 1]);
            LocalizationManager.AddSource(source);
        }
    }

    /// <summary>Test-only: reports a valid licence, for the teacher-only branches. Nothing outside tests/ does.</summary>
    public sealed class TeacherLicense : ILicenseSystem
    {
        public bool IsLicenseChecked => true;
        public bool IsLicenseChecking => false;
        public bool IsLicenseValid => true;
        /// <summary>
        /// Handlers are dropped on add, so OnSuccess and OnError never reach a subscriber.
        /// </summary>
        public event Action OnSuccess { add { } remove { } }
        public event Action<string> OnError { add { } remove { } }
        public void Initialize() { }
        public void RegisterLicense(string code) { }
        public void CheckLicense() { }
    }

    /// <summary>Module and page assets with their ID sets, as the project's assets hold them.</summary>
    public static class Catalogue
    {
        public static ModuleData Module(int id, bool enabled, params (int id, PageData page)[] pages)
        {
            // Reuses the existing ID set or creates and registers one, so modules from several
            // calls share one set.
            var modules = ModuleIDSet.Instance ?? Add<ModuleIDSet>();
            var module = ScriptableObject.CreateInstance<ModuleData>();
            (module.IsEnabled, module.Title, module.Description, module.Icon) = (enabled, $"Module{id}/Title", $"Module{id}/Description", new Sprite());
            (module.Category, module.Keywords, module.ProgramEdu) = ($"Module{id}/Category", $"Module{id}/Keywords", $"Module{id}/Program");
            // Both maps are written, so the module can be found from its id and its id from the
            // module.
            modules.IDsToSet[id] = module;
            modules.SetToIDs[module] = id;
            var pageSet = PageIDSet.Instance ?? Add<PageIDSet>();
            foreach (var (pageId, page) in pages)
            {
                module.Pages.Add(page);
                pageSet.IDsToSet[pageId] = page;
                pageSet.SetToIDs[page] = pageId;
            }
            return module;
        }

        public static PageData Page(string title, params ContentComponent[] layout)
        {
            var page = ScriptableObject.CreateInstance<DefaultPageData>();
            page.Title = title;
            page.Layout.AddRange(layout);
            return page;
        }

        static T Add<T>() where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            // Registered under its type name, for example "ModuleIDSet".
            Resources.Add(typeof(T).Name, asset);
            return asset;
        }
    }
}
