/// <summary>
/// Footstep pace; the order matches FootStepAudio.m_stepPeriods (0.8, 0.5, 0.3, 0.6, 0.7 s).
/// </summary>
public enum FootStepSpeed
{
	Walking,
	Running,
	Sprinting,
	Crouching,
	Prone
}
