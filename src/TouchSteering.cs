/*
 * Turns a wheel object by finger drag and exposes the turn as normalizedTurn. Start schedules
 * RotateWheelIfTouched about 30 times a second. Each run raycasts the touches through camToUse to
 * find one that lands on an object with this object's name. It adds the angle swept around the
 * wheel's center to angleSum, clamps that to ±MAX_ROTATION and spins the wheel about z. With no
 * touch the sum decays toward zero. checkTouch reports whether a screen position raycasts onto any
 * collider while at least one touch is active.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TouchSteering : MonoBehaviour {
	
	public Camera camToUse;
	
	private float firstAngle = 0;
	private float previousAngle = 0;
	private float angleSum = 0 ;
	
	public float normalizedTurn = 0.0f; 
	public int MAX_ROTATION = 360;
	private float SPRING = 0.9f;
	
	private Transform myTransform;
	private float ONE_UPON_MAX_ROTATION;
	
	public TouchSteering()
	{
		// With MAX_ROTATION at its default 360 this is 1/360, so normalizedTurn runs from -1 to 1
		// at the clamp.
		ONE_UPON_MAX_ROTATION = 1.0f/(MAX_ROTATION);
	}
	
	void Start () {
		
		myTransform = transform;
		InvokeRepeating("RotateWheelIfTouched",0.1f,0.033333333f);
		
	}
	
	public virtual void  RotateWheelIfTouched (){
		
		RaycastHit cast;
		TouchInfos infos = isGameObjectTouched(this.name);
		
		if(infos.isTouched){
			
			cast = infos.hitInfo;
			//WE IGNORE TOUCHES ON THE CENTER OF THE WHEEL
			if(!(Vector3.Distance(cast.point,myTransform.position)<=0.02f)){
				// A firstAngle of 0 marks a fresh grab: the first hit only records the start
				// angle, measured clockwise from up because x is Atan2's first argument.
				if(firstAngle == 0){
					firstAngle = Mathf.Atan2(cast.point.x-myTransform.position.x, cast.point.y-myTransform.position.y)*Mathf.Rad2Deg ;
					previousAngle =   ( 360 + firstAngle)%360;
					
				} else {
					float computedAngle = ( 360 + Mathf.Atan2(cast.point.x-myTransform.position.x,cast.point.y-myTransform.position.y)*Mathf.Rad2Deg)%360;  
					// A jump over 300 degrees means the finger crossed the 0 and 360 seam, so the
					// jump is corrected by 360 the other way.
					if( Mathf.Abs(computedAngle-previousAngle) > 300 ){
						// Example: previous 350, computed 10 gives -340, so 360 - 340 = 20 degrees
						// are added.
						if( (computedAngle - previousAngle) < 0)
							angleSum += (360+computedAngle - previousAngle);
						else
							angleSum += (computedAngle - previousAngle - 360);
					} else 
						angleSum += (computedAngle - previousAngle);
					
					angleSum = Mathf.Clamp(angleSum, -MAX_ROTATION, MAX_ROTATION);
					
					previousAngle = computedAngle;
				}
				
			}
		} else{
			firstAngle = 0;
			previousAngle = 0;
			// On release each run keeps 90% of the sum, snapping to zero below one degree.
			angleSum *= SPRING;
			if(Mathf.Abs(angleSum) < 1)
				angleSum = 0;
		} 
		normalizedTurn = angleSum*ONE_UPON_MAX_ROTATION;
		myTransform.eulerAngles = new Vector3(0,0,-angleSum);
	}
	
	
	
	// Returns touch information only if the object is touch
	public virtual TouchInfos  isGameObjectTouched ( string  objName  ){
		
		Vector2 position;
		Ray ray;
		RaycastHit hit;
		
		foreach (Touch  touch in Input.touches) {
			position = touch.position;
			ray = camToUse.ScreenPointToRay (position);
			if( Physics.Raycast(ray, out hit) && hit.collider.gameObject.name == objName  )		
				return  new TouchInfos ( true , hit, touch);
		}      
		
		
		return new TouchInfos (false) ;
	}
	
	
	public virtual bool  checkTouch ( Vector2 position ){
		
		foreach (Touch  touch in Input.touches) {
			
			Ray ray = camToUse.ScreenPointToRay (position);
			RaycastHit hit;
			if ( Physics.Raycast(ray, out hit) )		
					
				return  true;
		}      
		
		return  false;
	}
}
