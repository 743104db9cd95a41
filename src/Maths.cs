using UnityEngine;

public static class Maths
{
	//---------------------------------------------------------------
	/// <summary>
	/// Hermite ease from start to end; value runs from 0 to 1.
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
}
