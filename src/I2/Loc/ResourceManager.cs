/*
 * Declares a loader that returns a Unity object for a bundle path and asset type, plus spreadsheet
 * update modes.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace I2.Loc
{
    public interface IResourceManager_Bundles
    {
        UnityEngine.Object LoadFromBundle( string path, Type assetType );
    }

    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }
}
