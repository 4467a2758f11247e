/*
 * A serializable pair of a target behaviour and a method name, which Execute invokes by message on
 * the target's GameObject only in play mode.
 */
using UnityEngine;

namespace I2.Loc
{
    [System.Serializable]
    public class EventCallback
    {
        public MonoBehaviour Target;
        public string        MethodName = string.Empty;

        public void Execute(Object Sender = null)
        {
            // DontRequireReceiver lets the call pass silently when no component has the named
            // method.
            if (HasCallback() && Application.isPlaying)
                Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
        }

        public bool HasCallback()
        {
            return Target != null && !string.IsNullOrEmpty(MethodName);
        }
    }
}
