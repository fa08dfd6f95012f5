/*
 * Stores the number of children under the Pallets object. Each frame in which the delivered count
 * equals it, it flags ingame as parked and sets Time.timeScale to timeScale.
 */
using UnityEngine;

[System.Serializable]
public class checkTriggerCount : MonoBehaviour
{
	public string nextLevelName;
	public ingameGUI ingame;
	public int timeScale;
	public int triggerCount;
	public int childrenCount;
	public bool allInside;
	
	public void Start ()
	{
		childrenCount = GameObject.Find("Pallets").transform.childCount;
	}
	
	public void Update ()
	{
		if(triggerCount == childrenCount)
		{
			ingame.parked = true;
			Time.timeScale = timeScale;
		}
	}
}
