/*
 * Plays an Animation's default clip or a named clip, immediately or after a delay of delay
 * seconds. If no Animation is assigned, it uses one on this object.
 */
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
	public Animation targetAnimation;
	public string specificAnimationName;
	public float delay;

	void Start()
	{
		if(null == targetAnimation)
		{
			targetAnimation = GetComponent<Animation>();
		}
	}

	/// <summary>
	/// The timer coroutine runs on this component, so it ends if the GameObject is deactivated
	/// first.
	/// </summary>
	public void DelayPlayDefaultAnimation()
	{
		StartCoroutine(CoroutineUtility.SimpleTimer(delay, PlayDefaultAnimation));
	}

	public void DelayPlaySpecifiedAnimation()
	{
		StartCoroutine(CoroutineUtility.SimpleTimer(delay, PlaySpecifiedAnimation));
	}

	public void PlayDefaultAnimation()
	{
		PlayAnim(string.Empty);
	}

	public void PlaySpecifiedAnimation()
	{
		PlayAnim(specificAnimationName);
	}

	void PlayAnim(string p_anim)
	{
		if(null == targetAnimation)
		{
			return;
		}

		// A null or empty specificAnimationName falls back to the default clip.
		bool specified = !string.IsNullOrEmpty(p_anim);
		if(specified)
		{
			targetAnimation.Play(p_anim);
		}
		else
		{
			targetAnimation.Play();
		}
	}
}
