using System;
using UnityEngine;


[System.Serializable]
[RequireComponent(typeof(Camera))]
public class TouchRotateAroundTransform : MonoBehaviour
{
	public float minY = 2.8f;
	public float maxY = 5.29f;
	
	public Transform pivotObject;
	public Vector2 sensitivity = new Vector2 (0.6f,0.3f);
	
	public Vector2 touchPosition;
	
	public GUITexture gasPedal;
	public GUITexture brakePedal;
	public GUITexture transmissionControl;
	public TouchSteering steeringWheel;
	
	private Transform myTransform;
	
	public void Start()
	{
		myTransform = transform;
	}
  
	/**
	 * Rotate the camera by altering the x, and y values of rotation.
	 */
  	public void Update() 
  	{	
		foreach (Touch aTouch in Input.touches) 
		{
	      	touchPosition = aTouch.position;
			
			//see if the touch is not over any GUI element
	      	if (aTouch.phase == TouchPhase.Moved && !guiHit()) 
			{
		        //grab new axis each time.    
		        Vector2 touchDelta = FixedTouchDelta(aTouch);
				
				
				//store old camera position and rotation
		        Quaternion oldRotation = myTransform.rotation;
		        Vector3 oldPosition = myTransform.position;
		        
		        //update camera rotation
		        myTransform.RotateAround(pivotObject.position, Vector3.up, touchDelta.x * sensitivity.x);
		        myTransform.RotateAround(pivotObject.position, myTransform.right, -touchDelta.y * sensitivity.y);
		        
		        
		        //check y rotation on new position, and discard if out of bounds
		        if(myTransform.position.y < minY)
				{
		          myTransform.position = oldPosition;
		          myTransform.rotation = oldRotation;
		        }
		        if(myTransform.position.y > maxY)
				{
		          myTransform.position = oldPosition;
		          myTransform.rotation = oldRotation;
		        }
			}
		}
	    //keep the camera pointed at the target
	    myTransform.LookAt(pivotObject.position);
	  }
  
  
  	/**
 	 * Fixes the movement of touch so all devices move at the same speed.
 	 */
  	public Vector2 FixedTouchDelta(Touch aTouch) 
	{
    	// Scales the drag by frame time over touch time so that motion does not depend on device
    	// frame rate; a zero, NaN or infinite ratio falls back to 1.
    	float fixedTimeFactor = Time.deltaTime / aTouch.deltaTime;
    	if(fixedTimeFactor == 0 || Single.IsNaN(fixedTimeFactor) || Single.IsInfinity(fixedTimeFactor))
		{
      		fixedTimeFactor = 1.0f;
    	}
    	return aTouch.deltaPosition * fixedTimeFactor;
  	}
  
  
  
  	/**
   	 * See if a touch is over any GUI elements
     */
	public bool guiHit()
	{
		return gasPedal.HitTest(touchPosition) || brakePedal.HitTest(touchPosition) || transmissionControl.HitTest(touchPosition) || steeringWheel.checkTouch(touchPosition);
	}
}
