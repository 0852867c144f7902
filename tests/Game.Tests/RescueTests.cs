/*
 * Checks how a kart is taken off the track and put back. An OutOfBounds trigger reports a kart
 * after a short delay, and GameManager.DriverOutOfBounds queues karts for the Craner, which lifts
 * one at a time to its driver's nav point while that driver is disabled. Held treats a disabled
 * driver as a kart being handled. CameraTests checks each CameraTrack mode's placement and aim,
 * the shake, the field-of-view easing and a TrickMarker's takeover, all in a race started by Race.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RescueTests : RaceWorld
{
	static bool Held(GameObject kart)
	{
		return !kart.GetComponent<IDriver>().enabled;
	}

	[Fact]
	public void AKartInsideOutOfBoundsIsReportedAfterHalfASecond()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		Countdown();
		GameObject bounds = null;
		Host.Build(() => bounds = C(null, "OutOfBounds", typeof(OutOfBounds), typeof(BoxCollider)));
		// Both kart colliders enter, plus a tracker's collider; the kart is still free at 0.5 s
		// and held by 0.65 s.
		Host.Send(bounds, "OnTriggerEnter", Player.GetComponent<BoxCollider>());
		Host.Send(bounds, "OnTriggerEnter", Player.GetComponent<SphereCollider>());
		Host.Send(bounds, "OnTriggerEnter", trackers[0].GetComponent<BoxCollider>());
		Host.RunFor(0.5f);
		Assert.False(Held(Player));
		Host.RunFor(0.15f);
		Assert.True(Held(Player));
	}

	[Fact]
	public void TheCraneCarriesOneKartAtATimeToItsNavPointAndReleasesIt()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		Countdown();
		GameObject ai = Opponents()[0];
		Laps(ai, 1);
		Cross(ai, trackers[1]);
		// The nav target is read before the player is moved to (50,0,50), far from the track.
		Vector3 target = Player.GetComponent<IDriver>().GetNavPos();
		Player.transform.position = new Vector3(50, 0, 50);
		// The RescuePoint sits 3 above the kart, so the crane comes down to (50,3,50).
		Host.Build(() => C(Player.transform, "RescuePoint").transform.localPosition = new Vector3(0, 3, 0));
		Craner crane = Object.FindObjectOfType<Craner>();
		Transform pivot = crane.transform.Find("controller");

		// The player is reported twice and the opponent once. The crane takes only the player, and
		// the opponent stays free until the player's rescue ends.
		GameManager.Instance.DriverOutOfBounds(Player);
		GameManager.Instance.DriverOutOfBounds(ai);
		GameManager.Instance.DriverOutOfBounds(Player);
		Host.Step();
		Assert.True(Held(Player));
		Assert.False(Held(ai));
		Assert.True(crane.GetComponent<MeshRenderer>().enabled);
		Assert.True(crane.transform.position.y > 30);

		// Timeline: at 1.1 s the kart hangs from the crane's "controller" pivot; by 2.2 s the
		// crane is back up at 30 or more; by 3.3 s the kart is over the target x and z and still
		// held.
		Host.RunFor(1.1f);
		Assert.Equal(pivot, Player.transform.parent);
		Assert.Equal(new Vector3(50, 3, 50), crane.transform.position);
		Host.RunFor(1.1f);
		Assert.True(crane.transform.position.y >= 30);
		Host.RunFor(1.1f);
		Assert.Equal(target.x, Player.transform.position.x, 2);
		Assert.Equal(target.z, Player.transform.position.z, 2);
		Assert.True(Held(Player));
		Host.RunFor(0.3f);
		// At 3.6 s the crane is between 11.6 and 13 above the target height.
		Assert.InRange(crane.transform.position.y, target.y + 11.6f, target.y + 13);

		// By 4.6 s the kart is unparented, driving and unfrozen. The opponent's turn starts within
		// 1.1 s, and after 8 s more both karts drive and the crane is hidden.
		Host.RunFor(1);
		Assert.Null(Player.transform.parent);
		Assert.False(Held(Player));
		Assert.Equal(RigidbodyConstraints.None, Player.GetComponent<Rigidbody>().constraints);
		Assert.False(Held(ai));
		Host.RunFor(1.1f);
		Assert.True(Held(ai));
		Host.RunFor(8);
		Assert.False(Held(ai));
		Assert.False(Held(Player));
		Assert.False(crane.GetComponent<MeshRenderer>().enabled);
	}
}

public class CameraTests : RaceWorld
{
	Camera cam { get { return cameraObject.GetComponent<Camera>(); } }
	CameraTrack track { get { return cameraObject.GetComponent<CameraTrack>(); } }

	void Race()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		Countdown();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " but was " + actual);
	}

	/// <summary>
	/// The unit vector from the camera to a point, compared against the camera's forward.
	/// </summary>
	Vector3 Aim(Vector3 at)
	{
		Vector3 aim = at - cameraObject.transform.position;
		aim.Normalize();
		return aim;
	}

	[Fact]
	public void EachModePlacesAndAimsTheCameraOnItsTarget()
	{
		Race();
		Vector3 kart = Player.transform.position;
		// The follow offset is (0,2.6,-7) from the kart, and the camera looks at the kart raised
		// by 1.2.
		Near(new Vector3(0, 2.6f, -7), track.PosTarget);
		Near(kart + new Vector3(0, 2.6f, -7), cameraObject.transform.position);
		Near(Aim(kart + new Vector3(0, 1.2f, 0)), cameraObject.transform.forward);

		track.SetCameraMode(CameraTrack.eCameraMode.SIMPLEFOLLOW);
		Host.Step();
		Near(kart + new Vector3(0, 2.6f, -7), cameraObject.transform.position);
		track.SetCameraMode(CameraTrack.eCameraMode.SLIP);
		Host.Step();
		Near(Aim(kart + new Vector3(0, 1.2f, 0)), cameraObject.transform.forward);

		track.SetCameraMode(CameraTrack.eCameraMode.SPIN);
		Host.RunFor(1);
		// After 1 s in SPIN, the offset has turned 40° about y, and the camera looks at the kart
		// raised by 2.
		Near(kart + Quaternion.Euler(0, 40, 0) * new Vector3(0, 2.6f, -7), cameraObject.transform.position);
		Near(Aim(kart + new Vector3(0, 2, 0)), cameraObject.transform.forward);

		track.SetCameraMode(CameraTrack.eCameraMode.FACE);
		Host.RunFor(4);
		// After 4 s in FACE, the camera is more than 6.5 ahead of the kart on z, looking at the
		// kart raised by 1.
		Assert.True(cameraObject.transform.position.z - kart.z > 6.5f);
		Near(Aim(kart + new Vector3(0, 1, 0)), cameraObject.transform.forward);
	}

	[Fact]
	public void ShakeJittersTheFollowLookForHalfASecond()
	{
		Race();
		Vector3 steady = cameraObject.transform.forward;
		track.Shake();
		Host.Step();
		// Shake moves the view direction measurably on the next frame, and after 0.5 s it is back
		// to the steady direction.
		Assert.True((cameraObject.transform.forward - steady).magnitude > 0.001f);
		Host.RunFor(0.5f);
		Near(steady, cameraObject.transform.forward);
	}

	[Fact]
	public void FieldOfViewEasesToItsTarget()
	{
		Race();
		// The field of view starts above 59 and settles at 50. A new target of 65 reaches about 55
		// after 0.5 s and 65 after a further 1.5 s.
		Assert.True(cam.fieldOfView > 59);
		Host.RunFor(1.5f);
		Assert.Equal(50, cam.fieldOfView, 0);
		track.targetDOF = 65;
		Host.RunFor(0.5f);
		Assert.Equal(55, cam.fieldOfView, 1);
		Host.RunFor(1.5f);
		Assert.Equal(65, cam.fieldOfView, 0);
	}

	[Fact]
	public void ATrickMarkerSwingsTheCameraBehindItAndHandsItBack()
	{
		Race();
		TrickMarker marker = null;
		Host.Build(() => marker = Add<TrickMarker>(null, "Marker"));
		// Turned 90° about y, the marker faces +x, and the camera moves to 6 units behind it on x,
		// aimed at the kart. After another second it returns to the follow offset, and a later
		// SPIN changes PosTarget.
		marker.transform.rotation = Quaternion.Euler(0, 90, 0);
		Vector3 kart = Player.transform.position;
		marker.SetCamera();
		Host.RunFor(0.5f);
		Near(kart + new Vector3(-6, 0, 0), cameraObject.transform.position);
		Near(Aim(kart), cameraObject.transform.forward);
		Host.RunFor(1);
		Near(kart + track.PosTarget, cameraObject.transform.position);
		track.SetCameraMode(CameraTrack.eCameraMode.SPIN);
		Host.Step();
		Assert.NotEqual(new Vector3(0, 2.6f, -7), track.PosTarget);
	}
}
