using UnityEngine;

/// <summary>
/// Handles fading of audio
/// </summary>
public class FadeInOut : MonoBehaviour {

    // ------------------ Members ------------------

    /// <summary>
    /// Speed of fading
    /// </summary>
    public float m_fadeSpeed = 5;

    /// <summary>
    /// Whether audio will be turned on on start
    /// </summary>
    public bool m_startEnabled;
    /// <summary>
    /// Volume captured in Start; it is the ceiling for fading in.
    /// </summary>
    float m_baseVolume;
    bool m_soundEnabled;
    AudioSource m_audio;

    ///<summary>
    /// Base pitch of audio
    /// </summary>
    float m_basePitch;
    float m_targetPitch;
    float m_curPitch;


    // ------------------ Methods ------------------

    /// <summary>
    /// Initialize the FadeInOut component
    /// </summary>
    void Start()
    {
        // Every later call assumes an AudioSource on this object; without one, m_audio stays null.
        m_audio = audio;
        m_soundEnabled = m_startEnabled;

        if (m_audio != null)
        {
            m_baseVolume = m_audio.volume;
            m_basePitch = m_audio.pitch;
            m_targetPitch = m_basePitch;
            m_curPitch = m_basePitch;

            // Deal with initial sound state
            if (!m_soundEnabled)
            {
                // Zeroed but not played, so FadeSoundIn has to start it.
                m_audio.volume = 0;
            }
            else
            {
                m_audio.Play();
            }
        }
    }

    /// <summary>
    /// Update audio faders
    /// </summary>
    void Update()
    {
        if (m_audio != null)
        {
            // Lerp volume
            if (m_soundEnabled && audio.volume < m_baseVolume)
            {
                // Linear ramp: at speed 5, going from 0 to 1 takes 0.2 s. The clamp stops the last
                // step at m_baseVolume.
                m_audio.volume += m_fadeSpeed * Time.deltaTime;
                m_audio.volume = Mathf.Clamp(m_audio.volume, 0, m_baseVolume);
            }

            if (m_soundEnabled == false && audio.volume > 0)
            {
                m_audio.volume -= m_fadeSpeed * Time.deltaTime;
                m_audio.volume = Mathf.Clamp(m_audio.volume, 0, 1);

                // Stops the source once almost silent, so FadeSoundIn's isPlaying check restarts
                // it.
                if (m_audio.volume < 0.005f)
                {
                    m_audio.Stop();
                }
            }

            // Lerp pitch
            if (Mathf.Abs(m_targetPitch - m_curPitch) > 0.01f)
            {
                // Constant rate toward the target; the last step is clamped so it stops on the
                // target instead of swinging back and forth around it.
                m_curPitch += Mathf.Clamp(m_targetPitch - m_curPitch, -m_fadeSpeed * Time.deltaTime, m_fadeSpeed * Time.deltaTime);
                m_audio.pitch = m_curPitch;
            }
        }
    }

    /// <summary>
    /// Fade audio in
    /// </summary>
    public void FadeSoundIn()
    {
        m_soundEnabled = true;

        // m_audio is set in Start, so this must run after Start.
        if (!m_audio.isPlaying)
        {
            m_audio.Play();
        }
    }

    /// <summary>
    /// Fade audio out
    /// </summary>
    public void FadeSoundOut()
    {
        m_soundEnabled = false;
    }

    /// <summary>
    /// Lerp the pitch towards an addative pitch on the base pitch
    /// </summary>
    /// <param name="addativePitch"></param>
    public void SetModifiedPitch(float addativePitch)
    {
        // Offset from the pitch captured in Start, not from the current pitch; 0 returns to base.
        m_targetPitch = m_basePitch + addativePitch;
    }
}
