/*
 * Tests track pickups, zones and props during a race against opponents. Each prop is built in
 * Host.Build as a named object with a box collider and a child mesh. It is then sent trigger or
 * collision messages carrying a kart's collider. The asserts read the kart's drive train, driver
 * state and rigidbody, along with the prop's own visibility, as simulated time passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TrackObjectTests : RaceWorld
{
	GameObject ai;

	void Race()
	{
		// FX/BoomFX is registered as a sprite prefab before the race. A boom pickup puts a clone
		// of it under the kart that set it off.
		Host.Prefab("FX/BoomFX", () =>
		{
			GameObject boom = new GameObject("BoomFX");
			boom.AddComponent<SpriteRenderer>().material = new Material();
			boom.AddComponent<HitSprite>();
			return boom;
		});
		StartRace("Max", 2, CupManager.eDIFFICULTY.HARD);
		Countdown();
		ai = Opponents()[0];
	}

	T Place<T>(string name) where T : Component
	{
		T thing = null;
		Host.Build(() =>
		{
			// The child named Mesh carries the MeshRenderer that Shown reads to tell whether a
			// pickup is visible.
			thing = Add<T>(null, name);
			thing.gameObject.AddComponent<BoxCollider>();
			C(thing.transform, "Mesh", typeof(MeshRenderer));
		});
		return thing;
	}

	static void Enter(Component zone, GameObject kart, string message = "OnTriggerEnter")
	{
		Host.Send(zone.gameObject, message, kart.GetComponent<BoxCollider>());
	}

	static bool Shown(Component pickup)
	{
		return pickup.GetComponentInChildren<MeshRenderer>().enabled;
	}

	[Fact]
	public void ABoostPickupBoostsHidesAndStaysSpentForTwoSeconds()
	{
		Race();
		PickupBoost boost = Place<PickupBoost>("Boost");
		// The player takes the boost and the pickup hides. The AI kart gets nothing at 0 and at
		// 1.9 seconds. By 2.1 seconds the pickup shows again, a touch by the player leaves it
		// shown, and the AI kart then takes it.
		Enter(boost, Player);
		Assert.True(Player.GetComponent<IDriveTrain>().IsBoost());
		Assert.False(Shown(boost));
		Enter(boost, ai);
		Assert.False(ai.GetComponent<IDriveTrain>().IsBoost());
		Host.RunFor(1.9f);
		Enter(boost, ai);
		Assert.False(ai.GetComponent<IDriveTrain>().IsBoost());
		Host.RunFor(0.2f);
		Assert.True(Shown(boost));
		Enter(boost, Player);
		Assert.True(Shown(boost));
		Enter(boost, ai);
		Assert.True(ai.GetComponent<IDriveTrain>().IsBoost());
	}

	[Fact]
	public void ABoomPickupSpinsOutEveryOtherKartShakesAndTurnsAllBoomsOffForFiveSeconds()
	{
		Race();
		PickupBoom boom = Place<PickupBoom>("Boom");
		PickupBoom other = Place<PickupBoom>("Boom2");
		Vector3 steady = cameraObject.transform.forward;
		// The AI kart sets off the boom: every other kart slips, both booms hide, and one step
		// later the camera's forward has moved.
		Enter(boom, ai);
		Assert.False(ai.GetComponent<IDriver>().InSlipZone());
		Assert.True(Player.GetComponent<IDriver>().InSlipZone());
		Assert.True(Opponents()[1].GetComponent<IDriver>().InSlipZone());
		Assert.False(Shown(boom));
		Assert.False(Shown(other));
		Assert.NotNull(ai.transform.Find("BoomFX(Clone)"));
		Host.Step();
		Assert.True((cameraObject.transform.forward - steady).magnitude > 0.001f);

		// At 4.8 seconds the second boom is still off, so the player's touch does nothing to the
		// AI kart. By 5.1 seconds both booms show again.
		Host.RunFor(4.8f);
		Enter(other, Player);
		Assert.False(ai.GetComponent<IDriver>().InSlipZone());
		Host.RunFor(0.3f);
		Assert.True(Shown(boom));
		Assert.True(Shown(other));
	}

	[Fact]
	public void SlowAndSlipperyZonesSlowAndSpinKarts()
	{
		Race();
		SlowZone slow = Place<SlowZone>("Mud");
		Enter(slow, Player);
		Assert.True(Player.GetComponent<IDriveTrain>().IsSlow());
		Enter(slow, Player, "OnTriggerExit");
		Assert.False(Player.GetComponent<IDriveTrain>().IsSlow());

		SlipperyZone oil = Place<SlipperyZone>("Oil");
		// Oil makes both karts slip and puts the camera in SLIP mode. Two seconds later the AI
		// kart has recovered, with its geo child turned back to no rotation.
		Enter(oil, ai);
		Enter(oil, Player);
		Assert.True(ai.GetComponent<IDriver>().InSlipZone());
		Assert.True(Player.GetComponent<IDriver>().InSlipZone());
		Assert.Equal(CameraTrack.eCameraMode.SLIP, cameraObject.GetComponent<CameraTrack>().CameraMode);
		Host.RunFor(2);
		Assert.False(ai.GetComponent<IDriver>().InSlipZone());
		Assert.Equal(Quaternion.identity.eulerAngles, ai.transform.Find("geo").localRotation.eulerAngles);
	}

	[Fact]
	public void AForceFieldCutsTorqueAndPushesOutward()
	{
		Race();
		ForceField field = Place<ForceField>("Field");
		// The field sits one unit to the kart's left, so its push runs from the field toward the
		// kart: (1, 0, 0) on a kart that was standing still. Drive's motor torque is cut to 0.
		field.transform.position = Player.transform.position + new Vector3(-1, 0, 0);
		Player.GetComponent<IDriveTrain>().Drive();
		Player.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Enter(field, Player);
		Assert.Equal(0, Player.GetComponent<IDriveTrain>().frontWheelColliders[0].motorTorque);
		Assert.Equal(new Vector3(1, 0, 0), Player.GetComponent<Rigidbody>().velocity);
	}

	[Theory]
	[InlineData(BounceField.eReflectType.Z_AXIS)]
	[InlineData(BounceField.eReflectType.RADIAL)]
	[InlineData(BounceField.eReflectType.NORMAL)]
	public void ABounceFieldReflectsAKartAtFortyPercentOfItsSpeed(BounceField.eReflectType type)
	{
		Race();
		BounceField wall = Place<BounceField>("Wall");
		wall.reflectType = type;
		// The kart is lifted 2 units and the wall is placed 5 ahead, turned to face it. At 20
		// along z, each reflect type sends it back at 40 percent (20 × 0.4 = 8, so -8 along z),
		// facing -z, with the bounce flag cleared within 0.2 seconds.
		Player.transform.position += new Vector3(0, 2, 0);
		wall.transform.position = Player.transform.position + new Vector3(0, 0, 5);
		wall.transform.rotation = Quaternion.Euler(0, 180, 0);
		Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
		ContactPoint contact = new ContactPoint { normal = new Vector3(0, 0, 1) };
		Host.Send(wall.gameObject, "OnCollisionEnter", new Collision { collider = Player.GetComponent<BoxCollider>(), contacts = new[] { contact } });
		Assert.True(Player.GetComponent<IDriver>().m_bInBounce);
		Host.RunFor(0.2f);
		Assert.False(Player.GetComponent<IDriver>().m_bInBounce);
		Assert.Equal(-8, Player.GetComponent<Rigidbody>().velocity.z, 0);
		Assert.True(Player.transform.forward.z < -0.99f);
	}

	[Fact]
	public void AnObstacleBreaksApartOnTheFirstMovingKartAndShrinksItsPiecesAfterFiveSeconds()
	{
		Race();
		Obstacle crate = Place<Obstacle>("Crate");
		crate.soundPath = string.Empty;
		Transform piece = crate.transform.Find("Mesh");
		// A kinematic kart leaves the crate whole. Moving at 30 along z, the kart throws the piece
		// forward and up, and five seconds later the piece's scale is zero.
		Player.GetComponent<Rigidbody>().isKinematic = true;
		Enter(crate, Player);
		Host.Step();
		Assert.Equal(Vector3.zero, piece.position);

		Player.GetComponent<Rigidbody>().isKinematic = false;
		Player.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 30);
		Enter(crate, Player);
		Host.Step();
		Assert.True(piece.position.z > 1);
		Assert.True(piece.position.y > 0);
		Host.RunFor(5);
		Assert.Equal(Vector3.zero, piece.localScale);
	}

	[Fact]
	public void ATimedResetObstacleReturnsToItsPoseTenSecondsAfterAHit()
	{
		Race();
		ObstacleTimedReset barrel = Place<ObstacleTimedReset>("Barrel");
		barrel.gameObject.AddComponent<Rigidbody>();
		barrel.transform.position = new Vector3(5, 0, 5);
		Host.Step();
		Collision hit = new Collision { collider = Player.GetComponent<BoxCollider>() };
		Host.Send(barrel.gameObject, "OnCollisionEnter", hit);
		barrel.transform.position = new Vector3(9, 0, 9);
		// Stay messages and steps repeat until z is 0 or below, at most 100 times. The barrel ends
		// 100 below the z it was moved to, at (9, 0, -91), and kinematic. It stays there for 9.8
		// seconds and is back at (5, 0, 5) with physics on by 10.1 seconds.
		for (int i = 0; i < 100 && barrel.transform.position.z > 0; i++)
		{
			Host.Send(barrel.gameObject, "OnCollisionStay", hit);
			Host.Step();
		}
		Assert.Equal(new Vector3(9, 0, -91), barrel.transform.position);
		Assert.True(barrel.GetComponent<Rigidbody>().isKinematic);
		Host.RunFor(9.8f);
		Assert.Equal(new Vector3(9, 0, -91), barrel.transform.position);
		Host.RunFor(0.3f);
		Assert.Equal(new Vector3(5, 0, 5), barrel.transform.position);
		Assert.False(barrel.GetComponent<Rigidbody>().isKinematic);
	}

	[Fact]
	public void TheCoasterCollapsesOnceForThePlayerOnlyAndEnableObjectTurnsOnItsTarget()
	{
		Race();
		CoasterBehavior trigger = Place<CoasterBehavior>("CoasterTrigger");
		Host.Build(() =>
		{
			trigger.coaster = C(null, "Coaster", typeof(Animator));
			C(trigger.coaster.transform, "Particles").SetActive(false);
		});
		// The AI kart sets off nothing. The player fires Collapse and turns on the particles, and
		// after one step the trigger object is gone, so it cannot fire again.
		Enter(trigger, ai);
		Assert.Empty(trigger.coaster.GetComponent<Animator>().triggers);
		Enter(trigger, Player);
		Assert.Contains("Collapse", trigger.coaster.GetComponent<Animator>().triggers);
		Assert.True(trigger.coaster.transform.Find("Particles").gameObject.activeSelf);
		Host.Step();
		Assert.Null(GameObject.Find("CoasterTrigger"));

		EnableObject enabler = Place<EnableObject>("Enabler");
		GameObject target = null;
		Host.Build(() => target = C(null, "Hidden"));
		target.SetActive(false);
		enabler.gameObject = target;
		Enter(enabler, ai);
		Assert.True(target.activeSelf);
	}

	[Fact]
	public void ATrickObjectCarriesOneHumanKartThroughItsAnimationAndLaunchesIt()
	{
		Race();
		TrickObject ramp = Place<TrickObject>("Ramp");
		TrickObject other = Place<TrickObject>("Ramp2");
		Host.Build(() =>
		{
			ramp.Root = C(ramp.transform, "Root", typeof(Animator));
			other.Root = C(other.transform, "Root", typeof(Animator));
		});
		// Turning the ramp 90 degrees about y makes its local exit velocity (0, 5, 20) come out as
		// (20, 5, 0) in world space. The AI kart is ignored; the player is parented to Root with
		// physics and collider off, and a second ramp ignores the player meanwhile.
		ramp.transform.rotation = Quaternion.Euler(0, 90, 0);
		ramp.exitVelocity = new Vector3(0, 5, 20);
		Enter(ramp, ai);
		Assert.False(GameManager.Instance.m_bDoingTrick);

		Enter(ramp, Player);
		Assert.True(GameManager.Instance.m_bDoingTrick);
		Assert.Equal(ramp.Root.transform, Player.transform.parent);
		Assert.True(Player.GetComponent<Rigidbody>().isKinematic);
		Assert.False(Player.GetComponent<Collider>().enabled);
		Enter(other, Player);
		Assert.Equal("", other.Root.GetComponent<Animator>().state);

		Host.Step();
		// While carried, the kart follows Root's position. Once Root's animator plays Idle, the
		// kart is released and launched, and the trick flag is cleared.
		ramp.Root.transform.position = new Vector3(3, 4, 5);
		Host.Step();
		Assert.Equal(new Vector3(3, 4, 5), Player.transform.position);
		ramp.Root.GetComponent<Animator>().Play("Idle");
		Host.Step();
		Assert.Null(Player.transform.parent);
		Assert.False(Player.GetComponent<Rigidbody>().isKinematic);
		Assert.True(Player.GetComponent<Collider>().enabled);
		Assert.Equal(new Vector3(20, 5, 0), Player.GetComponent<Rigidbody>().velocity);
		Assert.False(GameManager.Instance.m_bDoingTrick);
	}

	[Fact]
	public void BalloonsGiveEachKartItsOwnBalloonAndReleaseItAlongTheBalloonsForward()
	{
		Race();
		TrickBalloons balloons = Place<TrickBalloons>("Balloons");
		balloons.marker_to_spawn = Host.Prefab(null, () =>
		{
			GameObject balloon = new GameObject("Balloon");
			balloon.AddComponent<Animator>();
			balloon.AddComponent<TrickBalloonObject>();
			return balloon;
		});
		// Each entering kart gets its own spawned balloon, named balloon 1, balloon 2 in entry
		// order, and hangs from it kinematically. Turning balloon 1 to -90 about y points its
		// forward along -x, so on Done the player leaves at (-50, 0, 0) and balloon 1 is removed,
		// while the AI kart keeps its own balloon.
		Enter(balloons, Player);
		Enter(balloons, ai);
		Transform first = balloons.transform.Find("balloon 1");
		Transform second = balloons.transform.Find("balloon 2");
		Assert.Equal(first, Player.transform.parent);
		Assert.Equal(second, ai.transform.parent);
		Assert.True(ai.GetComponent<Rigidbody>().isKinematic);

		Host.Step();
		first.rotation = Quaternion.Euler(0, -90, 0);
		first.GetComponent<Animator>().Play("Done");
		Host.Step();
		Assert.Null(Player.transform.parent);
		Assert.Equal(new Vector3(-50, 0, 0), Player.GetComponent<Rigidbody>().velocity);
		Assert.Null(balloons.transform.Find("balloon 1"));
		Assert.Equal(second, ai.transform.parent);
	}
}
