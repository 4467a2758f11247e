/*
 * On Awake, sets every listed object to Enable if the running platform is in Platforms, and to the
 * opposite otherwise. If either array is null, nothing changes.
 */
using System.Linq;
using Sirenix.Utilities;
using UnityEngine;

namespace Utils
{
    public class ShowHideOnPlatform : MonoBehaviour
    {
        public bool Enable;
        public RuntimePlatform[] Platforms;
        public GameObject[] Objects;

        private void Awake()
        {
            if (Platforms != null && Objects != null)
            {
                if (Platforms.Any(item => item == Application.platform))
                {
                    Objects.ForEach(obj => obj.SetActive(Enable));
                }
                else
                {
                    Objects.ForEach(obj => obj.SetActive(!Enable));
                }
            }
        }
    }
}
