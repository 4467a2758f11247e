/*
 * Shared helpers: a deferred canvas rebuild run as a coroutine on ThreadSync's instance, index
 * range checks for arrays and collections, and a lookup of the good/bad color pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorveZo.Systems;
using UnityEngine;

namespace Utils
{
    public static class Utils
    {
        public static void RebuildCanvas(GameObject go, bool active = true)
        {
            // Requires ThreadSync.Instance to exist. The coroutine runs on that object, so go's
            // own state does not stop it.
            ThreadSync.Instance.StartCoroutine(Rebuild(go, active));
        }

        public static float Remap(this float value, float from1, float from2, float to1, float to2)
        {
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }

        public static bool IsIndexInRange(this Array array, int index)
        {
            // Null counts as out of range; e.g. length 3 accepts 0 to 2 and rejects -1 and 3.
            return array != null && index >= 0 && index < array.Length;
        }

        public static bool IsIndexInRange(this ICollection collection, int index)
        {
            return collection != null && index >= 0 && index < collection.Count;
        }

        public static (Color good, Color bad) GetGoodBadColors()
        {
            // Falls back to the global active color set when the app systems, the current module
            // or its color preset tests false.
            if (!SingletonScriptableObject<AppSystems>.Instance || !SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule || !SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.ColorPreset)
            {
#pragma warning disable CS0618
                return (good: SingletonScriptableObject<ColorPresetSettings>.Instance.ActiveColorSet.GoodColor, bad: SingletonScriptableObject<ColorPresetSettings>.Instance.ActiveColorSet.BadColor);
#pragma warning restore CS0618
            }

            return (good: SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.ColorPreset.GoodColor, bad: SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.ColorPreset.BadColor);
        }

        static IEnumerator Rebuild(GameObject go, bool active)
        {
            yield return new WaitForEndOfFrame();
            // Switching to the opposite state and back runs the object and its children through a
            // disable and an enable. E.g. active=true turns it off, then on again.
            go.SetActive(!active);
            go.SetActive(active);
            Canvas.ForceUpdateCanvases();
        }
    } // Utils
} // Utils
