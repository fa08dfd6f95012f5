/*
 * Each frame, marks the bus as parked and sets Time.timeScale to timeScale once the bus position
 * lies inside this object's collider bounds and its yaw (eulerAngles.y) fits a range. With
 * exception off the two ranges are minY to maxY and minY2 to maxY2.
 */
using UnityEngine;

[System.Serializable]
public class parkingPlace : MonoBehaviour {

	public GameObject bus;
	public string nextLevelName;
	
	public ingameGUI ingame;
	
	public int timeScale;

	public bool exception;
	
	public int minY;
	public int maxY;
	
	public int minY2;
	public int maxY2;

	void Update () {
		
		if(!exception){
			
			if(this.gameObject.transform.collider.bounds.Contains(bus.transform.position))
			if(bus.transform.eulerAngles.y >= minY)
			if(bus.transform.eulerAngles.y <= maxY){ 
				
				ingame.parked = true;		
				Time.timeScale = timeScale;
				return;
			}
			if (this.gameObject.transform.collider.bounds.Contains(bus.transform.position))
			if(bus.transform.eulerAngles.y >= minY2)
			if(bus.transform.eulerAngles.y <= maxY2){ 
				
				ingame.parked = true;		
				Time.timeScale = timeScale;
			}
			
		}else{
			
			// Here both first-range tests are upper bounds, so any yaw up to the smaller of minY
			// and maxY passes.
			if(this.gameObject.transform.collider.bounds.Contains(bus.transform.position))
			if(bus.transform.eulerAngles.y <= minY)
			if(bus.transform.eulerAngles.y <= maxY){ 
				
				ingame.parked = true;		
				Time.timeScale = timeScale;
				return;
			}
			if(this.gameObject.transform.collider.bounds.Contains(bus.transform.position))
			if(bus.transform.eulerAngles.y >= minY2)
			if(bus.transform.eulerAngles.y <= maxY2){ 
				
				ingame.parked = true;		
				Time.timeScale = timeScale;
			}
		}

	}
}
