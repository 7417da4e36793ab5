// The host's part, and no more: loads the main scene that the game's code builds, runs the player
// loop in real time until Ctrl+C or Application.Quit, then sends OnApplicationPause(true) and
// OnApplicationQuit.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        PlayerLoop.LoadScene(MainScene.Build);
        PlayerLoop.Run(60);
    }
}
