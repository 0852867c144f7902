/*
 * Steering wheel image that follows the current touch or held mouse horizontally, stays pinned
 * near the bottom edge and rotates with its offset from centre. The image starts at zero scale,
 * grows to its original scale while input is active, and shrinks back once input ends after a real
 * touch.
 */
using UnityEngine;

public class SteeringWheel : MonoBehaviour {

	public float cameraSize = 5f;
	public Transform steeringWheelImg;
	
	float actualWidth = 5f;
	float actualHeight = 5f;
	private bool bTouched = false;
	private bool m_bActive = false;
	private bool bInit = true;
	private Vector3 origScale;
	private float growRate = 20f;
	private float shrinkRate = 20f;

	void Awake () {
		bInit = true;
		actualWidth = cameraSize * ((float)Screen.width / (float)Screen.height);
		actualHeight = cameraSize;
		origScale = steeringWheelImg.gameObject.transform.localScale;
		steeringWheelImg.gameObject.transform.localScale = new Vector3(0, 0, 0);
	}
	
	void Update () {	
		PositionSteeringWheel();
	}

	private Vector2 GetTouch()
	{
		if(Input.touches.GetLength(0) > 0)
		{
			return Input.touches[0].position;
		}
		if(Input.GetMouseButton(0))
		{
			return Input.mousePosition;
		}

		// (-1, -1) means no input; only x > 0 is tested, so input at x = 0 also counts as none.
		return new Vector2(-1.0f, -1.0f); 
	}	

	private void PositionSteeringWheel()
	{
		Vector2 inputPosition = GetTouch();
		if(bInit)
		{
			// The first frame fakes a press at bottom centre so the wheel grows in at once;
			// bTouched stays false because x equals the centre.
			inputPosition = new Vector3(Screen.width / 2, 0);
			bInit = false;
		}
		if(inputPosition.x > 0.0f)
		{
			if(inputPosition.x != Screen.width / 2)
			{
				bTouched = true;
			}
			m_bActive = true;
			// Pixels map to local units: with cameraSize 5 on 1920×1080, actualWidth ≈ 8.89, so x
			// = 1440 gives about 4.44 and a rotation of about −222 degrees.
			float currentX = (inputPosition.x * actualWidth * 2.0f / Screen.width) - actualWidth;
			float currentY = (inputPosition.y * actualHeight * 2.0f / Screen.height) - actualHeight;
			// Y is held within a 0.1 band above the bottom edge.
			currentY = Mathf.Clamp(currentY, -actualHeight, -actualHeight + 0.1f);
			steeringWheelImg.localPosition = new Vector3(currentX, currentY, 1);
			Quaternion rotation;
			rotation = new Quaternion();
			rotation.eulerAngles = new Vector3(0, 0, -currentX * 50.0f);
			steeringWheelImg.rotation = rotation;
		}
		else
		{
			if(bTouched)
			{
				m_bActive = false;
			}
		}

		if (m_bActive)
		{
			if (steeringWheelImg.gameObject.transform.localScale.x < origScale.x)
			{
				steeringWheelImg.gameObject.transform.localScale = Vector3.Min(steeringWheelImg.gameObject.transform.localScale 
				                                                               + new Vector3(Time.deltaTime * growRate, Time.deltaTime * growRate, Time.deltaTime * growRate), origScale);
			}

		}
		else
		{
			if (steeringWheelImg.gameObject.transform.localScale.x > 0)
			{
							steeringWheelImg.gameObject.transform.localScale = Vector3.Max(steeringWheelImg.gameObject.transform.localScale 
				                                                               - new Vector3(Time.deltaTime * shrinkRate, Time.deltaTime * shrinkRate, Time.deltaTime * shrinkRate), Vector3.zero);
			}
		}


	}
}
