/*
 * At start, enables one of two particle objects depending on whether PlatformController reports a
 * low-end graphics device; it never disables either.
 */
using UnityEngine;

public class ParticleSystemSpecialDeviceChange : MonoBehaviour {
    public GameObject SpecialDeviceParticleSystemEnable;
    public GameObject RegularDeviceParticleSystemEnable;

    void Start()
    {
        if (PlatformController.IsLowEndGraphicsDevice() == true)
        {
            SpecialDeviceParticleSystemEnable.SetActive(true);
        }
        else
        {
            RegularDeviceParticleSystemEnable.SetActive(true);
        }
    }
}
