/*
 * Hidden marker that sets the player's "Jumping" animator flag and briefly takes over the main
 * camera. SetCamera overrides CameraTrack and swings the camera behind the marker, and one second
 * later ResetCamera swings it back. The override ends once that return finishes. Update also
 * clears "Jumping" whenever the player's drive train reports grounded.
 */
using UnityEngine;

public class TrickMarker : MonoBehaviour 
{
	bool m_bCamera = false;
	bool m_bCameraOut = false;
	
	Vector3 CameraLoc;
	Vector3 OrigLoc; 
	Vector3 OrigLookOffset;
	Vector3 LookOffset;
	
	float time = 0.0f;
	
	public void Awake()
	{
        foreach (MeshRenderer renderer in GetComponentsInChildren<MeshRenderer>())
         {
             renderer.enabled = false;
         }
	}
		
	public void SetAnimationBool(float time)
	{
		NUSingletonMonoBehaviour<GameManager>.Instance.GetPlayer().GetComponentInChildren<Animator>().SetBool("Jumping", true);
	}
	
	public void SetCamera()
	{
		m_bCamera = true;
		m_bCameraOut = false;
		CameraLoc = Camera.main.GetComponent<CameraTrack>().PosTarget;
		OrigLoc = Camera.main.GetComponent<CameraTrack>().PosTarget;
		OrigLookOffset = Camera.main.GetComponent<CameraTrack>().LookOffset;
		Camera.main.GetComponent<CameraTrack>().Override(true);

		time = 0.0f;
		Invoke("ResetCamera", 1.0f);
		
	}
	
	public void ResetCamera()
	{
		m_bCameraOut = true;
		time = 0.0f;
		
	}
	
	void Update()
	{
		if(NUSingletonMonoBehaviour<GameManager>.Instance.GetPlayer() && NUSingletonMonoBehaviour<GameManager>.Instance.GetPlayer().GetComponent<IDriveTrain>().IsGrounded())
		{
			NUSingletonMonoBehaviour<GameManager>.Instance.GetPlayer().GetComponentInChildren<Animator>().SetBool("Jumping", false);
		}	
		
		// camera reset
		if (m_bCamera)
		{
			if (!m_bCameraOut)
			{
				// Time advances by three per second, so each swing takes about a third of a
				// second; Slerp clamps values past 1 and holds the end offset until ResetCamera
				// runs.
				time += Time.deltaTime*3.0f;
				// The target offset is 6 units behind the marker's facing; a marker turned 90
				// degrees about Y gives (-6, 0, 0).
				CameraLoc = Vector3.Slerp(OrigLoc,transform.rotation*new Vector3(0f,0f,-6f), time);
				LookOffset = Vector3.Slerp(OrigLookOffset,new Vector3(0f,0f,0f), time);
			}
			else
			{
				time += Time.deltaTime*3.0f;
				CameraLoc = Vector3.Slerp(transform.rotation*new Vector3(0f,0f,-6f), Camera.main.GetComponent<CameraTrack>().PosTarget, time);
				LookOffset = Vector3.Slerp(new Vector3(0f,0f,0f),OrigLookOffset, time);
				
				if (time >= 1.0f)
				{
					Camera.main.GetComponent<CameraTrack>().Override(false);
					m_bCamera = false;
				}
			}
			
			// Offsets are added to the player's position, so the camera follows the player during
			// both swings.
			Camera.main.transform.position = NUSingletonMonoBehaviour<GameManager>.Instance.GetPlayer().transform.position +CameraLoc;
			Camera.main.transform.LookAt(NUSingletonMonoBehaviour<GameManager>.Instance.GetPlayer().transform.position + LookOffset);
		}
	}
}
