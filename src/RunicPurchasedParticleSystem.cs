using System;
using UnityEngine;

/// <summary>
/// Particle effect played when runic dust is bought.
/// </summary>
public class RunicPurchasedParticleSystem : MonoBehaviour
{
    public void StartRunicFlow(Struts.IAP iap)
    {
        throw new NotImplementedException();
    }
}
