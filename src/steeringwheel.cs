using UnityEngine;

[System.Serializable]
public class steeringwheel : MonoBehaviour
{
	// Steering Wheel GUI Image
	public Texture2D texture;

	// Steering Wheel Settings
	public float angle = 0.0f;
	public float speed = 0.2f; // Steering Wheel Speed
	public Vector2 size = new Vector2 (300.0f, 300.0f); // Steering Wheel Size

	// Steering Wheel Positions
	public Vector2 pos;
	public Vector2 pivot;
	public Vector2 v2T2, v2T;
	public Rect rect, touchRect;
	public float initialMouseAngle;
	int fingerId;

	// Returned Wheel Angle
	public float turnAngle;

	// Wheel Turn Status
	public bool isRotating = false;

	
	void Start ()
	{
		// Set SteeringWheel Position
		pos = new Vector2 (160.0f, 550.0f);

		// Set Wheel Borders
		rect = new Rect (pos.x - size.x * 0.5f, pos.y - size.y * 0.5f, size.x, size.y);

		// Set Pivot Position
		pivot = new Vector2 (rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);

		// Set Wheel Turn Borders
		touchRect = new Rect (rect.xMin, rect.y - size.y, size.x * 2, size.y * 2);

	}


	void Update ()
	{
		// Touch Detection
		foreach (Touch touch in Input.touches) {

			// Get actual finger pos
			Vector2 fingerPos = new Vector2 (touch.position.x, touch.position.y);
			// Touch positions have their origin at the bottom left, GUI at the top left, so y is
			// flipped to match the GUI rects.
			fingerPos.y = Screen.height - fingerPos.y;

			// First Touch
			if (touch.phase == TouchPhase.Began && touchRect.Contains (fingerPos)) {

				// Get actual wheel rotation
				v2T = fingerPos - pivot;

				// Get initial finger pos por later orig - actual comparation
				initialMouseAngle = Mathf.Atan2 (v2T.y, v2T.x) - angle * Mathf.Deg2Rad;
				fingerId = touch.fingerId;
				isRotating = true;

				// While finger is turning wheel
			} else if (touch.phase == TouchPhase.Moved && touch.fingerId == fingerId && touchRect.Contains (fingerPos) && isRotating) {
				
				//Get actual input fingerpos
				v2T2 = fingerPos - pivot;
				
				// Normalise angle
				angle = (Mathf.Atan2 (v2T2.y, v2T2.x) - initialMouseAngle) * Mathf.Rad2Deg;
				// Maps degrees to a turn value: 90 gives 4, so the clamp below saturates after
				// about 22.5 degrees; angles beyond 180 either way are shifted by 2880 to read as
				// turns the other way.
				turnAngle = ((angle <= 180 ? (angle >= -180 ? angle * 8 : angle * 8 + 2880) : angle * 8 - 2880) / 180);
				// Finger off, reset everything
			} else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && touch.fingerId == fingerId) {
				angle = 0;
				turnAngle = 0;
				isRotating = false;
			}
		}

		// Limit turnAngle in -0.99 and 0.99
		turnAngle = Mathf.Clamp (turnAngle, -0.99f, 0.99f);

	}



	void OnGUI ()
	{
		// Debug labels showing the wheel state.
		GUI.Label (new Rect (400, 30, 100, 30), isRotating.ToString ());
		GUI.Label (new Rect (600, 30, 100, 30), turnAngle.ToString ());
		GUI.Label (new Rect (800, 30, 100, 30), angle.ToString ());

		// Save actual GUI matrix
		Matrix4x4 matrixBackup = GUI.matrix;

		// Rotate actual Matrix at the center of the object using it's pivot
		GUIUtility.RotateAroundPivot (turnAngle * 360, pivot);
		// Draw picture with same setting like the matrix
		GUI.DrawTexture (rect, texture);

		// Reset the Matrix
		GUI.matrix = matrixBackup;

	}
}
