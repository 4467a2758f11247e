// Stand-in for I2 Localization (I2.Loc): language sources, the translation lookup and the Localize component. Not I2; see README.
// It compiles into the app's assembly, beside the files of I2 that src/I2 holds.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class TermsPopup : System.Attribute
    {
        public TermsPopup(string filter = "") => Filter = filter;
        public string Filter { get; }
    }

    /// <summary>Terms by language, as the host adds them.</summary>
    public class LanguageSourceData
    {
        public readonly Dictionary<string, Dictionary<string, string>> Terms = new Dictionary<string, Dictionary<string, string>>();

        public void AddTerm(string language, string term, string translation)
        {
            if (!Terms.TryGetValue(language, out var terms)) Terms[language] = terms = new Dictionary<string, string>();
            terms[term] = translation;
        }
    }

    public class I2BasePersistentStorage { }

    public static class LocalizationManager
    {
        static readonly List<LanguageSourceData> sources = new List<LanguageSourceData>();
        static string currentLanguage;
        internal static readonly List<Localize> Enabled = new List<Localize>();

        static LocalizationManager() => Player.Resetting += () =>
        {
            sources.Clear();
            Enabled.Clear();
            currentLanguage = null;
            Localize.MainTranslation = null;
        };

        public static void AddSource(LanguageSourceData source) => sources.Add(source);

        /// <summary>
        /// SkipDisabled is ignored in this stub and every language of every source is listed,
        /// whereas I2 leaves disabled languages out when it is true.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
            => sources.SelectMany(s => s.Terms.Keys).Distinct().ToList();

        /// <summary>Setting it localizes every enabled Localize again.</summary>
        public static string CurrentLanguage
        {
            get => currentLanguage ?? GetAllLanguages().FirstOrDefault();
            set
            {
                currentLanguage = value;
                foreach (var localize in Enabled.ToArray()) localize.Refresh();
            }
        }

        /// <summary>The term in the current language; null when no source has it.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            // The RTL and parameter arguments are ignored in this stub; I2 uses them to fix
            // right-to-left text and to apply parameters.
            var language = overrideLanguage ?? CurrentLanguage;
            foreach (var source in sources)
                if (Term != null && language != null && source.Terms.TryGetValue(language, out var terms) && terms.TryGetValue(Term, out var text))
                    return text;
            return null;
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
            => GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
    }

    /// <summary>Writes its term's translation into the TMP_Text or Text beside it, then runs LocalizeCallBack.</summary>
    public class Localize : MonoBehaviour
    {
        public static string MainTranslation;

        [SerializeField] string mTerm = "";
        public EventCallback LocalizeCallBack = new EventCallback();

        public string Term
        {
            get => mTerm;
            set
            {
                mTerm = value;
                Refresh();
            }
        }

        void OnEnable()
        {
            LocalizationManager.Enabled.Add(this);
            Refresh();
        }

        void OnDisable() => LocalizationManager.Enabled.Remove(this);

        internal void Refresh()
        {
            var translation = LocalizationManager.GetTranslation(mTerm) ?? "";
            MainTranslation = translation;
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null) tmp.text = translation;
            else if (GetComponent<Text>() is Text text && text != null) text.text = translation;
            LocalizeCallBack.Execute(this);
        }
    }
}
