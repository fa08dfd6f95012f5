/*
 * Destroys this object's parent after destroySeconds, meanwhile showing in its GUIText a countdown
 * measured from level load.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class destroyGuiText : MonoBehaviour {
	
	public int destroySeconds;
	
	IEnumerator Start () { 
		
		yield return new WaitForSeconds (destroySeconds);
		Destroy (this.transform.parent.gameObject);
	}
	
	void Update () {
		
		((GUIText)this.gameObject.GetComponent(typeof(GUIText))).text = " (" + (Mathf.Round(destroySeconds-Time.timeSinceLevelLoad)) + ")" ;
		
	}

}
