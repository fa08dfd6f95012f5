/*
 * Bundles a touch-test result: a touched flag and, on a hit, the raycast hit and touch.
 */
using UnityEngine;

[System.Serializable]
public class TouchInfos{
	
	public bool isTouched;
	public RaycastHit hitInfo;
	public Touch touchInfo;
	
	public TouchInfos(bool touched, RaycastHit hit, Touch touch){
		
		isTouched = touched;
		hitInfo = hit; 
		touchInfo = touch;
	}
	public TouchInfos(bool touched){
		
		isTouched = touched;
	}
}
