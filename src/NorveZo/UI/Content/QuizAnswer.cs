/*
 * One pooled answer toggle of a quiz question. Begin resets the toggle, joins the given toggle
 * group, and sets the text, size and neutral colour. Check colours the answer by whether it was
 * chosen, and reports whether the choice matches its correctness.
 */
using FactorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Content
{
    public class QuizAnswer : PooledObject<QuizAnswer.QuizAnswerProperties>
    {
        public struct QuizAnswerProperties : IPooledObjectProperties
        {
            public string Answer;
            public QuizQuestion Reference;
            public ToggleGroup Group;
            public bool Correct;
            public float FontSize;
        }

        public Toggle Toggle;
        public TMP_Text AnswerText;

        public ColorPresetSet AnswerColorSet;

        protected override void OnBegin()
        {
            base.OnBegin();

            this.transform.localScale = Vector3.one;
            this.Toggle.isOn = false;
            this.Toggle.group = this.Properties.Group;
            this.AnswerText.text = this.Properties.Answer;
            this.AnswerText.fontSize = this.Properties.FontSize;
            AnswerColorSet.SwitchColorFlag(ColorPresetSet.EColorFlag.Text);
        }

        /// <summary>
        /// Returns true when the toggle state agrees with Correct: chosen and correct, or not
        /// chosen and wrong. A correct answer left unchosen returns false and keeps the neutral
        /// colour.
        /// </summary>
        public bool Check()
        {
            if (this.Toggle.isOn)
            {
                if (this.Properties.Correct)
                {
                    AnswerColorSet.SwitchColorFlag(ColorPresetSet.EColorFlag.Good);
                    return true;
                }
                else
                {
                    AnswerColorSet.SwitchColorFlag(ColorPresetSet.EColorFlag.Bad);
                    return false;
                }
            }

            AnswerColorSet.SwitchColorFlag(ColorPresetSet.EColorFlag.Text);
            return !this.Properties.Correct;
        }
    }
}
