/*
 * Pooled content view that shows a localized equation through a TEXDraw component, sized by edit
 * mode and the properties' scale.
 */
using I2.Loc;
using static NorveZo.Data.Content.EquationContent;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NorveZo.UI.Content
{
    public class EquationContentView : ContentView<EquationContentProperties>
    {
        public TEXDraw Text;
        public Localize Loc;

        public void OnLocalize()
        {
            // Copies the translation that Localize is currently applying into the TEXDraw text.
            Text.text = Localize.MainTranslation;
        }

        protected override void OnBegin()
        {
            base.OnBegin();

            Loc.Term = Properties.TextTerm;
            // 14 in edit mode, 20 otherwise, then multiplied by FontSize.
            Text.size = EditMode.EditModeSwitch.IsEditMode ? 14 : 20;
            Text.size *= Properties.FontSize;
        }
    }
}
