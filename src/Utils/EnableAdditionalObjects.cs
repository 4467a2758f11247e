/*
 * Keeps a list of objects active exactly while this component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public class EnableAdditionalObjects : MonoBehaviour
    {
        public List<GameObject> objects;

        private void OnEnable()
        {
            // The objects are switched together, so any object toggled elsewhere is overridden on
            // the next enable or disable.
            foreach (var obj in objects)
            {
                obj.SetActive(true);
            }
        }

        private void OnDisable()
        {
            foreach (var obj in objects)
            {
                obj.SetActive(false);
            }
        }
    }
}
