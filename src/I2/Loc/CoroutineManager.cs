/*
 * Gives lazy access to a single CoroutineManager on a hidden, unsaved object, creating it on first
 * use.
 */
using UnityEngine;


namespace I2.Loc
{
    public class CoroutineManager : MonoBehaviour
    {
		static CoroutineManager mInstance = null;

        public static CoroutineManager pInstance
        {
            get
            {
                // A destroyed instance compares equal to null in Unity, so it gets recreated.
                if (mInstance == null)
                {
                    var go = new GameObject( "GoogleTranslation" ); go.hideFlags = HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager>();
                }
                return mInstance;
            }
        }
    }
}
