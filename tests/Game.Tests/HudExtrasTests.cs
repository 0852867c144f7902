/*
 * Checks HUD parts during a race: message pops under the rank display, the cup title bar, the
 * credits counter and the health bar. Messages reads the text of each HUDPoints pop under
 * RankValue, and Host.Send delivers the animation events that end each part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudExtrasTests : RaceWorld
{
	List<string> Messages()
	{
		List<string> texts = new List<string>();
		foreach (HUDPoints p in hud.transform.Find("Race/Rank/RankValue").GetComponentsInChildren<HUDPoints>())
			texts.Add(p.transform.Find("Text").GetComponent<Text>().text);
		return texts;
	}

	[Fact]
	public void MessagesPopOneAtATimeAtLeastAThirdOfASecondApart()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		HUD.Instance.ShowMessage("+10", new Vector3(1, 2, 3), new Color(1, 0, 0, 1));
		HUD.Instance.ShowMessage("lost", Vector3.zero, new Color(1, 0, 0, 1));
		HUD.Instance.ShowMessage("+20", new Vector3(1, 2, 3), new Color(1, 0, 0, 1));
		Host.Step();
		// Only the first of three queued messages pops on the first frame, at scale 2.
		Assert.Equal(new[] { "+10" }, Messages());
		Transform pop = hud.transform.Find("Race/Rank/RankValue/message");
		Assert.Equal(new Vector3(2, 2, 2), pop.localScale);
		// The second pop, between 0.25 and 0.35 seconds later, is +20; "lost", given at the zero
		// position, does not appear.
		Host.RunFor(0.25f);
		Assert.Single(Messages());
		Host.RunFor(0.1f);
		Assert.Equal(new[] { "+10", "+20" }, Messages());
		Host.RunFor(1);
		Assert.Equal(2, Messages().Count);
		// Pops stay until OnAnimationDone reaches the first pop's Pop child, which removes it.
		Host.Send(pop.Find("Pop").gameObject, "OnAnimationDone");
		Host.Step();
		Assert.Equal(new[] { "+20" }, Messages());
	}

	[Fact]
	public void TheCupTitleBarShowsTheCupsTrophy()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		CupTitleBar bar = hud.CupTitle.GetComponent<CupTitleBar>();
		// Scrapyard lights the second trophy and first emitter; NONE lights the fifth trophy and
		// swaps to the second emitter.
		bar.SetTrophy(CupManager.eCUP.SCRAPYARD);
		Assert.Equal(new[] { false, true, false, false, false }, System.Array.ConvertAll(bar.Trophies, t => t.activeSelf));
		Assert.True(bar.Emitters[0].activeSelf);
		bar.SetTrophy(CupManager.eCUP.NONE);
		Assert.Equal(new[] { false, false, false, false, true }, System.Array.ConvertAll(bar.Trophies, t => t.activeSelf));
		Assert.True(bar.Emitters[1].activeSelf);
		Assert.False(bar.Emitters[0].activeSelf);
		// Fade-out triggers Next on the trophy display; OnComplete hides the whole bar.
		bar.OnStartFadeOut();
		Assert.Contains("Next", bar.CupTrophyDisplay.GetComponent<Animator>().triggers);
		bar.OnComplete();
		Assert.False(hud.CupTitle.activeSelf);
	}

	[Fact]
	public void TheCreditsCounterShowsTheOldBalanceThenCountsUpAndCloses()
	{
		StartRace("Max", 1, CupManager.eDIFFICULTY.HARD);
		AddCredits counter = hud.MoreCredits;
		// Adds 20 to 100 after a delay: hidden at 2.9 seconds, showing the old 100 at 3.1.
		HUD.Instance.AddMoreCredits(100, 20, 3);
		Host.RunFor(2.9f);
		Assert.False(counter.gameObject.activeSelf);
		Host.RunFor(0.2f);
		Assert.True(counter.gameObject.activeSelf);
		Assert.Equal("100", counter.textField.text);
		Host.RunFor(0.6f);
		// Partway it reads strictly between 100 and 120 with the icon enlarged, then stops at 120.
		Assert.InRange(int.Parse(counter.textField.text), 101, 119);
		Assert.True(counter.icon.transform.localScale.x > 1);
		Host.RunFor(1);
		Assert.Equal("120", counter.textField.text);
		// Two seconds on it triggers Next, and HideDialog closes it.
		Host.RunFor(2);
		Assert.Contains("Next", counter.GetComponent<Animator>().triggers);
		Host.Send(counter.gameObject, "HideDialog");
		Assert.False(counter.gameObject.activeSelf);
	}

	[Fact]
	public void TheHealthBarLightsAsManyPipsAsHealth()
	{
		HealthBar bar = null;
		Host.Build(() =>
		{
			bar = Add<HealthBar>(null, "Health");
			// Four numbered pips, each with a lit image and animator, a disabled image and an
			// inactive background.
			for (int i = 1; i <= 4; i++)
			{
				C(bar.transform, "Health" + i, typeof(Image), typeof(Animator));
				C(bar.transform, "Health" + i + "_disabled", typeof(Image));
				C(bar.transform, "Background" + i).SetActive(false);
			}
		});
		Image[] pips = new Image[4];
		for (int i = 0; i < 4; i++)
			pips[i] = bar.transform.Find("Health" + (i + 1)).GetComponent<Image>();
		// Max health 3 activates the third background and disabled image but not the fourth.
		bar.SetMaxHealth(3);
		Assert.True(bar.transform.Find("Background3").gameObject.activeSelf);
		Assert.True(bar.transform.Find("Health3_disabled").GetComponent<Image>().enabled);
		Assert.False(bar.transform.Find("Health4_disabled").GetComponent<Image>().enabled);

		// Health 2 lights two pips, the second playing HealthIn; at 1 the second plays HealthOut.
		bar.SetHealth(2);
		Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(pips, p => p.enabled));
		Assert.Equal("HealthIn", pips[1].GetComponent<Animator>().state);
		bar.SetHealth(1);
		Assert.Equal("HealthOut", pips[1].GetComponent<Animator>().state);
		Assert.Equal("HealthIn", pips[0].GetComponent<Animator>().state);
	}
}
