using UnityEngine;
using FactorySystem;
using NorveZo.Systems;
using UnityEngine.UI;
using I2.Loc;
using System;
using Utils;

namespace NorveZo.UI.EditMode
{
    /// <summary>
    /// A pooled module card for students; opening it shows the module popup.
    /// </summary>
    [Serializable]
    public class ModuleEntryStudent : PooledObject<ModuleEntryStudent.ModuleViewProperties>
    {
        [Serializable]
        public class ModuleViewProperties : IPooledObjectProperties
        {
            public string TitleTerm;
            public NorveZo.Data.Module.ModuleData Module;
            public ModuleListViewStudent Reference;
        }

        public ModuleViewProperties Properties;

        public Localize Title;
        public Image Icon;

        public void OnClick()
        {
            Properties.Reference.ShowModule(Properties.Module);
        }

        /// <summary>
        /// Runs each time the pooled card is reused, so every field is set again from the new
        /// properties, which also replace the ones set in the Inspector.
        /// </summary>
        protected override void OnBegin()
        {
            base.OnBegin();
            Properties = base.Properties;

            transform.localScale = Vector3.one;

            Title.Term = Properties.TitleTerm;
            Icon.sprite = Properties.Module.Icon;
        }
    }
}
