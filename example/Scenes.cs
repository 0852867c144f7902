/*
 * Builds the boot scene, each level the boot loads and the crane prefab, with every object under a
 * fixed name and path. Child does all the building: it walks a slash path, reusing or creating one
 * object per step, and adds the given components to the last one. RegisterBootLevels hands the
 * builders to Host by name instead of running them. PlayLoadingAnimator is called once per frame
 * from Program and acts as the loading animator's controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the boot: the levels that boot loads and the prefab that GameManager
/// loads, each holding only the objects the game's code looks up or is wired to.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// A null parent means the first step always makes a new root, since there is nothing to
	/// search. Under a parent, existing children are reused: in GlobalUI the Toggle SFX call finds
	/// the Dialog Background and Checkbox Group made by the Toggle Music call, and creates only its
	/// own last object.
	/// </summary>
	public static GameObject Child(Transform parent, string path, params Type[] components)
	{
		Transform t = parent;
		foreach (string part in path.Split('/'))
		{
			Transform next = t == null ? null : t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				if (t != null)
					next.parent = t;
			}
			t = next;
		}
		foreach (Type c in components)
			typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(c).Invoke(t.gameObject, null);
		return t.gameObject;
	}

	/// <summary>The boot scene: the main camera and the object that starts loading.</summary>
	public static void Boot()
	{
		Host.Build(() =>
		{
			Host.SetTag(Child(null, "Main Camera", typeof(Camera), typeof(AudioListener)), "MainCamera");
			Child(null, "Boot", typeof(FirstLoad));
		});
	}

	public static void RegisterBootLevels(Action<Transform> moreMenuScreens = null)
	{
		Host.RegisterLevel("Loading", () => Child(null, "LoadingRoot", typeof(LoadScreen), typeof(Animator), typeof(AudioSource)));
		Host.RegisterLevel("MainMenu", () => MainMenu(moreMenuScreens));
		Host.RegisterLevel("GlobalUI", GlobalUI);
		Host.Prefab("Characters/Craner", () =>
		{
			GameObject crane = Child(null, "Craner", typeof(Craner), typeof(MeshRenderer));
			Child(crane.transform, "controller");
			Child(crane.transform, "claws", typeof(CranerClaws), typeof(Animator));
			return crane;
		});
	}

	public static void MainMenu(Action<Transform> moreScreens)
	{
		Host.SetTag(Child(null, "Main Camera", typeof(Camera), typeof(AudioSource)), "MainCamera");
		GameObject menu = new GameObject("MainMenu");
		Child(menu.transform, "Foreground Canvas/TitleScreen", typeof(TitleScreen), typeof(Animator));
		Child(menu.transform, "Background Canvas/TitleScreenBG", typeof(Animator));
		Child(menu.transform, "Midground/TitleScreenMG", typeof(Animator), typeof(MeshRenderer));
		if (moreScreens != null)
			moreScreens(menu.transform);
		menu.AddComponent<MainMenu>().MilerenLogo = Child(menu.transform, "MilerenLogo");
		Child(null, "Bootstrap", typeof(Bootstrap));
	}

	public static void GlobalUI()
	{
		Transform ui = Child(null, "GlobalUIPrefab").transform;
		Child(ui, "SettingsPanel", typeof(SettingsScreen), typeof(Animator));
		Child(ui, "SettingsPanel/Dialog Background/Checkbox Group/Toggle Music", typeof(Toggle));
		Child(ui, "SettingsPanel/Dialog Background/Checkbox Group/Toggle SFX", typeof(Toggle));
		Child(ui, "PausePanel", typeof(PauseScreen));
		Child(ui, "ConfirmPanel", typeof(ConfirmScreen), typeof(Animator));
		Child(ui, "ConfirmPanel/Text", typeof(Text));
		Child(ui, "InfoPanel", typeof(InfoScreen));
		Child(ui, "InfoPanel/Text", typeof(Text));
		Child(ui, "BusyPanel", typeof(MenuScreen));
		Child(ui, "BabyGate", typeof(BabyGate));
		Child(ui, "BabyGate/Text", typeof(Text));
		Child(ui, "PurchaseEmitter", typeof(ParticleSystem));
		ui.gameObject.AddComponent<GlobalUIPrefab>();
		Child(null, "Bootstrap", typeof(Bootstrap));
	}

	/// <summary>Plays the loading animator as its controller would: the loop once shown, the fade on "Hide".</summary>
	public static void PlayLoadingAnimator()
	{
		GameObject root = GameObject.Find("LoadingRoot");
		if (root == null)
			return;
		Animator anim = root.GetComponent<Animator>();
		// An empty state means nothing has played yet, so the loop starts only once. Remove
		// returns true only when Hide was set, so one SetTrigger gives one fade and one OnFadeOut.
		if (anim.state == string.Empty)
			anim.Play("Loading Loop");
		if (anim.triggers.Remove("Hide"))
		{
			anim.Play("Fade Out");
			Host.Send(root, "OnFadeOut");
		}
	}
}
