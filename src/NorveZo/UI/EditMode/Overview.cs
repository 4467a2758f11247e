/*
 * On each enable, copies the current module's title, description, keywords, category and program
 * terms into whichever labels are assigned. Unassigned labels are skipped, so layouts can show
 * only some fields.
 */
using I2.Loc;
using NorveZo.Systems;
using UnityEngine;
using Utils;

namespace NorveZo.UI.EditMode
{
    public class Overview : MonoBehaviour
    {
        public Localize Title;
        public Localize Description;
        public Localize Keywords;
        public Localize Category;
        public Localize ProgramEdu;

        void OnEnable()
        {
            var module = SingletonScriptableObject<AppSystems>.Instance.DataSystem.CurrentModule;

            if (Title != null)
                Title.Term = module.Title;

            if (Description != null)
                Description.Term = module.Description;

            if (Keywords != null)
                Keywords.Term = module.Keywords;

            if (Category != null)
                Category.Term = module.Category;

            if (ProgramEdu != null)
                ProgramEdu.Term = module.ProgramEdu;
        }
    }
}
