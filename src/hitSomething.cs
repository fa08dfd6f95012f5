/*
 * Flags the ingame GUI as hit on any collision except with noHit-tagged objects.
 */
using UnityEngine;

[System.Serializable]
public class hitSomething : MonoBehaviour {

	public ingameGUI ingame;

	void OnCollisionEnter (Collision collision) {

		if(collision.gameObject.tag == "noHit")
			return;

		this.ingame.hittedSomething = true;
	}
}
