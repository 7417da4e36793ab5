/*
 * Holds a target component and method name and, during play, sends that message with the sender to
 * the target's GameObject.
 */
using UnityEngine;
using I2.Loc;

namespace I2.Loc
{
    [System.Serializable]
    public class EventCallback
    {
        public MonoBehaviour Target;
        public string MethodName = string.Empty;


		public void Execute( UnityEngine.Object Sender=null )
		{
            // A missing receiver method is ignored, not reported.
            if (HasCallback() && Application.isPlaying)
                Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
		}

        public bool HasCallback()
        {
            return Target != null && !string.IsNullOrEmpty(MethodName);
        }
    }
}
