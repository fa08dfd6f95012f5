using UnityEngine;

/// <summary>
/// Counts down the level's time limit; when no seconds are left the level fails.
/// </summary>
[System.Serializable]
public class timer : MonoBehaviour
{
	public int limitSeconds = 120;
	public int leftSeconds;
	public ingameGUI ingame;

	public void Update ()
	{
		// Scaled time, so the count stops while the game is frozen.
		leftSeconds = limitSeconds - (int)Time.timeSinceLevelLoad;
		if (leftSeconds <= 0)
		{
			leftSeconds = 0;
			ingame.outOfTime = true;
		}
	}
}
