using UnityEngine;

/// <summary>
/// The Sono pickaxe's script; PickaxeController.SonosTracksHeard records which of its tracks the
/// player has heard.
/// </summary>
public class SonoPickaxeScript : MonoBehaviour
{
    // The save's XML serializer needs a member to write the list of tracks heard.
    public enum SonoAudioTracks
    {
        Track1
    }
}
