using UnityEngine;

/// <summary>
/// Particle effect played when runic dust is bought: the bigger the package, the denser the flow.
/// </summary>
public class RunicPurchasedParticleSystem : MonoBehaviour
{
    private const float PARTICLES_PER_RUNIC = 0.05f;

    public ParticleSystem runicFlow;

    public void StartRunicFlow(Struts.IAP iap)
    {
        runicFlow.emissionRate = Struts.RunicRewardForIAP(iap) * PARTICLES_PER_RUNIC;
        runicFlow.Play();
    }
}
