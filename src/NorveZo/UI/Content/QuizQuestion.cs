/*
 * A pooled question row that holds its question text and its pooled answers in one toggle group.
 * AddAnswer parents a new answer under the question, optionally shuffles the children, then begins
 * and records the answer. Check is true only when every answer's Check passes. Begin and End
 * return earlier answers to the pool. Begin also turns the size fitter on and turns it off again
 * after 0.2 seconds.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Content
{
    public class QuizQuestion : PooledObject<QuizQuestion.QuizQuestionProperties>
    {
        public struct QuizQuestionProperties : FactorySystem.IPooledObjectProperties
        {
            public string Question;
            public QuizContentView Reference;
            public float FontSize;
        }

        public QuizAnswer Prefab;
        public TMP_Text QuestionText;
        public ToggleGroup Group;
        public ContentSizeFitter fitter;

        public void AddAnswer(string answer, bool correct, bool random)
        {
            var answerView = FactorySystem.MarshallFactory.GetPooledObject(Prefab) as QuizAnswer;
            // ReSharper disable once PossibleNullReferenceException
            answerView.transform.SetParent(transform);
            answerView.transform.SetAsLastSibling();
            // Shuffling runs before the new answer's Begin, so every answer already under this
            // transform, including the new one, is reordered.
            if (random) RandomizeAnswers();
            answerView.Begin(new QuizAnswer.QuizAnswerProperties
            {
                Answer = answer,
                Reference = this,
                Group = Group,
                Correct = correct,
                FontSize = Properties.FontSize
            });
            answers.Add(answerView);
        }

        public bool Check()
        {
            var ok = true;
            foreach (var a in answers)
            {
                if (!a.Check())
                    ok = false;
            }

            // A question with no answers returns true.
            return ok;
        }

        protected override void OnBegin()
        {
            base.OnBegin();
            DisableAll();
            fitter.enabled = true;
            // The fitter stays on for only the first 0.2 seconds after Begin.
            Invoke(nameof(DisableFitter), 0.2f);
            transform.localScale = Vector3.one;
            QuestionText.text = Properties.Question;
            QuestionText.fontSize = Properties.FontSize;
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            DisableAll();
        }

        private void DisableFitter()
        {
            fitter.enabled = false;
        }

        void RandomizeAnswers()
        {
            if (transform.childCount > 1)
            {
                // Each pass moves a random child other than index 0 to the end. Integer
                // Random.Range excludes its upper bound, so pick runs from 1 to childCount-1; with
                // 4 children the loop makes 3 moves.
                for (var i = 1; i < transform.childCount; i++) // i is 1 so we skip the question text.
                {
                    var pick = Random.Range(1, transform.childCount);
                    transform.GetChild(pick).SetAsLastSibling();
                }
            }

            // Puts the question text back at the front in case it was not child 0 before
            // shuffling.
            QuestionText.transform.SetAsFirstSibling();
        }

        private void DisableAll()
        {
            answers ??= new List<QuizAnswer>();
            foreach (var answer in answers)
                answer.End();
            answers.Clear();
        }

        List<QuizAnswer> answers = new List<QuizAnswer>();
    }
}
