/*
 * On each enable, shows the title label and sets it to the current module's title term.
 */
using I2.Loc;
using NorveZo.Systems;
using UnityEngine;
using Utils;

namespace NorveZo.UI.PlayMode
{
    public class TitleBarText : MonoBehaviour
    {
        public Localize Title;

        private void OnEnable()
        {
            Title.gameObject.SetActive(true);
            Title.Term = SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule.Title;
        }
    }
}
