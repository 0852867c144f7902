// Stand-in for the Unibill billing SDK. Ready after Initialise; the three credit packs are listed
// with no local price; every purchase is refused (unpaid) unless a test's own call lets the next
// one through. The credits balance is a real local wallet kept in PlayerPrefs, as on the device.
using System;
using System.Globalization;
using UnityEngine;

public enum UnibillState { SUCCESS }

public enum UnibillError { }

public class PurchasableItem
{
    public string Id { get; private set; }
    public string isoCurrencySymbol { get { return null; } }
    public string localizedPriceString { get { return null; } }

    public PurchasableItem(string id) { Id = id; }
}

public static class Unibiller
{
    static readonly PurchasableItem[] s_items = {
        new PurchasableItem("com.elvenia.grandprix.small"),
        new PurchasableItem("com.elvenia.grandprix.medium"),
        new PurchasableItem("com.elvenia.grandprix.large"),
    };
    static bool s_letNextThrough;

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseComplete;
    public static event Action<PurchasableItem> onPurchaseCancelled;

    public static bool Initialised { get; private set; }
    public static PurchasableItem[] AllPurchasableItems { get { return s_items; } }
    public static UnibillError[] Errors { get { return new UnibillError[0]; } }

    public static void Initialise()
    {
        Initialised = true;
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return Array.Find(s_items, i => i.Id == id);
    }

    public static void initiatePurchase(string id, string developerPayload)
    {
        PurchasableItem item = GetPurchasableItemById(id);
        bool paid = s_letNextThrough;
        s_letNextThrough = false;
        Action<PurchasableItem> outcome = paid ? onPurchaseComplete : onPurchaseFailed;
        if (outcome != null) outcome(item);
    }

    static string Key(string currency) { return "Unibill.balance." + currency; }

    public static decimal GetCurrencyBalance(string currency)
    {
        string stored = PlayerPrefs.GetString(Key(currency));
        return stored == string.Empty ? 0m : decimal.Parse(stored, CultureInfo.InvariantCulture);
    }

    public static void CreditBalance(string currency, decimal amount)
    {
        PlayerPrefs.SetString(Key(currency), (GetCurrencyBalance(currency) + amount).ToString(CultureInfo.InvariantCulture));
    }

    public static bool DebitBalance(string currency, decimal amount)
    {
        decimal balance = GetCurrencyBalance(currency);
        if (amount > balance) return false;
        PlayerPrefs.SetString(Key(currency), (balance - amount).ToString(CultureInfo.InvariantCulture));
        return true;
    }

    /// <summary>A test's own call: the next purchase goes through as paid.</summary>
    public static void LetNextPurchaseThrough() { s_letNextThrough = true; }

    /// <summary>A test's own call: billing is not ready until the next Initialise.</summary>
    public static void GoOffline() { Initialised = false; }

    /// <summary>A test's own call: back to a fresh install, no listeners.</summary>
    public static void Reset()
    {
        Initialised = false;
        s_letNextThrough = false;
        onBillerReady = null;
        onPurchaseFailed = null;
        onPurchaseComplete = null;
        onPurchaseCancelled = null;
    }
}
