/*
 * Credit store screen. It shows the coin balance and fills the price tags once the purchase system
 * reports it is initialized. A purchase runs as a chain: a size handler records the product and
 * opens a confirmation panel, then ConfirmResult starts the purchase behind a busy indicator.
 * PurchaseResult then either plays the success effect and counts the balance up, or shows a
 * failure panel. Back returns to the menu screen held in the static backMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StoreScreen : MonoBehaviour
{
    private MainMenu m_MainMenu;
    private GlobalUIPrefab m_globalUI;

    /// <summary>
    /// Static, so it is shared by every instance and must be set before OnBackPressed runs.
    /// </summary>
    public static MainMenu.eMenuScreens backMenu;

    public Text m_CoinCountText;
    public Animator Title;

    /// <summary>
    /// Kept between the confirmation request and the purchase callbacks; picking another size
    /// before confirming overwrites it.
    /// </summary>
    PurchaseManager.eProducts currentProduct;

    public Text smallPriceTag;
    public Text medPriceTag;
    public Text largePriceTag;
    public Text Error;

    /// <summary>
    /// Set after the first fill, so prices are read only once per instance.
    /// </summary>
    private bool bInit = false;
    
    void Awake()
    {
        // Expects the MainMenu component on the grandparent transform.
        m_MainMenu = transform.parent.parent.GetComponent<MainMenu>();
        m_globalUI = FindObjectOfType<GlobalUIPrefab>();

        m_CoinCountText.text = PurchaseManager.Instance.GetCredits().ToString();
    }

    public void OnEnable()
    {
        m_CoinCountText.text = PurchaseManager.Instance.GetCredits().ToString();
        SoundManager.Instance.Play("Audio/UI/sfxHudOpen");
    }

    public void Update()
    {
        // Polled every frame because initialization may finish after the screen opens; Error is
        // cleared only at that point.
        if (!bInit && PurchaseManager.Instance.IsInitialized())
        {
            smallPriceTag.text = PurchaseManager.Instance.GetPriceString(PurchaseManager.eProducts.SMALL);
            medPriceTag.text = PurchaseManager.Instance.GetPriceString(PurchaseManager.eProducts.MEDIUM);
            largePriceTag.text = PurchaseManager.Instance.GetPriceString(PurchaseManager.eProducts.LARGE);
            Error.text = string.Empty;

            bInit = true;
        }
    }

    public void OnBackPressed()
    {
        SoundManager.Instance.Play("Audio/UI/ButtonClick");
        SoundManager.Instance.Play("Audio/UI/sfxHydraulicsDown");

        Title.Play("Out", 0, 0f);

        m_MainMenu.SetActiveScreen(backMenu);
    }

    public void OnSmallCredits()
    {
        SoundManager.Instance.Play("Audio/UI/ButtonClick");

        // Without an initialized purchase system nothing is recorded and only an info panel
        // appears.
        if (!PurchaseManager.Instance.IsInitialized())
        {
            InfoMessage("You must be connected to the Internet to make a purchase.");
            return;
        }
        
        currentProduct = PurchaseManager.eProducts.SMALL;
        MenuScreen.screenData data;
        data.text = "Are you sure you want to \n purchase small credits?";
        data.resultDelegate = ConfirmResult;
        m_globalUI.SetPanelActive(GlobalUIPrefab.eGlobalScreens.BABYGATE, true, data);

        Debug.Log("SMALL");
    }

    public void OnMediumCredits()
    {
        SoundManager.Instance.Play("Audio/UI/ButtonClick");

        if (!PurchaseManager.Instance.IsInitialized())
        {
            InfoMessage("You must be connected to the Internet to make a purchase.");
            return;
        }

        
        Debug.Log("MEDIUM");
        currentProduct = PurchaseManager.eProducts.MEDIUM;
        MenuScreen.screenData data;
        data.text = "Are you sure you want to \n purchase medium credits?";
        data.resultDelegate = ConfirmResult;
        m_globalUI.SetPanelActive(GlobalUIPrefab.eGlobalScreens.BABYGATE, true, data);
    }

    public void OnLargeCredits()
    {
        SoundManager.Instance.Play("Audio/UI/ButtonClick");

        if (!PurchaseManager.Instance.IsInitialized())
        {
            InfoMessage("You must be connected to the Internet to make a purchase.");
            return;
        }

        currentProduct = PurchaseManager.eProducts.LARGE;
        MenuScreen.screenData data;
        data.text = "Are you sure you want to \n purchase large credits?";
        data.resultDelegate = ConfirmResult;
        m_globalUI.SetPanelActive(GlobalUIPrefab.eGlobalScreens.BABYGATE, true, data);

        Debug.Log("LARGE");
    }

    public void ConfirmResult(bool result)
    {
        Debug.Log("result for " + currentProduct + " is: " + result);
        if (result)
        {
            GlobalUI.Instance.ShowBusy(true);
            PurchaseManager.Instance.Purchase(currentProduct, PurchaseResult);
        }
    }

    public void PurchaseResult(bool result)
    {
        GlobalUI.Instance.ShowBusy(false);

        if (result)
        {
            GlobalUI.Instance.PurchaseFX();
            Debug.Log("Purchase of " + currentProduct + " succeeded");
            StartCoroutine(AnimateCoinCount());
        }
        else
        {
            MenuScreen.screenData data;
            data.text = "Purchase could not be \n completed.";
            data.resultDelegate = null;
            m_globalUI.SetPanelActive(GlobalUIPrefab.eGlobalScreens.INFO, true, data);
            Debug.Log("Purchase of " + currentProduct + " failed ...probably Dana's fault :(");
        }
    }

    private IEnumerator AnimateCoinCount()
    {
        // The label still shows the balance from before the purchase, so it is parsed as the
        // starting value and must hold a plain integer.
        int orig = System.Convert.ToInt32(m_CoinCountText.text);
        int target = PurchaseManager.Instance.GetCredits();

        if (target != orig)
        {
            int i;
            int total = orig;
            for (i = 0; i < 20; i++)
            {
                m_CoinCountText.text = total.ToString();
                yield return new WaitForSeconds(0.05f);
                // Integer division comes first, so steps are whole numbers: from 100 to 250 the
                // step is 150 / 20 = 7, and at most 226 is shown before the final line sets 250. A
                // gain under 20 gives step 0, and the old value holds until the end.
                total = orig + (target - orig) / 20 * i;
                SoundManager.Instance.Play("Audio/UI/sfxPointCount");
            }

            m_CoinCountText.text = target.ToString();
        }
    }

    public void InfoMessage(string text)
    {
        MenuScreen.screenData data;
        data.text = text;
        data.resultDelegate = null;
        m_globalUI.SetPanelActive(GlobalUIPrefab.eGlobalScreens.INFO, true, data);
    }
}
