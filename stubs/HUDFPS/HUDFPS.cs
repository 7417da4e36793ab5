// Stand-in for the HUDFPS script: a MonoBehaviour that measures frames per second over the player
// loop's frames (their unscaled length), averaged over updateInterval seconds. It draws nothing;
// the last measure is in fps.
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private int m_Frames;
    private float m_Elapsed;

    public float fps { get; private set; }

    private void Update()
    {
        m_Frames++;
        m_Elapsed += Time.unscaledDeltaTime;
        if (m_Elapsed >= updateInterval && m_Elapsed > 0f)
        {
            fps = m_Frames / m_Elapsed;
            m_Frames = 0;
            m_Elapsed = 0f;
        }
    }
}
