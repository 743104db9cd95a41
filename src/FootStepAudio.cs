using UnityEngine;

/// <summary>
/// Plain class, not a component; its owner must call Update every frame.
/// </summary>
public class FootStepAudio
{
    /// <summary>
    /// Caps the search in GetFreeAudioSource, so sources past the tenth are never used.
    /// </summary>
    private const int MAX_AUDIO_SOURCES = 10;

	/// <summary>
	/// The gameObject that will be the parent of the audio sources.
	/// </summary>
	GameObject m_owner;
		
	/// <summary>
	/// The array of audio clips that can be played.
	/// </summary>
	AudioClip[] m_clips;

	/// <summary>
	/// The current audio sources available to play from.
	/// </summary>
	AudioSource[] m_sources;

	/// <summary>
	/// The current speed of footsteps.
	/// </summary>
	FootStepSpeed m_currentSpeed;

	/// <summary>
	/// A bool if the player is moving or not.
	/// </summary>
	bool m_moving;
		
		
	float m_pitchRandom = 0.2f;

	/// <summary>
	/// The time between footsteps depending on speed.
	/// </summary>
	float[] m_stepPeriods = new float[] { 0.8f, 0.5f, 0.3f, 0.6f, 0.7f };
       
	public GameObject[] johns;
		
		
	/// <summary>
	/// The time stored for updating the next sound to make.
	/// </summary>
	float m_time;
		
		
	public FootStepAudio(AudioClip[] clips, GameObject owner)
	{
	    m_owner = owner;
		m_clips = clips;
		
		// One source per clip; clips must be non-empty and owner non-null before this call.
		SetupAudioSources(clips.Length);
	}
		
		
	public GameObject Owner
	{
	    get { return m_owner; }
	    set { m_owner = value; }
	}
		
	public AudioClip[] Clips
	{
	    get { return m_clips; }
	    set { m_clips = value; }
	}
		
	public FootStepSpeed currentSpeed
	{
	    get { return m_currentSpeed; }
	    set { m_currentSpeed = value; }
	}
		
	public bool moving
	{
	    get { return m_moving; }
	    set { m_moving = value; }
	}
		
		
	private void SetupAudioSources(int count)
	{
	    m_sources = new AudioSource[count];
			
	    for (int i = 0; i < count; i++)
	    {
	        m_sources[i] = new GameObject("FootStepSoundGO").AddComponent<AudioSource>();
	        // Kept at the owner's origin so steps play from the player's position.
	        m_sources[i].transform.parent = m_owner.transform;
	        m_sources[i].transform.localPosition = Vector3.zero;
	    }
	}
		
		
	/// <summary>
	/// Time builds only while moving, but a step already due still plays after stopping.
	/// (int)m_currentSpeed indexes m_stepPeriods, so it must be 0 to 4.
	/// </summary>
	public void Update()
	{
		// increment internal time
	    if (m_moving) m_time += Time.deltaTime;
			
		// Play a sound if enough time has passed
	    if (m_time > m_stepPeriods[(int)m_currentSpeed])
	    {
	        PlayStepSound();
	    }
	}


	/// <summary>
	/// Play a random footstep sound
	/// </summary>
	private void PlayStepSound()
	{
		// Get playable audio source
		AudioSource source = GetFreeAudioSource();
			
		// make sure there are free audio sources
	    if (source == null)
	    {
	        // m_time is not reset here, so the next Update tries again.
	        Debug.LogWarning("MAX_AUDIO_SOURCES is too low");
	        return;
	    }
			
		// Set time to 0
	    m_time = 0;

		int clipIndex = Random.Range(0, m_clips.Length);

		// Set audio and prepare for playing
		source.clip = m_clips[clipIndex];
		// Centred on 1: with m_pitchRandom 0.2, pitch falls between 0.9 and 1.1.
		source.pitch = 1.0f - m_pitchRandom * 0.5f + Random.value * m_pitchRandom;
		
		// Play it
		source.Play();
	}

		
	/// <summary>
	/// Get the next audio source that can be played from.
	/// </summary>
	private AudioSource GetFreeAudioSource()
	{
	    for(int i = 0; i < MAX_AUDIO_SOURCES && i < m_sources.Length; i++)
	    {
	        // A source with no clip yet counts as free.
	        if(!m_sources[i].isPlaying || m_sources[i].clip == null)
	        {
	            return m_sources[i];
	        }
	    }
			
	    return null;
	}
}
