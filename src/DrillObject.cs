using UnityEngine;

/// <summary>
/// The drill that the Drill ability spawns; it mines with the damage it was given on spawn.
/// </summary>
public class DrillObject : MonoBehaviour
{
    public double DamageForDrill;
}
