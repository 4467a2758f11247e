/*
 * Each enable copies TurnTo into the shared static edit-mode flag, so the last enabled switch sets
 * it.
 */
using UnityEngine;

namespace NorveZo.UI.EditMode
{
    public class EditModeSwitch : MonoBehaviour
    {
        public bool TurnTo;

        public static bool IsEditMode { get; set; }

        private void OnEnable()
        {
            IsEditMode = TurnTo;
        }
    }
}
