/*
 * Counts ParkingTrigger colliders inside this trigger. When eight are inside at once, it credits
 * one delivery to checkTriggerCount.
 */
using UnityEngine;

[System.Serializable]
public class Parkingspace : MonoBehaviour
{
	public int triggerCount;
	public bool insideTrigger;
	public checkTriggerCount triggerCheck;
	private int allCollidersCount;
	
	public void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "ParkingTrigger")
		{
			triggerCount++;
			allCollidersCount++;
			
			if(triggerCount == 8)
			{
				triggerCheck.triggerCount += 1;
				// Removes the delivered object: the collider's parent and the rigidbody two levels
				// up.
				Destroy(coll.transform.parent.gameObject);
				Destroy(coll.transform.parent.transform.parent.rigidbody);
				triggerCount = 0;
			}
		}
	}
	
	public void OnTriggerExit(Collider coll)
	{
		if(coll.tag == "ParkingTrigger")
		{
			triggerCount--;
		}
	}
}
