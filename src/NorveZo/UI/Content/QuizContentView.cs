/*
 * Builds a quiz from one localized text block and grades it. RefreshView splits the translation
 * into lines: a line starting with # opens a new pooled question, and + or - lines add correct or
 * wrong answers to the latest question. Check asks every question to grade itself and shows the
 * correct or wrong term in the matching colour. The answer button appears only on success, and
 * only when an answer term is set.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using NorveZo.Data.Content;
using NorveZo.Systems;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace NorveZo.UI.Content
{
    public class QuizContentView : ContentView<QuizContent.QuizContentProperties>
    {
        public QuizQuestion Prefab;
        public Transform Bottom;
        [TermsPopup] public string WrongTerm;
        [TermsPopup] public string CorrectTerm;
        public Localize ResponseLoc;
        public TMP_Text ResponseText;
        public GameObject AnswerButton;
        public Localize AnswerTooltip;

        List<QuizQuestion> _questions = new List<QuizQuestion>();

        public void Check()
        {
            // Every question's Check runs even after a failure, because the loop never stops
            // early.
            var good = true;
            foreach (var q in _questions)
            {
                if (!q.Check())
                    good = false;
            }

            var (goodCol, badCol) = Utils.Utils.GetGoodBadColors();

            if (good)
            {
                ResponseLoc.Term = CorrectTerm;
                ResponseText.color = goodCol;

                if (!string.IsNullOrEmpty(Properties.AnswerTerm))
                    AnswerButton.SetActive(true);
            }
            else
            {
                ResponseLoc.Term = WrongTerm;
                ResponseText.color = badCol;
                AnswerButton.SetActive(false);
            }
        }

        protected override void OnBegin()
        {
            base.OnBegin();
            RefreshView();
        }

        private void DisableAll()
        {
            _questions ??= new List<QuizQuestion>();
            foreach (var q in _questions)
                q.End();
            _questions.Clear();
            // A clear colour hides the last response until Check runs again.
            ResponseText.color = Color.clear;
        }

        void RefreshView()
        {
            DisableAll();
            ResponseText.fontSize = Properties.FontSize;
            AnswerTooltip.Term = Properties.AnswerTerm;
            AnswerButton.SetActive(false);

            var text = LocalizationManager.GetTranslation(Properties.TextTerm);
            // For example "#Capital?\n+Oslo\n-Bergen" gives one question with one correct and one
            // wrong answer; lines before the first # or with other prefixes are ignored.
            var lines = text.Split('\n');

            QuizQuestion q = null;

            foreach (var line in lines)
            {
                if (line.StartsWith("#"))
                {
                    q = FactorySystem.MarshallFactory.GetPooledObject(Prefab) as QuizQuestion;
                    // ReSharper disable once PossibleNullReferenceException
                    q.transform.SetParent(transform);
                    // Keeps Bottom after each newly added question.
                    Bottom.SetAsLastSibling();
                    // Properties.FontSize multiplies a base of 14 in edit mode or 20 otherwise, so
                    // 1.5 gives 30 outside edit mode.
                    q.Begin(new QuizQuestion.QuizQuestionProperties
                    {
                        Question = line.TrimStart('#'),
                        Reference = this,
                        FontSize = (EditMode.EditModeSwitch.IsEditMode ? 14 : 20) * Properties.FontSize
                    });
                    _questions.Add(q);
                }

                if (line.StartsWith("+") && q != null)
                    q.AddAnswer(line.TrimStart('+'), true, Properties.RandomOrder);

                if (line.StartsWith("-") && q != null)
                    q.AddAnswer(line.TrimStart('-'), false, Properties.RandomOrder);
            }
        }
    }
}
