/*
 * Singleton over Unibiller: Awake subscribes the event handlers and initialises the biller.
 * Purchase stores one callback and starts a purchase by its mapped product id; the complete,
 * failed and cancelled events call that callback with true or false and then clear it. Credits are
 * kept as the biller's "Credits" currency balance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


public class PurchaseManager : NUSingletonMonoBehaviour<PurchaseManager> {

    public delegate void PurchaseDelegate(bool result);

    public enum eProducts
    {
        SMALL,
        MEDIUM,
        LARGE,
        NONE
    }

    /// <summary>
    /// Holds one pending callback; calling Purchase again before a result arrives replaces the
    /// earlier callback, which then never fires.
    /// </summary>
    protected PurchaseDelegate m_purchaseDelegate;
    /// <summary>
    /// NONE has no entry, so Purchase or GetPriceString with NONE throws KeyNotFoundException.
    /// </summary>
    static protected Dictionary<eProducts, string> productIds = new Dictionary<eProducts, string>()
    {
        { eProducts.SMALL, "com.elvenia.grandprix.small" },
        { eProducts.MEDIUM, "com.elvenia.grandprix.medium" },
        { eProducts.LARGE, "com.elvenia.grandprix.large" }
    };

    public override void Awake()
    {
        base.Awake();
        Initialize();
    }
    
    public void Initialize()
    {
        // Handlers are attached before Initialise so they are in place for the events it raises.
        Unibiller.onBillerReady += BillerReady;
        Unibiller.onPurchaseFailed += PurchaseFailed;
        Unibiller.onPurchaseComplete += PurchaseSuccess;
        Unibiller.onPurchaseCancelled += PurchaseCancelled;
        Unibiller.Initialise();
    }

    public bool IsInitialized()
    {
        return(Unibiller.Initialised);
    }

    public int GetCredits()
    {
        return((int)Unibiller.GetCurrencyBalance("Credits"));
    }

    public string GetDenomination()
    {
        // Reads the first purchasable item's currency symbol, so it needs the item list to be
        // non-empty.
        return(Unibiller.AllPurchasableItems[0].isoCurrencySymbol);
    }

    public string GetPriceString(eProducts product)
    {
        PurchasableItem item = Unibiller.GetPurchasableItemById(productIds[product]);
        // Returns a fixed string when the item has no localized price.
        if (item.localizedPriceString == null)
        {
            return("$XXX");
        }
        else
        {
            return(item.localizedPriceString);
        }
    }

    public void SpendCredits(int spendAmount)
    {
        Unibiller.DebitBalance("Credits", spendAmount);
    }

    public void AddCredits(int addAmount)
    {
        Unibiller.CreditBalance("Credits", addAmount);
    }

    public void BillerReady(UnibillState state)
    {
        Debug.Log(state);
        // Any state other than SUCCESS logs each biller error.
        if (state != UnibillState.SUCCESS)
        {
            foreach (UnibillError err in Unibiller.Errors)
            {
                Debug.Log(err);
            }
        }
    }

    public void Purchase(eProducts product, PurchaseDelegate notify)
    {
        m_purchaseDelegate = notify;
        Unibiller.initiatePurchase(productIds[product], string.Empty);
    }

    public void PurchaseSuccess(PurchasableItem item)
    {
        if (m_purchaseDelegate != null)
        {
            m_purchaseDelegate(true);
        }
        m_purchaseDelegate = null;
    }

    public void PurchaseFailed(PurchasableItem item)
    {
        if (m_purchaseDelegate != null)
        {
            m_purchaseDelegate(false);
        }
        m_purchaseDelegate = null;
    }

    public void PurchaseCancelled(PurchasableItem item)
    {
        if (m_purchaseDelegate != null)
        {
            m_purchaseDelegate(false);
        }
        m_purchaseDelegate = null;
    }

    public void ResetPurchases()
    {
        // Debits the whole current balance, taking credits to zero.
        SpendCredits(GetCredits());
    }
}
