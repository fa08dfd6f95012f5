/*
 * Sets the UpDownAnimation clip's playback speed to speed once at startup.
 */
using UnityEngine;

[System.Serializable]
public class setAnimationSpeed : MonoBehaviour {
	
	public float speed = 0.5f;
	
	void Start () {
		
		this.animation["UpDownAnimation"].speed = speed;
		
	}

}
