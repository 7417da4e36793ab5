/*
 * Lazily creates one hidden host object whose component runs coroutines for code without its own
 * MonoBehaviour; Start routes each coroutine through it.
 */
using UnityEngine;
using System.Collections;

namespace I2
{
    public class CoroutineManager : MonoBehaviour
    {
		static CoroutineManager mInstance;

        public static CoroutineManager pInstance
        {
            get
            {
                if (mInstance == null)
                {
                    var go = new GameObject("_Coroutiner"); go.hideFlags = HideFlags.HideAndDontSave;
                    mInstance = go.AddComponent<CoroutineManager>();
                    // Only in play mode is the host kept across scene loads.
                    if (Application.isPlaying) Object.DontDestroyOnLoad(go);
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
