/*
 * Raises the player's critical chance by 50 under the Ocelot key once EnableOcelot runs, and
 * removes that modifier on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class CritParticleEffectScript : MonoBehaviour
{
    private bool isOcelot;

    public void EnableOcelot()
    {
        isOcelot = true;
        StatController.UpdatePlayerStat(Stat.CriticalChance, MobType.Ocelot, 50f);
    }

    private void OnDestroy()
    {
        if (isOcelot)
        {
            StatController.RemoveStatModifier(Stat.CriticalChance, MobType.Ocelot);
        }
    }
}
