/*
 * On every enable, shows the icon of the data system's current module.
 */
using NorveZo.Systems;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class ModuleIcon : MonoBehaviour
    {
        public Image Icon;

        void OnEnable()
        {
            Icon.sprite = SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.Icon;
        }
    }
}
