using UnityEngine;
/// <summary>
/// Keeps one light for shadowed rendering and one for plain rendering, and fades or restores
/// whichever one ResourceManager.MainLight points at.
/// </summary>
public class MasterLightScript : MonoBehaviour
{

	/// <summary>
	/// Set in Start, so it is null until this object's Start has run.
	/// </summary>
	public static MasterLightScript Instance;

	[SerializeField] private Light ShadowLightObject;
	[SerializeField] private Light NonShadowLightObject;

	float defaultShadowIntensity;
	float defaultNonShadowIntensity;

	private void Start()
	{
		Instance = this;

		//@ Store the default intensity values of each light object
		defaultShadowIntensity = ShadowLightObject.intensity;
		// Defaults are captured once here; every fade and reset scales or restores these values,
		// not the light's current intensity.
		defaultNonShadowIntensity = NonShadowLightObject.intensity;

		//@ Check if we are on a low end device and turn off the non shadow light
		if (PlatformController.IsLowEndGraphicsDevice())
		{
			// On low end devices only the shadow light stays on, matching what SetShadows forces
			// later.
			NonShadowLightObject.enabled = false;
			ShadowLightObject.enabled = true;
		}
	}

	//@ Resets the intensity of shadow/non shadow lights to defaults
	public void ResetLightIntensity()
	{
		//@ Kill the animation that's causing intensity error if we stop the game and turn off.
		if (this != null)
		{
			// Stops a pending resetLight too, so calling this ends any queued one-second restore.
			StopAllCoroutines();
		}

		if (ShadowLightObject != null)
		{
			ShadowLightObject.intensity = defaultShadowIntensity;
		}

		if (NonShadowLightObject != null)
		{
			NonShadowLightObject.intensity = defaultNonShadowIntensity;
		}
	}

	//@ Fades the intensity of the current light either up or down
	public void FadeLightIntensity(float startPercent, float endPercent, bool shouldReset = false)
	{
		//@ Kill the running fade animation
		StopAllCoroutines();

		// Picks the default of the light that is currently main, so a 0.5 start on a light that
		// defaults to 2 begins at 1.
		float defaultIntensity;
		//Determines which lights default settings to pull
		if (ResourceManager.MainLight == ShadowLightObject)
		{
			defaultIntensity = defaultShadowIntensity;
		}
		else
		{
			defaultIntensity = defaultNonShadowIntensity;
		}
		//@Start the fade animation
		StartCoroutine(fadeLightIntensity(defaultIntensity * startPercent, defaultIntensity * endPercent));
		if (shouldReset)
		{
			// Runs alongside the fade; the fade lasts about one second and this restores the
			// defaults after one second, stopping the fade if it is still running.
			StartCoroutine(resetLight(defaultIntensity));
		}
	}

	//@ Enables and disables either the shadow or non shadow light
	public void SetShadows(bool isOn)
	{
		//@ On a low end device we are going to save time, We want to assure the shadow light is
		//@ the one that's enabled and have it be our main Lighting objects.
		if (PlatformController.IsLowEndGraphicsDevice())
		{
			// The shadow light is forced as main whatever isOn says, so the shadow toggle has no
			// effect on these devices.
			ResourceManager.MainLight = ShadowLightObject;
			NonShadowLightObject.enabled = false;
			ShadowLightObject.enabled = true;
		}
		else
		{
			//@ This is just a normal toggle of shadow lights
			if (isOn)
			{
				ResourceManager.MainLight = ShadowLightObject;
			}
			else
			{
				ResourceManager.MainLight = NonShadowLightObject;
			}

			// Exactly one light is enabled at a time, the one that is now MainLight.
			NonShadowLightObject.enabled = !isOn;
			ShadowLightObject.enabled = isOn;
		}
	}

	private System.Collections.IEnumerator resetLight(float defaultIntensity)
	{
		yield return new WaitForSeconds(1.0f);
		ResetLightIntensity();
	}

	private System.Collections.IEnumerator fadeLightIntensity(float startIntensity, float endIntensity)
	{
		//fade to lower Intensity
		float t = 0.0f;
		while (t < 1.0f)
		{
			ResourceManager.MainLight.intensity = Mathf.Lerp(startIntensity, endIntensity, t);
			yield return new WaitForEndOfFrame();
			// Advancing by frame time makes the fade last about one second whatever the frame
			// rate; the last step can stop short of endIntensity.
			t += Time.deltaTime;
		}
	}

}
