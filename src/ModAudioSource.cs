/*
 * Once in Awake, offsets the attached AudioSource's volume and pitch by a random amount within
 * each range, and destroys a non-looping source's object after its clip length.
 */
using UnityEngine;

public class ModAudioSource : MonoBehaviour
{
    public float m_volume;
    public float m_volumeRandom;
    public float m_pitch;
    public float m_pitchRandom;

    public bool m_autoDestruct = true;

    void Awake()
    {
        AudioSource audio = GetComponent<AudioSource>();

        if(audio != null)
        {
            // Example: 0.8 with range 0.1 gives 0.7 to 0.9.
            audio.volume = m_volume + Random.Range(-m_volumeRandom, m_volumeRandom);
            audio.pitch = m_pitch + Random.Range(-m_pitchRandom, m_pitchRandom);

            if (m_autoDestruct && audio.loop == false)
            {
	            Destroy(gameObject, audio.clip.length);
            }
        }
    }
}
