using UnityEngine;

/// <summary>
/// The Sono pickaxe's script; PickaxeController.SonosTracksHeard records which of its tracks the
/// player has heard.
/// </summary>
public class SonoPickaxeScript : MonoBehaviour
{
    public enum SonoAudioTracks
    {
    }
}
