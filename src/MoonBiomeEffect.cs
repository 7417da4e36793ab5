/*
 * Lifts the child particle object to local Y 1.6 over two seconds with an overshooting ease, then
 * shows the transition particles. It hides the particle systems found at Start after 0.2 seconds
 * and destroys itself one second later.
 */
using UnityEngine;
using System.Collections;

public class MoonBiomeEffect : MonoBehaviour
{
	[SerializeField]
	AudioClip moonEffectIntro;

	[SerializeField]
	GameObject childParticleSystem;
	[SerializeField]
	GameObject transitionParticleSystem;
	
	ParticleSystem[] ufoParticleSystems;

	Vector3 positionVector;
	// Use this for initialization
	void Start () {
		ufoParticleSystems = GetComponentsInChildren<ParticleSystem>();
		positionVector = childParticleSystem.transform.position;
		LeanTween.moveLocalY(childParticleSystem, 1.6f, 2).setEase(LeanTweenType.easeOutBack).setOnComplete(() => { transitionParticleSystem.SetActive(true); StartCoroutine(EndTransition()); });
	}

	IEnumerator EndTransition()
	{
		yield return new WaitForSeconds(.2f);
		for (int i = 0; i < ufoParticleSystems.Length; i++)
		{
			ufoParticleSystems[i].gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}

}
