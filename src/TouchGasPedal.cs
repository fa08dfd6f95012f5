using UnityEngine;

/// <summary>
/// Sits on the gas pedal's GUITexture: full gas while a touch is on it, none otherwise.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class TouchGasPedal : MonoBehaviour
{
	public Bus_Script bus;

	public void Update ()
	{
		bus.gasInput = 0;
		foreach (Touch touch in Input.touches)
		{
			if (((GUITexture)GetComponent(typeof(GUITexture))).HitTest(touch.position))
				bus.gasInput = 1;
		}
	}
}
