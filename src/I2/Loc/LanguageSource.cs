/*
 * Declares localization enums plus two small interfaces: a settable holder of LanguageSourceData
 * and a lookup of parameter values by name.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Normal and AutoTranslated sit on separate bits of a byte, so both can be set at once.
    /// </summary>
    [Flags]
    public enum TranslationFlag : byte
    {
        Normal = 1,
        AutoTranslated = 0x02,
    }

    public enum ePluralType
    {
        Zero,
        One,
        Two,
        Few,
        Many,
        Plural
    }

    [Flags]
    public enum eLanguageDataFlags
    {
        DISABLED    = 0x01,
        KEEP_LOADED = 0x02,
        NOT_LOADED  = 0x04
    }

    public interface ILanguageSource
    {
        LanguageSourceData SourceData { get; set; }
    }

    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
