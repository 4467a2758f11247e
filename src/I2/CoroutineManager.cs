/*
 * Lets code that is not a MonoBehaviour run coroutines. Start runs them on a hidden component
 * created on first use, which is kept across scene loads while playing.
 */
using System.Collections;
using UnityEngine;

namespace I2
{
    public class CoroutineManager : MonoBehaviour
    {
        private static CoroutineManager mInstance;

        public static CoroutineManager pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    GameObject _obj = new GameObject("_Coroutiner");
                    // HideAndDontSave keeps the host object out of the hierarchy and out of saved
                    // scenes.
                    _obj.hideFlags |= HideFlags.HideAndDontSave;
                    mInstance = _obj.AddComponent<CoroutineManager>();
                    if (Application.isPlaying) DontDestroyOnLoad(_obj);
                }

                return mInstance;
            }
        }

        public static Coroutine Start(IEnumerator coroutine)
        {
            return pInstance.StartCoroutine(coroutine);
        }
    }
}
