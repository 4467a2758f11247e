/*
 * Drives a set of animations from one 0–1 value. Every frame, in the editor too, Update pushes
 * Lerp into each non-null set and lets the set apply it. TweenOn and TweenOff run a coroutine that
 * moves a progress value toward 1 or 0 and writes the curve-shaped result into Lerp.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace NorveZo.UI.Animation
{
    [ExecuteInEditMode]
    public class LinearAnimation : SerializedMonoBehaviour
    {
        [Range(0f, 1f)] public float Lerp;
        public IAnimSet[] Sets;
        public AnimationCurve ScriptCurve;

        private void Update()
        {
            foreach (var s in Sets)
            {
                if(s == null) continue;
                s.LerpValue = Lerp;
                s.Update();
            }
        }

        public void TweenOn(float time, Action onComplete = null)
        {
            // Only one tween runs at a time; a new call cancels the old one, and its onComplete never
            // fires.
            StopAllCoroutines();
            StartCoroutine(Tween(true, time, onComplete));
        }

        public void TweenOff(float time, Action onComplete = null)
        {
            StopAllCoroutines();
            StartCoroutine(Tween(false, time, onComplete));
        }

        IEnumerator Tween(bool target, float time, Action onComplete)
        {
            float Target() => target ? 1 : 0;
            float Sign() => target ? 1 : -1;

            // Progress is seeded from Lerp, which is the curve's output rather than the earlier
            // progress. With a linear curve, TweenOn from 0.5 with time 2 ends after about one
            // second.
            var curr = Lerp;
            while (Mathf.Abs(Target() - curr) > 0)
            {
                // time is the full 0-to-1 duration. Clamp01 lets the loop reach exactly 0 or 1,
                // which the exit test needs; a time of 0 gives an infinite step that clamps to an
                // instant jump.
                curr += (Time.deltaTime / time) * Sign();
                curr = Mathf.Clamp01(curr);

                Lerp = Mathf.Lerp(0,1,ScriptCurve.Evaluate(curr));
                
                yield return null;
            }

            // Forces the exact end value, since the curve's value at the end point need not be 0
            // or 1.
            Lerp = Target();
            onComplete?.Invoke();
        }

        public interface IAnimSet
        {
            float LerpValue { get; set; }
            void Update();
        }

        public struct PositionAnimSet : IAnimSet
        {
            public float LerpValue { get; set; }

            public Transform Target;
            public Transform A;
            public Transform B;


            /// <summary>
            /// Places Target on the straight line from A to B; a missing transform leaves it
            /// untouched.
            /// </summary>
            public void Update()
            {
                if(Target == null) return;
                if(A == null || B == null) return;
                Target.position = Vector3.Lerp(A.position, B.position, LerpValue);
            }
        }

        public struct ColorAlphaAnimSet : IAnimSet
        {
            public float LerpValue { get; set; }

            public Graphic Target;
            public float A;
            public float B;

            public void Update()
            {
                if(Target == null) return;
                Target.color = new Color(Target.color.r, Target.color.g, Target.color.b,
                    Mathf.Lerp(A, B, LerpValue));
            }
        }
    }
}
