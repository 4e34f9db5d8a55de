/*
 * Pauses or resumes game time by setting Unity's global time scale to 0 or 1.
 */
using UnityEngine;

public class TimeScaleUtils : MonoBehaviour {
	public static void StopTimeScale()
	{
		Time.timeScale = 0.0f;
	}

	public static void StartTimeScale()
	{
		Time.timeScale = 1.0f;
	}
}
