/*
 * Plays the target particle system at start only if the toggle for the current quality level is
 * set (0 low, 1 medium, 2 high); any other quality value leaves it stopped.
 */
using UnityEngine;

public class ParticleQualityGate : MonoBehaviour {
    [SerializeField] private bool LowQuality;
    [SerializeField] private bool MediumQuality;
    [SerializeField] private bool HighQuality;

    [SerializeField] private ParticleSystem particleSystemTarget;
    private void Start()
    {
        if (GameData.gfxQualitySetting == 0 && LowQuality == true)
        {
            particleSystemTarget.Play();
        }
        else if (GameData.gfxQualitySetting == 1 && MediumQuality == true)
        {
            particleSystemTarget.Play();
        }
        else if (GameData.gfxQualitySetting == 2 && HighQuality == true)
        {
            particleSystemTarget.Play();
        }
    }
}
