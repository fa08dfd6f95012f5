using UnityEngine;

/// <summary>
/// Holds the result of a touch raycast; with the one-argument constructor hitInfo and touchInfo
/// keep their default values.
/// </summary>
[System.Serializable]
public class TouchInfos{
	
	public bool isTouched;
	public RaycastHit hitInfo;
	public Touch touchInfo;
	
	public TouchInfos(bool b, RaycastHit h, Touch t){
		
		isTouched = b;
		hitInfo = h; 
		touchInfo = t;
	}
	public TouchInfos(bool b){
		
		isTouched = b;
	}
}
