// Stand-in for EZ Camera Shake (EZCameraShake.CameraShaker): nothing moves the camera. Each
// ShakeOnce is recorded in CameraShaker.Shakes for a test to read; PlayerLoop.Reset clears it.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker
    {
        private static readonly CameraShaker s_Instance = new CameraShaker();

        public static readonly List<(float Magnitude, float Roughness, float FadeInTime, float FadeOutTime, Vector3 PosInfluence, Vector3 RotInfluence)> Shakes = new List<(float, float, float, float, Vector3, Vector3)>();

        static CameraShaker()
        {
            PlayerLoop.Cleared += Shakes.Clear;
        }

        public static CameraShaker Instance
        {
            get { return s_Instance; }
        }

        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
        {
            Shakes.Add((magnitude, roughness, fadeInTime, fadeOutTime, posInfluence, rotInfluence));
        }
    }
}
