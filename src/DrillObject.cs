using UnityEngine;

/// <summary>
/// The drill that the Drill ability spawns: while the ability is in use it hits the block every
/// HIT_INTERVAL seconds with the damage it was given on spawn, then it goes away.
/// </summary>
public class DrillObject : MonoBehaviour
{
    private const float HIT_INTERVAL = 0.25f;

    public double DamageForDrill;

    private float m_nextHit;

    void Update()
    {
        if (AbilityController.AbilityCollection[AbilityType.Drill].CurrentAbilityState != Ability.AbilityState.InUse)
        {
            Destroy(gameObject);
            return;
        }
        m_nextHit -= Time.deltaTime;
        if (m_nextHit <= 0f)
        {
            m_nextHit += HIT_INTERVAL;
            BlockLevelManager.Instance.BlockLevelHit(DamageForDrill);
        }
    }
}
