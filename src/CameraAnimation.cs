using System.Collections;
using UnityEngine;

/// <summary>
/// Scripted movements of the main camera.
/// </summary>
public class CameraAnimation : MonoBehaviour
{
    private Coroutine m_quake;
    private Vector3 m_restPosition;

    /// <summary>
    /// Shakes the camera by up to p_magnitude for p_duration seconds, then puts it back; a new
    /// quake restarts the shake from the same resting place.
    /// </summary>
    public void TNTQuake(float p_duration, float p_magnitude)
    {
        if (null != m_quake)
        {
            StopCoroutine(m_quake);
        }
        else
        {
            m_restPosition = transform.localPosition;
        }
        m_quake = StartCoroutine(Quake(p_duration, p_magnitude));
    }

    private IEnumerator Quake(float p_duration, float p_magnitude)
    {
        for (float end = Time.time + p_duration; Time.time < end; )
        {
            transform.localPosition = m_restPosition + (Vector3)(Random.insideUnitCircle * p_magnitude);
            yield return null;
        }
        transform.localPosition = m_restPosition;
        m_quake = null;
    }
}
