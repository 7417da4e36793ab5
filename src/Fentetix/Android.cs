/*
 * Sends the app to the background from Unity's current activity by starting an Android home-screen
 * intent (ACTION_MAIN with CATEGORY_HOME), as a press of the home button would.
 */
using UnityEngine;

namespace Fentetix
{
	public static class Android
	{
		public static void SimulateHomeButtonPress()
		{
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{ 
				using(AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
				{ 
					AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
					AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
					// setAction and addCategory return the same Intent, so their return values are
					// not needed.
					intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_MAIN"));
					intentObject.Call<AndroidJavaObject>("addCategory", intentClass.GetStatic<string>("CATEGORY_HOME"));
					currentActivity.Call("startActivity", intentObject);
				}
			}
		}
	}
}
