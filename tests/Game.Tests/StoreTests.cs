/*
 * Drives the store screen through its parental gate and its billing outcomes. Buying a pack opens
 * a gate panel whose text names a swipe direction. The helpers send begin and end drag events to
 * that panel per finger, and they read the direction back from the text. Billing refuses by
 * default, lets through one purchase when told to, or reports not being ready. The InfoPanel text
 * and the coin label show the result.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StoreTests : ChoosingWorld
{
	static GameObject Panel(string name)
	{
		return GameObject.Find("GlobalUIPrefab/" + name);
	}

	static void Drag(string what, float x, float y, int finger = 0)
	{
		// pointerId tells the fingers apart, so a begin and an end with the same id form one
		// finger's stroke.
		Host.Send(Panel("BabyGate"), what, new PointerEventData { position = new Vector2(x, y), pointerId = finger });
	}

	/// <summary>The gate's asked direction as a screen offset, read from its text.</summary>
	static Vector2 Asked()
	{
		// LEFT, RIGHT and UP are checked in that order, and any other text counts as down. Each
		// maps to a 40-pixel offset with y pointing up.
		string text = Panel("BabyGate").transform.Find("Text").GetComponent<Text>().text;
		if (text.Contains("LEFT")) return new Vector2(-40, 0);
		if (text.Contains("RIGHT")) return new Vector2(40, 0);
		if (text.Contains("UP")) return new Vector2(0, 40);
		return new Vector2(0, -40);
	}

	/// <summary>Two fingers 100 pixels apart swipe by d; the one that touched first lifts last, or first.</summary>
	static void TwoFingerSwipe(Vector2 d, bool firstLiftsFirst = false)
	{
		// Both fingers are down before either one lifts. The second purchase in the first test
		// lifts finger 0 first and still passes the gate.
		Drag("OnBeginDrag", 100, 100, 0);
		Drag("OnBeginDrag", 200, 100, 1);
		if (firstLiftsFirst)
			Drag("OnEndDrag", 100 + d.x, 100 + d.y, 0);
		Drag("OnEndDrag", 200 + d.x, 100 + d.y, 1);
		if (!firstLiftsFirst)
			Drag("OnEndDrag", 100 + d.x, 100 + d.y, 0);
	}

	static void Buy(StoreButton.creditTypes pack)
	{
		Screen("Store/" + pack).GetComponent<StoreButton>().OnPointerClick(new PointerEventData());
	}

	static string InfoText
	{
		get { return Panel("InfoPanel") == null ? null : Panel("InfoPanel").transform.Find("Text").GetComponent<Text>().text; }
	}

	[Fact]
	public void APackGoesThroughTheParentalGateAndTheUnpaidPurchaseIsRefused()
	{
		PurchaseManager.Instance.AddCredits(40);
		Show(MainMenu.eMenuScreens.STORE);
		Assert.Equal("$XXX", Label("Store/SmallPrice"));
		Assert.Equal("$XXX", Label("Store/LargePrice"));

		// Billing refuses this purchase. After the gate is passed, the gate and busy panels are
		// gone, the refusal message shows, and the 40 credits are untouched.
		Buy(StoreButton.creditTypes.MEDIUM);
		Assert.StartsWith("Swipe ", Panel("BabyGate").transform.Find("Text").GetComponent<Text>().text);
		TwoFingerSwipe(Asked());
		Assert.Null(Panel("BabyGate"));
		Assert.Null(Panel("BusyPanel"));
		Assert.Equal("Purchase could not be \n completed.", InfoText);
		Assert.Equal(40, PurchaseManager.Instance.GetCredits());

		Buy(StoreButton.creditTypes.SMALL);
		TwoFingerSwipe(Asked(), true);
		Assert.True(Host.LogContains("result for SMALL is: True"));
	}

	[Fact]
	public void OneFingerAWrongDirectionOrATapCancelsWithNoPurchase()
	{
		Show(MainMenu.eMenuScreens.STORE);
		Buy(StoreButton.creditTypes.SMALL);
		Drag("OnBeginDrag", 100, 100);
		Drag("OnEndDrag", 100 + Asked().x, 100 + Asked().y);
		Assert.Null(Panel("BabyGate"));

		Buy(StoreButton.creditTypes.SMALL);
		// Turns the asked direction into a diagonal. LEFT (-40, 0) gives (40, -40) and UP (0, 40)
		// gives (-40, 40), so the result never matches the asked offset.
		TwoFingerSwipe(new Vector2(-Asked().x - Asked().y, Asked().x + Asked().y));
		Assert.Null(Panel("BabyGate"));

		Buy(StoreButton.creditTypes.LARGE);
		Host.Send(Panel("BabyGate"), "OnClick", new PointerEventData());
		Assert.Null(Panel("BabyGate"));

		// Cancelling shows no message. The tapped LARGE gate logs a false result, and neither
		// cancelled SMALL attempt logs success.
		Assert.Null(InfoText);
		Assert.False(Host.LogContains("result for SMALL is: True"));
		Assert.True(Host.LogContains("result for LARGE is: False"));
	}

	[Fact]
	public void WithBillingNotReadyAPackOnlyAsksForAConnection()
	{
		Assert.True(PurchaseManager.Instance.IsInitialized());
		// Billing goes offline after it has initialized. The price labels are then empty or
		// missing, and a pack shows the connection message without opening the gate.
		Unibiller.GoOffline();
		Show(MainMenu.eMenuScreens.STORE);
		Assert.Equal(string.Empty, Label("Store/SmallPrice") ?? string.Empty);
		Buy(StoreButton.creditTypes.SMALL);
		Assert.Null(Panel("BabyGate"));
		Assert.Equal("You must be connected to the Internet to make a purchase.", InfoText);
	}

	[Fact]
	public void APaidPurchasePlaysTheEffectAndCountsTheCoinsToTheBalance()
	{
		Show(MainMenu.eMenuScreens.STORE);
		PurchaseManager.Instance.AddCredits(400);
		// One purchase is let through. The effect plays at once, and the coin label counts up: it
		// is still short of 400 after half a second and shows 400 a second later.
		Unibiller.LetNextPurchaseThrough();
		Buy(StoreButton.creditTypes.LARGE);
		TwoFingerSwipe(Asked());
		Assert.Null(Panel("BusyPanel"));
		Assert.Null(InfoText);
		Assert.True(Panel("PurchaseEmitter").GetComponent<ParticleSystem>().isPlaying);
		Host.RunFor(0.5f);
		Assert.NotEqual("400", Label("Store/Coins"));
		Host.RunFor(1);
		Assert.Equal("400", Label("Store/Coins"));
	}
}

public class UnlockTests : World
{
	[Fact]
	public void UnlocksAreKeptLocallyAndInTheCloudAndComeBackAfterAReset()
	{
		UnlockManager unlocks = UnlockManager.Instance;
		// After one step, JACK and CITY_CUP are unlocked from the start, while MAX and
		// SCRAPYARD_CUP are locked.
		Host.Step();
		Assert.True(unlocks.IsUnlocked(UnlockManager.eProduct.JACK));
		Assert.True(unlocks.IsUnlocked(UnlockManager.eProduct.CITY_CUP));
		Assert.False(unlocks.IsUnlocked(UnlockManager.eProduct.MAX));
		Assert.False(unlocks.IsUnlocked(UnlockManager.eProduct.SCRAPYARD_CUP));

		unlocks.Unlock(UnlockManager.eProduct.MAX);
		Assert.True(unlocks.IsUnlocked(UnlockManager.eProduct.MAX));
		Assert.Equal("True", PlayerPrefs.GetString("Max"));
		Assert.Equal("True", CloudStorage.Instance.GetValue("Max"));

		PurchaseManager.Instance.AddCredits(100);
		// ResetPurchases locks MAX again, keeps the starting unlocks and zeroes the credits. A
		// further step does not bring MAX back.
		unlocks.ResetPurchases();
		Assert.False(unlocks.IsUnlocked(UnlockManager.eProduct.MAX));
		Assert.True(unlocks.IsUnlocked(UnlockManager.eProduct.JACK));
		Assert.Equal(0, PurchaseManager.Instance.GetCredits());
		Host.Step();
		Assert.False(unlocks.IsUnlocked(UnlockManager.eProduct.MAX));

		// After a host reset, the new manager starts with MAX locked and has it again after one
		// step, while DAN, never unlocked, stays locked.
		Host.Reset();
		Assert.False(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.MAX));
		Host.Step();
		Assert.True(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.MAX));
		Assert.False(UnlockManager.Instance.IsUnlocked(UnlockManager.eProduct.DAN));
	}

	[Fact]
	public void TheWalletAddsAndSpendsCredits()
	{
		PurchaseManager wallet = PurchaseManager.Instance;
		wallet.AddCredits(100);
		wallet.AddCredits(20);
		wallet.SpendCredits(30);
		Assert.Equal(90, wallet.GetCredits());
	}
}
