/*
 * Races the player against AI karts in RaceWorld and checks navigation, rubber-banding, stuck
 * rescue, touch steering, the slip zone and the steering wheel. Tests set velocities, touches and
 * tracker crossings directly and step the host. Race starts each race-based test the same way and
 * keeps the first opponent in ai. Hold pins a kart's velocity frame by frame, and the other
 * helpers read results back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DrivingTests : RaceWorld
{
	GameObject ai;

	/// <summary>
	/// Max races two opponents; the countdown runs before the first opponent is taken.
	/// </summary>
	void Race(CupManager.eDIFFICULTY difficulty = CupManager.eDIFFICULTY.HARD)
	{
		StartRace("Max", 2, difficulty);
		Countdown();
		ai = Opponents()[0];
	}

	/// <summary>Frames with the kart held at a velocity, as the physics would keep it.</summary>
	static void Hold(GameObject kart, Vector3 velocity, float seconds)
	{
		// Steps in 1/30 s increments, about 30 frames per second held; velocity is set again
		// before every step.
		for (float t = 0; t < seconds; t += 1f / 30)
		{
			kart.GetComponent<Rigidbody>().velocity = velocity;
			Host.Step();
		}
	}

	/// <summary>
	/// Uses horizontal speed only, so hops do not change the figure; the division and offset leave
	/// small whole numbers the tests compare.
	/// </summary>
	static float RubberBand(GameObject kart)
	{
		Vector3 v = kart.GetComponent<Rigidbody>().velocity;
		return (float)Math.Round(new Vector3(v.x, 0, v.z).magnitude / kart.GetComponent<IDriveTrain>().PercentageOfMax() - 500);
	}

	static bool Rescued(GameObject kart)
	{
		// A rescued kart has its driver disabled and its rigidbody frozen on every axis.
		return !kart.GetComponent<IDriver>().enabled && kart.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll;
	}

	[Fact]
	public void TheAISteersToItsTrackersNavPointAndMovesOnOnlyFromThatTracker()
	{
		Race();
		ai.transform.position = new Vector3(30, 0, 10);
		// Crossing the first tracker aims the AI at the nav point at z 20; crossing the third out
		// of turn leaves it there.
		Cross(ai, trackers[0]);
		Assert.Equal(20, ai.GetComponent<IDriver>().GetNavPos().z);
		Cross(ai, trackers[2]);
		Assert.Equal(20, ai.GetComponent<IDriver>().GetNavPos().z);

		// Held moving along z, the AI turns toward negative x and drives; only the second tracker
		// moves its target on to z 40.
		Hold(ai, new Vector3(0, 0, 10), 3);
		Assert.True(ai.transform.forward.x < -0.2f);
		Assert.True(ai.GetComponent<IDriveTrain>().frontWheelColliders[0].motorTorque > 0);
		Cross(ai, trackers[1]);
		Assert.Equal(40, ai.GetComponent<IDriver>().GetNavPos().z);
	}

	/// <summary>
	/// Counts GOOD results over picks calls to GetNav; tests compare 600 picks with a margin of 60,
	/// so a few picks either way cannot flip the result.
	/// </summary>
	int Good(LapTracker tracker, int picks)
	{
		int good = 0;
		for (int i = 0; i < picks; i++)
			good += tracker.GetNav().GetComponent<NavPoint>().quality == NavPoint.qualityType.GOOD ? 1 : 0;
		return good;
	}

	int Bad(LapTracker tracker, int picks)
	{
		int bad = 0;
		for (int i = 0; i < picks; i++)
			bad += tracker.GetNav().GetComponent<NavPoint>().quality == NavPoint.qualityType.BAD ? 1 : 0;
		return bad;
	}

	[Fact]
	public void NavPointsFavourGoodForALeadingPlayerAndBadForATrailingOneMoreSharplyOnEasy()
	{
		Race();
		// Past the first tracker the player leads, and on HARD good points outnumber bad.
		Cross(Player, trackers[0]);
		int goodHard = Good(trackers[1], 600);
		Assert.True(goodHard > Bad(trackers[1], 600) + 60);
		// On EASY good points rise further.
		CupManager.Instance.SetDifficulty(CupManager.eDIFFICULTY.EASY);
		Assert.True(Good(trackers[1], 600) > goodHard + 60);

		// Once every opponent has lapped, the player trails and bad points dominate.
		foreach (GameObject kart in Opponents())
			Laps(kart, 1);
		Assert.True(Bad(trackers[1], 600) > Good(trackers[1], 600) + 60);
	}

	[Fact]
	public void TheRubberBandRisesBehindThePlayerAndFallsAheadWithinTheDifficultysBounds()
	{
		Race();
		Cross(Player, trackers[0]);
		Cross(Player, trackers[1]);
		// Behind the player the AI's figure settles at 6; a lap ahead it falls to -1.
		Hold(ai, new Vector3(0, 0, 100), 30);
		Assert.Equal(6, RubberBand(ai));

		Laps(ai, 1);
		Hold(ai, new Vector3(0, 0, 100), 30);
		Assert.Equal(-1, RubberBand(ai));
	}

	[Fact]
	public void OnEasyTheAIStartsHeldBackAndMayFallFurther()
	{
		// On EASY, a lap ahead, it sinks to -8, below HARD's -1.
		Race(CupManager.eDIFFICULTY.EASY);
		Laps(ai, 1);
		Hold(ai, new Vector3(0, 0, 100), 40);
		Assert.Equal(-8, RubberBand(ai));
	}

	[Fact]
	public void AStuckAIHopsEveryFiveSecondsAndAfterThreeFailedHopsTheCraneTakesIt()
	{
		Race();
		Cross(ai, trackers[0]);
		List<float> hops = new List<float>();
		// Holds the AI still for at most 21 seconds, timing each frame where it hops upward faster
		// than 5, until the fourth hop.
		for (int frame = 1; frame <= 30 * 21; frame++)
		{
			ai.GetComponent<Rigidbody>().velocity = Vector3.zero;
			Host.Step();
			if (ai.GetComponent<Rigidbody>().velocity.y > 5)
				hops.Add(frame / 30f);
			if (hops.Count == 4)
				break;
		}
		Assert.Equal(4, hops.Count);
		Host.Step();
		// The first hop comes 5 to 5.2 seconds after stopping and the gap before the fourth is the
		// same; the frame after it, the crane takes the kart.
		Assert.InRange(hops[0], 5f, 5.2f);
		Assert.InRange(hops[3] - hops[2], 5f, 5.2f);
		Assert.True(Rescued(ai));
		// Six more seconds release it.
		Hold(ai, Vector3.zero, 6);
		Assert.False(Rescued(ai));
	}

	[Fact]
	public void ATouchRightOfCentreSteersRightAndDrivesAndNoTouchBrakes()
	{
		Race();
		// A touch at x 900 is right of centre; the kart turns right and drives with no rear brake.
		Input.touches = new[] { new Touch { position = new Vector2(900, 300) } };
		Hold(Player, new Vector3(0, 0, 20), 1);
		Assert.True(Player.transform.forward.x > 0.1f);
		Assert.True(Player.GetComponent<IDriveTrain>().frontWheelColliders[0].motorTorque > 0);
		Assert.Equal(0, Player.GetComponent<IDriveTrain>().rearWheelColliders[0].brakeTorque);

		// With no touch the motor stops and a brake torque of 1 applies.
		Input.touches = new Touch[0];
		Hold(Player, Vector3.zero, 0.2f);
		Assert.Equal(0, Player.GetComponent<IDriveTrain>().frontWheelColliders[0].motorTorque);
		Assert.Equal(1, Player.GetComponent<IDriveTrain>().frontWheelColliders[0].brakeTorque);
		Assert.False(Player.GetComponent<IDriveTrain>().m_bDriving);

		Cross(Player, trackers[0]);
		// After the first tracker the next average point is the second tracker's average nav
		// point.
		Player.GetComponent<PlayerCharacter>().GetNextNavPoint();
		Assert.Equal(trackers[1].GetAverageNav(), Player.GetComponent<PlayerCharacter>().GetNextAveragePoint());
	}

	[Fact]
	public void APlayerStuckForFiveSecondsWhileDrivingIsHandedToTheCrane()
	{
		Race();
		// The touch keeps the player driving while held still: 4.9 seconds is not enough for the
		// crane, 5.2 is.
		Input.touches = new[] { new Touch { position = new Vector2(512, 300) } };
		Hold(Player, Vector3.zero, 4.9f);
		Assert.False(Rescued(Player));
		Hold(Player, Vector3.zero, 0.3f);
		Assert.True(Rescued(Player));
	}

	[Fact]
	public void InASlipZoneThePlayerSpinsTwoTurnsWithTheSlipCameraThenStraightens()
	{
		Race();
		Transform geo = Player.transform.Find("geo");
		Player.GetComponent<DriverHuman>().EnterSlipZone();
		Assert.Equal(CameraTrack.eCameraMode.SLIP, cameraObject.GetComponent<CameraTrack>().CameraMode);
		float turned = 0;
		float last = 0;
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			float now = geo.localRotation.eulerAngles.y;
			// Adds the smaller of the forward and backward change, so 350 to 10 counts as 20
			// degrees, not 340.
			turned += Math.Min(Mathf.Repeat(now - last, 360), Mathf.Repeat(last - now, 360));
			last = now;
		}
		// Still slipping after 30 frames; a second later the spin has ended after 500 to 720
		// degrees, the model is straight and the camera follows again.
		Assert.True(Player.GetComponent<IDriver>().InSlipZone());
		Host.RunFor(1);
		Assert.False(Player.GetComponent<IDriver>().InSlipZone());
		Assert.InRange(turned, 500, 720);
		Assert.Equal(Quaternion.identity.eulerAngles, geo.localRotation.eulerAngles);
		Assert.Equal(CameraTrack.eCameraMode.FOLLOW, cameraObject.GetComponent<CameraTrack>().CameraMode);
	}

	[Fact]
	public void TheSteeringWheelFollowsTheTouchAndTiltsWithIt()
	{
		// The expected position and angle below hold for a 1024 by 768 screen set before the wheel
		// is built.
		Host.SetScreen(1024, 768);
		SteeringWheel wheel = null;
		Transform image = null;
		Host.Build(() =>
		{
			wheel = Add<SteeringWheel>(null, "Wheel");
			image = C(wheel.transform, "Image").transform;
			wheel.steeringWheelImg = image;
		});
		// Hidden at scale zero until touched; half a second later it is full size, placed and
		// tilted, the angle compared to two decimals.
		Assert.Equal(Vector3.zero, image.localScale);
		Input.touches = new[] { new Touch { position = new Vector2(768, 200) } };
		Host.RunFor(0.5f);
		Assert.Equal(Vector3.one, image.localScale);
		Assert.Equal(new Vector3(10f / 3, -4.9f, 1), image.localPosition);
		Assert.Equal(360 - 500f / 3, image.rotation.eulerAngles.z, 2);
	}
}
