/*
 * Loads the target scene in the background but holds activation until two conditions are met.
 * Loading must reach 0.9, which is Unity's progress ceiling while activation is disallowed, and
 * Delay seconds must have passed since start. E.g. Delay 2 with loading ready at 0.5 s still waits
 * until 2 s.
 */
using Sirenix.OdinInspector;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Utils
{
    public class SplashScreenController
        : SerializedMonoBehaviour
    {
        [SceneReference]
        public string SceneToLoad;
        public float Delay;

        private IEnumerator Start()
        {
            var now = Time.time;
            var op = SceneManager.LoadSceneAsync(SceneToLoad);
            op.allowSceneActivation = false;

            while (op.progress < 0.9f || (Time.time - now) < Delay)
            {
                yield return null;
            }

            op.allowSceneActivation = true;
        }
    }
}
