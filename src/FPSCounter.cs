using UnityEngine;
// Counts the number of rendered frames per second
// Once per second, prints out the number to the console
public class  FPSCounter : MonoBehaviour
{
    private int m_iNumFrames;
    private float m_fTime;

    private void Start()
    {
        m_iNumFrames = 0;
        m_fTime = 0.0f;
    }

    private void Update()
    {
        m_iNumFrames++;

        // deltaTime follows Time.timeScale, so nothing prints while timeScale is zero.
        m_fTime += Time.deltaTime;

        if (m_fTime > 1.0f)
        {
            print(m_iNumFrames.ToString());
            // Zeroing drops any time past one second, so each printed count covers slightly more
            // than a second.
            m_fTime = 0.0f;
            m_iNumFrames = 0;
        }

    }
}
