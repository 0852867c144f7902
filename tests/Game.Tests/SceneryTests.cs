/*
 * Checks the standalone scenery, effect, tool and UI-helper components. The constructor places a
 * tagged main camera at (0,5,-10). Each test builds its objects under Host.Build, steps or runs
 * for a time, and then compares a transform, material, log entry or count with a value worked out
 * in the test. Make builds one object with its component, and Near compares vectors to within
 * 0.01.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneryTests : World
{
	GameObject cam;

	public SceneryTests()
	{
		Host.Build(() =>
		{
			cam = Scenes.Child(null, "Main Camera", typeof(Camera), typeof(Skybox));
			Host.SetTag(cam, "MainCamera");
		});
		cam.transform.position = new Vector3(0, 5, -10);
	}

	static T Make<T>(string name, params System.Type[] more) where T : Component
	{
		T thing = null;
		Host.Build(() => thing = Scenes.Child(null, name, more).AddComponent<T>());
		return thing;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " but was " + actual);
	}

	[Fact]
	public void MovingSceneryFollowsItsCodeOverFrames()
	{
		Rotate spinner = Make<Rotate>("Spinner");
		spinner.axis = Axis.Y;
		spinner.rotateSpeed = 30;
		Tumble tumble = Make<Tumble>("Tumble");
		tumble.Rotation = new Vector3(0, 0, 10);
		tumble.Speed = 2;
		BillboardQuad board = Make<BillboardQuad>("Board");
		board.transform.position = new Vector3(10, 1, -10);
		SkyBoxCamera sky = Make<SkyBoxCamera>("Sky");
		cam.transform.rotation = Quaternion.Euler(10, 20, 0);
		Odometer odometer = Make<Odometer>("Odometer");
		odometer.m_columns = new List<GameObject>();
		for (int i = 0; i < 4; i++)
			odometer.m_columns.Add(Scenes.Child(odometer.transform, "Column" + i));
		odometer.distance = 1234.9f;
		Host.RunFor(1);

		// After 1 s: 30°/s about Y gives 30, and a tumble of 10 on z at speed 2 gives 20.
		Assert.Equal(30, spinner.transform.rotation.eulerAngles.y, 1);
		Assert.Equal(20, tumble.transform.rotation.eulerAngles.z, 1);
		// The board lies 10 along x from the camera at the same z, and the test expects it to face
		// (1,0,0).
		Near(new Vector3(1, 0, 0), board.transform.forward);
		Near(Quaternion.Euler(10, 20, 0).eulerAngles, sky.transform.rotation.eulerAngles);
		// From distance 1234.9, the first column is expected to turn -(144 + 28.8) = -172.8° about
		// x.
		Near(Quaternion.Euler(-(36 * 4 + 0.4f / 0.5f * 36), 0, 0) * Vector3.forward, odometer.m_columns[0].transform.forward);
	}

	[Fact]
	public void LockToFrustumPinsItsObjectToTheCamerasEdge()
	{
		cam.transform.position = Vector3.zero;
		LockToFrustum locked = null;
		Host.Build(() =>
		{
			locked = Scenes.Child(null, "Corner").AddComponent<LockToFrustum>();
			locked.AttachCamera = cam.GetComponent<Camera>();
			locked.HorizSide = LockToFrustum.eHorizSide.Right;
			locked.VertSide = LockToFrustum.eVertSide.Top;
		});
		locked.transform.position = new Vector3(0, 0, 10);
		Host.Step();
		// At distance 10 with a 60° view, the height is 2·10·tan30 ≈ 11.55. With the 1024×768
		// aspect, the top-right edge is at about (7.70, 5.77, 10).
		float height = 2 * 10 * Mathf.Tan(30 * Mathf.Deg2Rad);
		Near(new Vector3(height * 1024 / 768 / 2, height / 2, 10), locked.transform.position);

		locked.HorizSide = LockToFrustum.eHorizSide.None;
		locked.Offset = new Vector3(1, 0, 1);
		Host.Run(3);
		// With the horizontal side off and an offset of (1,0,1), x stays at the edge, and after
		// three steps y is 0.9 of the half-height, about 5.20.
		Near(new Vector3(height * 1024 / 768 / 2, height * 0.9f / 2, 10), locked.transform.position);
	}

	[Fact]
	public void EffectsBlinkFadeAndClean()
	{
		BarrierBlink blink = Make<BarrierBlink>("Barrier", typeof(MeshRenderer));
		blink.GetComponent<Renderer>().material = new Material();
		blink.BlinkRate = 0.5f;
		HitSprite spark = Make<HitSprite>("Spark", typeof(SpriteRenderer));
		spark.GetComponent<SpriteRenderer>().material = new Material { color = new Color(1, 1, 1, 1) };
		spark.Configure(6, new Vector3(1, 2, 3), 1);
		StopFlicker flicker = Make<StopFlicker>("Flicker", typeof(Animator));
		Assert.False(flicker.GetComponent<Animator>().enabled);
		DisableObject timed = Make<DisableObject>("Timed");
		timed.duration = 0.5f;
		FadeDialogComplete fade = Make<FadeDialogComplete>("Fade");
		FXList fx = Make<FXList>("FX");
		fx.m_Fx = new List<GameObject> { Scenes.Child(fx.transform, "Glow") };

		Host.Step();
		// The barrier's texture offset is -0.235 after one step and back at zero after 0.5 s.
		Assert.Equal(new Vector2(-0.235f, 0), blink.GetComponent<Renderer>().material.mainTextureOffset);
		Host.Step();
		// StopFlicker leaves the Animator off at creation and turns it on after the second step.
		Assert.True(flicker.GetComponent<Animator>().enabled);
		Host.RunFor(0.5f);
		Assert.Equal(Vector2.zero, blink.GetComponent<Renderer>().material.mainTextureOffset);
		// Half a second in, the spark's alpha is 0.5, and after another 0.5 s it is gone.
		Assert.Equal(0.5f, spark.GetComponent<SpriteRenderer>().material.color.a, 1);
		// GameObject.Find skips inactive objects, so this passes whether "Timed" was disabled or
		// destroyed.
		Assert.Null(GameObject.Find("Timed"));
		Host.RunFor(0.5f);
		Assert.Null(GameObject.Find("Spark"));
		fade.OnFadeComplete();
		Assert.Null(GameObject.Find("Fade"));
		fx.Enable(false);
		Assert.False(fx.m_Fx[0].activeSelf);
	}

	[Fact]
	public void SkidMarksStartATrailAboveHeavySlipAndEndItOnlyWhenGripReturns()
	{
		SkidMarks skid = null;
		TrailEmitter trail = null;
		WheelCollider wheel = null;
		Host.Build(() =>
		{
			GameObject kart = new GameObject("Kart");
			wheel = Scenes.Child(kart.transform, "Wheel", typeof(WheelCollider)).GetComponent<WheelCollider>();
			skid = wheel.gameObject.AddComponent<SkidMarks>();
			skid.CorrespondingCollider = wheel;
			trail = Scenes.Child(null, "Trail").AddComponent<TrailEmitter>();
			skid.skidMarkPrefab = trail.gameObject;
		});
		wheel.isGrounded = true;
		// Each slip sets the hit point's z to the slip value with an up normal. The first trail
		// starts at the 0.95 hit, lifted 0.05 along the normal, and holds two points; a second
		// trail follows, two in all.
		foreach (float slip in new[] { 0.5f, 0.95f, 0.97f, 0.8f, 0.7f, 0.95f })
		{
			wheel.hit = new WheelHit { sidewaysSlip = slip, point = new Vector3(0, 0, slip), normal = Vector3.up };
			Host.Step();
		}
		Assert.Equal(2, trail.trails.Count);
		Assert.Equal(new Vector3(0, 0.05f, 0.95f), trail.trails[0][0]);
		Assert.Equal(2, trail.trails[0].Count);
	}

	[Fact]
	public void ParticlesConfettiAndStarsSpawnMoveAndDie()
	{
		ConfettiGun gun = null;
		Host.Build(() =>
		{
			gun = Scenes.Child(null, "Gun").AddComponent<ConfettiGun>();
			gun.SourceEmitter = Scenes.Child(gun.transform, "Source", typeof(ParticleSystemRenderer));
			gun.Meshes = new[] { new Mesh { name = "a" }, new Mesh { name = "b" } };
		});
		StarParticleExplosion stars = null;
		GameObject starPrefab = Host.Prefab(null, () =>
		{
			GameObject star = new GameObject("Star");
			StarTrailParticle particle = star.AddComponent<StarTrailParticle>();
			particle.Spinner = Scenes.Child(star.transform, "Spinner", typeof(BillboardQuad));
			particle.Life = 0.5f;
			return star;
		});
		Host.Build(() =>
		{
			stars = Scenes.Child(null, "Stars").AddComponent<StarParticleExplosion>();
			stars.ParticleMesh = starPrefab;
			// 60 stars per second for 0.2 s gives about 12, hence the range 10 to 13. Each lives
			// 0.5 s, so all are gone after another second.
			stars.EmissionRate = new AnimationCurve(new Keyframe(0, 60), new Keyframe(0.2f, 60), new Keyframe(0.3f, 0));
			stars.BillboardCamera = cam.GetComponent<Camera>();
		});
		Host.RunFor(0.2f);
		List<Mesh> meshes = new List<Mesh>();
		foreach (ParticleSystemRenderer r in gun.GetComponentsInChildren<ParticleSystemRenderer>())
			meshes.Add(r.mesh);
		// Each child particle renderer is expected to carry one of the gun's meshes, in the same
		// order.
		Assert.Equal(gun.Meshes, meshes);
		int spawned = Object.FindObjectsOfType<StarTrailParticle>().Length;
		Assert.InRange(spawned, 10, 13);
		Host.RunFor(1);
		Assert.Empty(Object.FindObjectsOfType<StarTrailParticle>());
	}

	[Fact]
	public void SettingsOfTheSceneAreAppliedOnStart()
	{
		cam.GetComponent<Skybox>().material = new Material { name = "Sky" };
		SceneRenderSettings settings = Make<SceneRenderSettings>("Render");
		settings.ambientLight = new Color(0.2f, 0.3f, 0.4f, 1);
		RearviewSkybox rear = Make<RearviewSkybox>("Rear", typeof(Skybox));
		DayTimeToggle day = null;
		Host.Build(() =>
		{
			GameObject toggle = Scenes.Child(null, "DayToggle", typeof(Toggle));
			day = Scenes.Child(toggle.transform, "Sun", typeof(Animator)).AddComponent<DayTimeToggle>();
		});
		SplashScreen splash = Make<SplashScreen>("Splash");
		Host.Step();
		// Turning the parent toggle on plays "DayNight To Day" on the sun's animator.
		day.transform.parent.GetComponent<Toggle>().isOn = true;

		Assert.Equal(0.3f, RenderSettings.ambientLight.g);
		// The rear-view skybox copies the main camera's skybox material.
		Assert.Equal("Sky", rear.GetComponent<Skybox>().material.name);
		Assert.Equal("DayNight To Day", day.GetComponent<Animator>().state);
		Assert.True(splash.gameObject.activeSelf);
		// After its animation completes, a splash created later turns itself off on its first
		// step.
		splash.OnAnimationComplete();
		SplashScreen again = Make<SplashScreen>("Splash2");
		Host.Step();
		Assert.False(again.gameObject.activeSelf);
	}

	[Fact]
	public void TheViewportCameraFramesTheAreaBetweenItsCorners()
	{
		cam.transform.position = Vector3.zero;
		UIViewport viewport = null;
		Host.Build(() =>
		{
			viewport = Scenes.Child(null, "Viewport", typeof(Camera)).AddComponent<UIViewport>();
			viewport.topLeft = Scenes.Child(null, "TL").transform;
			viewport.bottomRight = Scenes.Child(null, "BR").transform;
		});
		viewport.topLeft.position = new Vector3(0, 0, 10);
		// The corners span from the screen centre to the bottom-right edge at distance 10, which
		// is half the view's height, so fullSize 2 gives an orthographic size of 1.
		viewport.bottomRight.position = new Vector3(Mathf.Tan(30 * Mathf.Deg2Rad) * 10 * 1024 / 768, -Mathf.Tan(30 * Mathf.Deg2Rad) * 10, 10);
		viewport.fullSize = 2;
		Host.Step();
		Assert.Equal(1, viewport.GetComponent<Camera>().orthographicSize, 3);
	}

	[Fact]
	public void ToolsMapUVsDrawGizmosAndPickByWeight()
	{
		UVSave uv = Make<UVSave>("Ground", typeof(MeshFilter));
		Mesh mesh = new Mesh { vertices = new[] { new Vector3(-2, 0, 0), new Vector3(2, 1, 10), new Vector3(0, 0, 5) } };
		uv.GetComponent<MeshFilter>().sharedMesh = mesh;
		uv.Save();
		// uv2 normalises x over -2..2 and z over 0..10: (2,1,10) maps to (1,1), and (0,0,5) to
		// (0.5,0.5).
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 1), new Vector2(0.5f, 0.5f) }, mesh.uv2);

		EditorGizmo gizmo = Make<EditorGizmo>("Gizmo", typeof(BoxCollider), typeof(SphereCollider));
		// WIRE draws a wire shape for each of the box and sphere colliders; NO_COLLIDER draws one
		// solid cube.
		Gizmos.drawn.Clear();
		gizmo.gizmoType = GizmoTypes.WIRE;
		Host.Send(gizmo.gameObject, "OnDrawGizmos");
		gizmo.gizmoType = GizmoTypes.NO_COLLIDER;
		Host.Send(gizmo.gameObject, "OnDrawGizmos");
		Assert.Equal(new[] { "WireCube", "WireSphere", "Cube" }, Gizmos.drawn);

		WeightedList list = new WeightedList();
		Object rare = new Object(), common = new Object();
		list.Add(rare, 1);
		list.Add(common, 9);
		int picks = 0;
		for (int i = 0; i < 1000; i++)
			picks += list.GetRandomObject() == common ? 1 : 0;
		// Weights 1 and 9 make the common object about 90% of 1000 picks. AdjustWeight(1, 0)
		// zeroes the second entry's weight, so only the rare one can be picked.
		Assert.InRange(picks, 850, 950);
		list.AdjustWeight(1, 0);
		Assert.Same(rare, list.GetRandomObject());
	}

	[Fact]
	public void SteamComesAndGoesAndUISoundsPlay()
	{
		AudioClip zoom = Clip("Audio/UI/sfxZoom");
		steam_interval steam = Make<steam_interval>("Steam", typeof(ParticleSystem));
		// Steam emission starts off, and "show steam" is logged by 8.1 s.
		Assert.False(steam.GetComponent<ParticleSystem>().enableEmission);
		Host.RunFor(8.1f);
		Assert.True(Host.LogContains("show steam"));
		UISounds sounds = Make<UISounds>("UI");
		sounds.PlayZoomSound();
		// One UI zoom call leaves exactly one source playing the zoom clip.
		Assert.Single(Playing(zoom));
	}
}
