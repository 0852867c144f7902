/*
 * Tests the player's kart in a started race. Each test calls Race and then drives the kart by
 * setting its rigidbody velocity, stepping the Host clock or sending collision messages. It then
 * reads back wheel torques, speed-cap ratios, audio channels, effect objects and transforms. Most
 * values are compared to three decimal places.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class VehicleTests : RaceWorld
{
	/// <summary>
	/// Null until Race runs, so every test that uses it calls Race first.
	/// </summary>
	IDriveTrain train;

	/// <summary>
	/// Starts a hard race for "Max", runs the countdown, and only then caches the player's drive
	/// train.
	/// </summary>
	void Race()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		Countdown();
		train = Player.GetComponent<IDriveTrain>();
	}

	/// <summary>
	/// Checks that every collider in both the front and rear lists reports the same value, so a
	/// single wrong wheel fails the test.
	/// </summary>
	void Wheels(Func<WheelCollider, float> read, float expected)
	{
		foreach (WheelCollider w in train.frontWheelColliders)
			Assert.Equal(expected, read(w), 3);
		foreach (WheelCollider w in train.rearWheelColliders)
			Assert.Equal(expected, read(w), 3);
	}

	/// <summary>
	/// Replaces the whole velocity with pure forward motion, so any earlier sideways or vertical
	/// speed is lost.
	/// </summary>
	void Speed(float speed)
	{
		Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, speed);
	}

	[Fact]
	public void DriveFollowsTheTorqueCurveAndBrakeTheBrakingCurve()
	{
		Race();
		Speed(250);
		train.Drive();
		// At speed 250 every wheel carries 0.75 × 35 = 26.25 motor torque and no brake torque.
		Wheels(w => w.motorTorque, 0.75f * 35);
		Wheels(w => w.brakeTorque, 0);
		Assert.True(train.m_bDriving);

		Speed(10);
		train.Brake();
		Wheels(w => w.motorTorque, 0);
		Wheels(w => w.brakeTorque, 0.8f);
		Assert.False(train.m_bDriving);
	}

	[Fact]
	public void BoostRaisesTheSpeedCapForItsTimeAndEndsWithThePowerDown()
	{
		AudioClip powerDown = Clip("Audio/Vehicle/sfxSpeedPowerdown");
		Race();
		train.Boost(1);
		Assert.True(Player.transform.Find("BoostFX").gameObject.activeSelf);
		Assert.Equal(65, cameraObject.GetComponent<CameraTrack>().targetDOF);
		Host.Step();
		Speed(300);
		// At 300, boosted gives 0.5 and unboosted gives 0.6, which traces to caps of 600 and 500.
		Assert.Equal(0.5f, train.PercentageOfMax(), 3);
		Host.RunFor(1);
		Speed(300);
		Assert.Equal(0.6f, train.PercentageOfMax(), 3);
		Assert.False(train.IsBoost());
		Assert.False(Player.transform.Find("BoostFX").gameObject.activeSelf);
		Assert.Equal(50, cameraObject.GetComponent<CameraTrack>().targetDOF);
		Assert.Single(Playing(powerDown));
	}

	[Fact]
	public void SlowHalvesTheCapOnceForOverlappingZones()
	{
		Race();
		Speed(100);
		// Entering twice and leaving once keeps the kart slowed. Speed 100 reads 0.4 while slowed
		// (a cap of 250) and 0.2 after the last exit (a cap of 500).
		train.Slow(true);
		train.Slow(true);
		Assert.Equal(0.4f, train.PercentageOfMax(), 3);
		train.Slow(false);
		Assert.Equal(0.4f, train.PercentageOfMax(), 3);
		train.Slow(false);
		Assert.Equal(0.2f, train.PercentageOfMax(), 3);
		Assert.False(train.IsSlow());
	}

	[Fact]
	public void AnotherKartKnocksBackHorizontallyWithASpark()
	{
		Host.Prefab("FX/HitFX", () =>
		{
			GameObject spark = new GameObject("HitFX");
			spark.AddComponent<SpriteRenderer>().material = new Material();
			spark.AddComponent<HitSprite>();
			return spark;
		});
		Race();
		GameObject other = Opponents()[0];
		Speed(0);
		// The contact normal has a 0.8 upward part. The expected velocity (30, 0, 0) keeps only
		// the horizontal push.
		ContactPoint contact = new ContactPoint { normal = new Vector3(0.6f, 0.8f, 0), point = new Vector3(1, 0, 0) };
		Host.Send(Player, "OnCollisionEnter", new Collision { collider = other.GetComponent<BoxCollider>(), contacts = new[] { contact } });
		Assert.Equal(new Vector3(30, 0, 0), Player.GetComponent<Rigidbody>().velocity);
		Assert.NotNull(Player.transform.Find("HitFX(Clone)"));
		// An immediate second hit from the same kart leaves the velocity at (30, 0, 0).
		Host.Send(Player, "OnCollisionEnter", new Collision { collider = other.GetComponent<BoxCollider>(), contacts = new[] { contact } });
		Assert.Equal(new Vector3(30, 0, 0), Player.GetComponent<Rigidbody>().velocity);
		// Half a second is enough for the spark to remove itself.
		Host.RunFor(0.5f);
		Assert.Null(Player.transform.Find("HitFX(Clone)"));
	}

	[Fact]
	public void EnginePitchFollowsTheGearAndSpeedRatio()
	{
		Race();
		AudioSource engine = Player.GetComponent<AudioSource>();
		// Each pair is a fraction of 500 and its expected pitch. For example, 0.7 sets speed 350
		// and expects 0.2 + 0.7 / 1.2 ≈ 0.783, while 0.4 expects 0.2 + 0.4 / 0.6 ≈ 0.867.
		foreach (float[] step in new[] { new[] { 0.3f, 0.7f }, new[] { 0.7f, 0.2f + 0.7f / 1.2f }, new[] { 0.55f, 0.2f + 0.55f / 1.2f }, new[] { 0.4f, 0.2f + 0.4f / 0.6f } })
		{
			Speed(500 * step[0]);
			Host.Step();
			Assert.Equal(step[1], engine.pitch, 3);
		}
	}

	[Fact]
	public void SuspensionTravelFollowsTheWheelHitsAndScalesTheWheels()
	{
		Race();
		foreach (WheelCollider w in Player.GetComponentsInChildren<WheelCollider>())
			w.hit = new WheelHit { point = w.transform.position - new Vector3(0, 1.5f, 0), normal = Vector3.up };
		Host.Step();
		Assert.Equal(0.5f, train.GetRearShockDistance(), 3);
		Assert.Equal(0.5f, train.GetFrontShockDistance(), 3);
		Host.RunFor(3);
		Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Assert.Equal(1 - 0.2f + (1 - (0.2f / 1.2f - 0.5f)) * 0.2f, Player.GetComponent<IVVisual>().rearWheels[0].localScale.x, 3);
	}

	[Fact]
	public void SlowGroundSwapsDirtForMud()
	{
		Race();
		ParticleSystem dirt = Player.transform.Find("Dirt/Puff").GetComponent<ParticleSystem>();
		ParticleSystem mud = Player.transform.Find("Mud/Puff").GetComponent<ParticleSystem>();
		train.Slow(true);
		Speed(30);
		Host.Step();
		Assert.True(mud.enableEmission);
		Assert.False(dirt.enableEmission);
		train.Slow(false);
		Speed(30);
		Host.Step();
		Assert.False(mud.enableEmission);
		Assert.True(dirt.enableEmission);
	}

	[Fact]
	public void LandingAfterAirTimePlaysAnImpactPitchedByTheTimeAloft()
	{
		AudioClip jump = Clip("Audio/Vehicle/sfxJump1");
		AudioClip[] impacts = { Clip("Audio/Vehicle/sfxImpact4"), Clip("Audio/Vehicle/sfxImpact5") };
		Race();
		Host.RunFor(1.2f);
		foreach (WheelCollider w in Player.GetComponentsInChildren<WheelCollider>())
			w.isGrounded = false;
		Host.Step();
		Assert.Single(Playing(jump));
		// The impact is checked after eleven frames aloft. Exactly one of the two impact clips may
		// play, at pitch 1.0.
		Host.Run(11);
		foreach (WheelCollider w in Player.GetComponentsInChildren<WheelCollider>())
			w.isGrounded = true;
		Host.Step();
		AudioSource impact = Playing(impacts[0]).Concat(Playing(impacts[1])).Single();
		Assert.Equal(1.0f, impact.pitch, 3);
	}

	[Fact]
	public void SteeringTurnsTowardAPointAndAnglesTheTyres()
	{
		Race();
		ISteering steering = Player.GetComponent<ISteering>();
		train.Drive();
		steering.RotateVehicleToward(Player.transform.position + Vector3.right * 10);
		Assert.Equal(3, Player.transform.rotation.eulerAngles.y, 2);
		Assert.Equal(40, steering.tires[0].localRotation.eulerAngles.y, 2);
		Assert.Equal(93, steering.wheels[0].transform.rotation.eulerAngles.y, 2);

		// With the disabled timer set, a second turn toward the same point leaves the yaw at 3.
		steering.m_fDisabledTimer = 1;
		steering.RotateVehicleToward(Player.transform.position + Vector3.right * 10);
		Assert.Equal(3, Player.transform.rotation.eulerAngles.y, 2);
	}
}
