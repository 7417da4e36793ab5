using UnityEngine;

public class OcelotActivated : MonoBehaviour {
	public CritParticleEffectScript critparticlEffectScript;
	/// <summary>
	/// In seconds; the effect object destroys itself when the crit boost runs out.
	/// </summary>
	public const float OcelotCritDuration = 15;

	// Use this for initialization
	void Start () {
		critparticlEffectScript.EnableOcelot();
		// Destroy self after duration of critboost
		Destroy(this.gameObject, OcelotCritDuration);
	}
}
