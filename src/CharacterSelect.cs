/*
 * Drives the truck selection screen. Swipes, double clicks, icon toggles and buttons pick from the
 * fixed roster that Awake builds. A state machine in Update then shrinks the shown model, swaps in
 * the next one and grows it back. A choice updates the name tag, stat pips and voice line at once.
 * m_currentCharacter changes only when the model is swapped, so until then the pending choice
 * lives in m_nextCharacter. Choosing a truck, or answering the buy or store prompt for a locked
 * one, sets m_NextScreen and hides the menu; OnFadeOut then switches screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CharacterSelect : MonoBehaviour {

    /// <summary>
    /// Awake points this input area's double click and drag callbacks at this screen's handlers.
    /// </summary>
    public SwipeAndClick SwipeArea;
    public ToggleGroup CharacterIcons;
    /// <summary>
    /// Pip toggles for one stat, filled in list order by SetBoost, SetAcceleration and SetSpeed.
    /// </summary>
    public List<Toggle> BoostStats;
    public List<Toggle> AccelerationStats;
    public List<Toggle> SpeedStats;
    public Text NameLabel;
    public GameObject MountPoint;
    /// <summary>
    /// Indexed by the eCharacterOptions value, as are LockedTruckPrefabs, TruckNames and
    /// m_Characters, so every list must follow the JACK to PETE order; a locked character shows the
    /// matching LockedTruckPrefabs entry.
    /// </summary>
    public List<GameObject> TruckPrefabs;
    public List<GameObject> LockedTruckPrefabs;
    public ParticleSystem ChangeParticles;
    public Image TruckNameTag;
    public List<Sprite> TruckNames;

    public Text m_CoinCountText;
    public Image m_lock;
    public Animator Title;

    /// <summary>
    /// Records which prompt SelectButtonPressed showed, buy or get credits, so ConfirmResult knows
    /// what a yes means.
    /// </summary>
    private bool m_enoughCredits = true;
    MainMenu m_MainMenu; 

    /// <summary>
    /// Character whose model is on the mount; while a swap is pending, m_nextCharacter holds the
    /// one already shown in the name tag and stats.
    /// </summary>
    private eCharacterOptions m_currentCharacter;
    private eCharacterOptions m_nextCharacter;

    /// <summary>
    /// Swap cycle: DELAYSHRINKING waits mDelay, SHRINKING scales the model to zero, STARTGROWING
    /// replaces it with the next truck at zero scale, GROWING scales it to one, then IDLE.
    /// </summary>
    enum eState
    {
        IDLE,
        DELAYSHRINKING,
        SHRINKING,
        STARTGROWING,
        GROWING
    };

    private eState m_State;

    private string characterName;

    private GameObject m_CurrentGeo;
    private float mDelay;
    private MainMenu.eMenuScreens m_NextScreen;

    /// <summary>
    /// One roster entry; boost, speed and acceleration are pip counts, and Audio is the voice line
    /// path that PlayCharacterName plays.
    /// </summary>
    public struct CharacterData {
    
        public string name;
        public int boost;
        public int speed;
        public int acceleration;
        public UnlockManager.eProduct product;
        public List<GameObject> geo;
        public string Audio;
    }

    /// <summary>
    /// Values double as list indices; NONE means no character yet and is excluded from drag
    /// cycling.
    /// </summary>
    enum eCharacterOptions {

        JACK = 0, MAX, DAN, BIGRIG, GABBY, PETE, NONE
    }
    List<CharacterData> m_Characters;


	// Use this for initialization
	void Awake ()
    {
        // Get reference to mainmenu
        m_MainMenu = transform.parent.parent.GetComponent<MainMenu>();

        // Setup character data
        
        m_Characters = new List<CharacterData>();

        // Stays NONE until Update performs the first swap, so the OnEnable that follows Awake
        // skips both SetCurrentCharacter and ShowLock.
        m_currentCharacter = eCharacterOptions.NONE;

        CharacterData characterInfo;
        characterInfo = new CharacterData();
        characterInfo.name = "Jack";
        characterInfo.boost = 2;
        characterInfo.speed = 3;
        characterInfo.acceleration = 5;
        characterInfo.product = UnlockManager.eProduct.JACK;
        characterInfo.geo = new List<GameObject>();
        characterInfo.Audio = "Audio/VO/Jack";
        m_Characters.Add( characterInfo);

        characterInfo = new CharacterData();
        characterInfo.name = "Max";
        characterInfo.boost = 1;
        characterInfo.speed = 5;
        characterInfo.acceleration = 4;
        characterInfo.product = UnlockManager.eProduct.MAX;
        characterInfo.geo = new List<GameObject>();
        characterInfo.Audio = "Audio/VO/Max";
        m_Characters.Add(characterInfo);

        characterInfo = new CharacterData();
        characterInfo.name = "Dan";
        characterInfo.boost = 5;
        characterInfo.speed = 2;
        characterInfo.acceleration =  1;
        characterInfo.product = UnlockManager.eProduct.DAN;
        characterInfo.geo = new List<GameObject>();
        characterInfo.Audio = "Audio/VO/Dan";
        m_Characters.Add(characterInfo);

        characterInfo = new CharacterData();
        characterInfo.name = "BigRig";
        characterInfo.boost = 2;
        characterInfo.speed = 3;
        characterInfo.acceleration = 2;
        characterInfo.product = UnlockManager.eProduct.BIGRIG;
        characterInfo.geo = new List<GameObject>();
        characterInfo.Audio = "Audio/VO/BigRig";
        m_Characters.Add(characterInfo);

        characterInfo = new CharacterData();
        characterInfo.name = "Gabby";
        characterInfo.boost = 3;
        characterInfo.speed = 2;
        characterInfo.acceleration = 2;
        characterInfo.product = UnlockManager.eProduct.GABBY;
        characterInfo.geo = new List<GameObject>();
        characterInfo.Audio = "Audio/VO/Gabby";
        m_Characters.Add(characterInfo);

        characterInfo = new CharacterData();
        characterInfo.name = "Pete";
        characterInfo.boost = 5;
        characterInfo.speed = 1;
        characterInfo.acceleration = 1;
        characterInfo.product = UnlockManager.eProduct.PETE;
        characterInfo.geo = new List<GameObject>();
        characterInfo.Audio = "Audio/VO/Pete";
        m_Characters.Add(characterInfo);

        SetCurrentCharacter(eCharacterOptions.JACK, 1f);

        // Hookup swipe delegates
        SwipeArea.OnDoubleClick = OnDoubleClick;
        SwipeArea.OnDragLeft = OnDragLeft;
        SwipeArea.OnDragRight = OnDragRight;

        if ( ChangeParticles != null)
        {
            ChangeParticles.Simulate( .01f, true);
        }
    }

	// Update is called once per frame
	void Update ()
    {
        if ( m_State == eState.STARTGROWING)
        {
            if (m_CurrentGeo != null)
            {
                MonoBehaviour.Destroy(m_CurrentGeo);
            }

            m_currentCharacter = m_nextCharacter;

            // Instantiate the next one, but in shrunk state
            bool locked = !NUSingletonMonoBehaviour<UnlockManager>.Instance.IsUnlocked(m_Characters[(int)m_currentCharacter].product);

            ShowLock(true);

            // The prefab is picked by unlock state at swap time, so selecting a truck again after
            // buying it brings in the unlocked model.
            GameObject geo = locked ? LockedTruckPrefabs[(int)m_currentCharacter] : TruckPrefabs[(int)m_currentCharacter];
            m_CurrentGeo = MonoBehaviour.Instantiate(geo) as GameObject;
            m_CurrentGeo.transform.parent = MountPoint.transform;
            m_CurrentGeo.transform.localPosition = Vector3.zero;
            m_CurrentGeo.transform.localRotation = Quaternion.identity;
            m_CurrentGeo.transform.localScale = Vector3.zero;

            m_State = eState.GROWING;
        }

        // A separate if rather than else-if, so a truck created this frame takes its first growth
        // step at once.
        if (m_State == eState.GROWING)
        {
            // Eases toward full size; at 60 fps the factor is 0.3, closing 30 percent of the gap
            // each frame, and a frame longer than 1/18 second pushes it past 1, which Lerp clamps,
            // snapping to full size.
            m_CurrentGeo.transform.localScale = Vector3.Lerp(m_CurrentGeo.transform.localScale, Vector3.one, Time.deltaTime * 18);

            // Unity's Vector3 equality tolerates tiny differences, which is what lets the ease
            // finish.
            if ( m_CurrentGeo.transform.localScale == Vector3.one)
            {
                m_State = eState.IDLE;
            }
        }
        else if ( m_State == eState.DELAYSHRINKING)
        {
            mDelay -= Time.deltaTime;

            if (mDelay <= 0)
            {
                m_State = eState.SHRINKING;
            }
            
            // Runs on every waiting frame and sends the lock badge out for the outgoing truck.
            ShowLock(false);
        }
        else if (m_State == eState.SHRINKING)
        {
            // Same ease toward zero with a factor of 25, so a frame longer than 0.04 seconds
            // collapses the model in one step.
            m_CurrentGeo.transform.localScale = Vector3.Lerp(m_CurrentGeo.transform.localScale, Vector3.zero, Time.deltaTime * 25);

            if (m_CurrentGeo.transform.localScale == Vector3.zero)
            {
                m_State = eState.STARTGROWING;
            }
        }
        
	}


    public void OnEnable()
    {
        Debug.Log(Title);
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxHudOpen");
        m_CoinCountText.text = NUSingletonMonoBehaviour<PurchaseManager>.Instance.GetCredits().ToString();
        // Each time the screen opens, this shrinks and regrows the current truck; it does nothing
        // while the character is still NONE.
        SetCurrentCharacter(m_currentCharacter, .8f);
        ShowLock(true);

        if ( Globals.g_autoPlay)
        {
            // In auto play the shown truck is picked after 1.5 seconds, even when it is locked.
            Invoke("AutoPlay", 1.5f);
        }
    }

    /// <summary>
    /// Forces the title animator and all its child renderers visible, restarts its In state from
    /// the beginning, then logs the position and state.
    /// </summary>
    public void delay(){
         Title.enabled = true;
         Title.gameObject.SetActive(true);
         foreach (Renderer r in Title.gameObject.GetComponentsInChildren<Renderer>()) {
             r.enabled = true;
         }
         Title.Play("In", 0, 0.0f);
         
         Debug.Log(Title.transform.position);

         if (Title.GetCurrentAnimatorStateInfo(0).IsName("In")) {
             Debug.Log("super test in");
         } else if (Title.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
             Debug.Log("super test idle");
         } else if (Title.GetCurrentAnimatorStateInfo(0).IsName("Out")) {
             Debug.Log("super test out");
         }
    }

    void AutoPlay()
    {
        SelectButtonPressed(true);
    }

    /// <summary>
    /// Applies a choice at once to the name tag, voice and stat pips, then schedules the model
    /// swap. With no model it goes straight to STARTGROWING; otherwise it waits briefly, shrinks
    /// and bursts particles first. NONE is ignored.
    /// </summary>
    void SetCurrentCharacter( eCharacterOptions character, float time)
    {
        if ( character != eCharacterOptions.NONE)
        {
            if (m_CurrentGeo == null)
            {
                m_nextCharacter = character;
                m_State = eState.STARTGROWING;
            }
            else
            {
                m_nextCharacter = character;
                mDelay = .05f;
                m_State = eState.DELAYSHRINKING;
                ChangeParticles.Play(true);
            }

            // Update Title
            TruckNameTag.sprite = TruckNames[(int)character];
            TruckNameTag.SetNativeSize();

            // Invoke cannot pass arguments, so the path waits in characterName; cancelling the
            // earlier invoke means rapid swipes voice only the last character, 0.6 seconds after
            // it.
            characterName = m_Characters[(int)character].Audio;
            CancelInvoke("PlayCharacterName");
            Invoke("PlayCharacterName", 0.6f );

            // Set Stats
            SetBoost(m_Characters[(int)character].boost);
            SetAcceleration(m_Characters[(int)character].acceleration);
            SetSpeed(m_Characters[(int)character].speed);
        }
    }

    public void PlayCharacterName()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play(characterName, .95f, 50, 1.0f );
    }

    /// <summary>
    /// Turns on the first total toggles and turns off the rest. Zero or less clears them all, and a
    /// total at or above the list size fills them all; Dan's 1 lights only the first acceleration
    /// pip.
    /// </summary>
    protected void SetAcceleration(int total)
    {
        int i = 0;
        foreach (Toggle toggle in AccelerationStats)
        {
            if (i < total)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            i++;
        }
    }

    protected void SetBoost(int total)
    {
        int i = 0;
        foreach (Toggle toggle in BoostStats)
        {
            if (i < total)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            i++;
        }
    }

    protected void SetSpeed(int total)
    {
        int i = 0;
        foreach (Toggle toggle in SpeedStats)
        {
            if (i < total)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
            i++;
        }
    }

    /// <summary>
    /// The index is cast straight to eCharacterOptions, so it must be 0 to 5 in roster order; 6
    /// would be NONE and be ignored.
    /// </summary>
    public void CharacterTogglePressed( int index)
    {
        Debug.Log("CharacterTogglePressed");
        SetCurrentCharacter((eCharacterOptions)index,.5f);
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxZoom");
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");
    }

    /// <summary>
    /// Steps to the previous roster entry, starting from the pending choice if a swap is under way.
    /// </summary>
    public void OnDragRight()
    {
        if (m_State == eState.DELAYSHRINKING || m_State == eState.SHRINKING)
        {
            m_currentCharacter = m_nextCharacter;
        }

        // Play noise every drag
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxPoof");
        
        int nextId = (int)m_currentCharacter;
        int last= Enum.GetNames(typeof(eCharacterOptions)).Length - 1;
        // last is 6, the enum's seven names less one, and Mathf.Repeat maps into 0 up to below 6;
        // from Jack, Repeat(-1, 6) gives 5, which is Pete.
        nextId = (int)Mathf.Repeat(nextId - 1, last);
        
        if (nextId == (int)eCharacterOptions.NONE){
            nextId = (int)Mathf.Repeat(nextId - 1, last);
        }

        SetCurrentCharacter((eCharacterOptions)nextId, .5f);
    }

    /// <summary>
    /// Steps to the next roster entry; from Pete, Repeat(6, 6) gives 0, wrapping back to Jack.
    /// </summary>
    public void OnDragLeft()
    {
        if (m_State == eState.DELAYSHRINKING || m_State == eState.SHRINKING)
        {
            m_currentCharacter = m_nextCharacter;
        }

        // Play noise every drag
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxPoof");

        int nextId = (int)m_currentCharacter;
        int last= Enum.GetNames(typeof(eCharacterOptions)).Length - 1;
        nextId = (int)Mathf.Repeat(nextId + 1, last);

        if (nextId == (int)eCharacterOptions.NONE){
            nextId = (int)Mathf.Repeat(nextId + 1, last);
        }

        SetCurrentCharacter((eCharacterOptions)nextId, .5f);
    }

    void SelectIcon( int index)
    {
        Transform child = CharacterIcons.transform.GetChild(index);
        Toggle toggle = child.GetComponent<Toggle>();
        toggle.isOn = true;
    }

    public void SelectButtonPressed(bool force)
    {
        // While a swap is still pending, the pending truck is the one the name tag and stats show.
        if (m_State == eState.DELAYSHRINKING || m_State == eState.SHRINKING)
        {
            m_currentCharacter = m_nextCharacter;
        }

        bool locked = !NUSingletonMonoBehaviour<UnlockManager>.Instance.IsUnlocked(m_Characters[(int)m_currentCharacter].product);
        int cost = NUSingletonMonoBehaviour<UnlockManager>.Instance.GetCost(m_Characters[(int)m_currentCharacter].product);
        string truckname = m_Characters[(int)m_currentCharacter].name;

        // force lets auto play go past the lock without buying.
        if (!locked || force)
        {
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxHydraulicsDown");

            // CupPlacementStandings compares drivers with this stored name to find the player's
            // row.
            NUSingletonMonoBehaviour<CupManager>.Instance.SetPlayer(truckname);

            m_NextScreen = MainMenu.eMenuScreens.CUPSELECT;
            Title.Play("Out", 0, 0.0f);
            m_MainMenu.AnimationTrigger("Hide");
            ShowLock(false);
        }
        else
        {
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxDisabled");

            // Credits equal to the cost are enough: 500 credits against a cost of 500 gives the
            // buy prompt.
            if (NUSingletonMonoBehaviour<PurchaseManager>.Instance.GetCredits() >= cost)
            {
                m_enoughCredits = true;
                MenuScreen.screenData data;
                data.text = "Would you like to buy " + truckname + " for " + cost + " credits?";
                data.resultDelegate = new MenuScreen.ResultDelegate(ConfirmResult);
                NUSingletonMonoBehaviour<GlobalUI>.Instance.ShowConfirm(data);
            }
            else
            {
                m_enoughCredits = false;
                MenuScreen.screenData data;
                data.text = "You do not have enough credit to buy " + truckname + ". Would you like to get more credits now?";
                data.resultDelegate = new MenuScreen.ResultDelegate(ConfirmResult);
                NUSingletonMonoBehaviour<GlobalUI>.Instance.ShowConfirm(data);
            }
        }
    }

    /// <summary>
    /// Called with the confirm dialog's answer; false does nothing. A yes buys the current truck
    /// after the buy prompt, or else goes to the store, which is told to come back here.
    /// </summary>
    public void ConfirmResult(bool result)
    {
        if (m_enoughCredits && result)
        {
            NUSingletonMonoBehaviour<UnlockManager>.Instance.Unlock(m_Characters[(int)m_currentCharacter].product);
            NUSingletonMonoBehaviour<GlobalUI>.Instance.PurchaseFX();
            int cost = NUSingletonMonoBehaviour<UnlockManager>.Instance.GetCost(m_Characters[(int)m_currentCharacter].product);
            // AnimateCoinCount then counts the label from its old text to the new balance.
            NUSingletonMonoBehaviour<PurchaseManager>.Instance.SpendCredits(cost);
            StartCoroutine(AnimateCoinCount());
            // Selecting the same character again shrinks and regrows it, and STARTGROWING now
            // picks the unlocked prefab.
            SetCurrentCharacter(m_currentCharacter, .5f);
            ShowLock(false);
        }
        else if ( result)
        {
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxHydraulicsDown");
            StoreScreen.backMenu = MainMenu.eMenuScreens.CHARACTERS;
            m_NextScreen = MainMenu.eMenuScreens.STORE;
            Title.Play("Out", 0, 0.0f);
            m_MainMenu.AnimationTrigger("Hide");
            ShowLock(false);
        }
    }

    public void OnBackButtonPressed()
    {
        m_NextScreen = MainMenu.eMenuScreens.MODE;
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxHydraulicsDown");
        Title.Play("Out", 0, 0.0f);
        m_MainMenu.AnimationTrigger("Hide");
        ShowLock(false);
    }

    /// <summary>
    /// Shows the badge with the cost only when on is true and the current character is locked; any
    /// other case sends it out. Nothing happens while the character is NONE.
    /// </summary>
    void ShowLock(bool on)
    {
        if (m_currentCharacter != eCharacterOptions.NONE)
        {
            bool locked = !NUSingletonMonoBehaviour<UnlockManager>.Instance.IsUnlocked(m_Characters[(int)m_currentCharacter].product);

            if (on && locked)
            {
                // Each direction resets the opposite trigger, so a stale request cannot fire after
                // this one.
                m_lock.GetComponent<Animator>().SetTrigger("LockIn");
                m_lock.GetComponent<Animator>().ResetTrigger("LockOut");
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxLock");
                Text text = m_lock.GetComponentInChildren<Text>();
                int cost = NUSingletonMonoBehaviour<UnlockManager>.Instance.GetCost(m_Characters[(int)m_currentCharacter].product);
                text.text = cost.ToString();
            }
            else
            {
                m_lock.GetComponent<Animator>().ResetTrigger("LockIn");
                m_lock.GetComponent<Animator>().SetTrigger("LockOut");
            }
        }
    }

    /// <summary>
    /// Counts the coin label from its shown number to the balance in 15 steps 0.05 seconds apart,
    /// each with a tick. The step is (target - orig) / 15 in integer division, so 1000 to 700 moves
    /// by -20 and reaches 720 before the final set; a change under 15 gives a step of 0.
    /// </summary>
    IEnumerator AnimateCoinCount()
    {
        int orig = Convert.ToInt32(m_CoinCountText.text);
        int target = NUSingletonMonoBehaviour<PurchaseManager>.Instance.GetCredits();

        if (target != orig)
        {
            int total = orig;
            for (int iter = 0; iter < 15; iter++)
            {
                m_CoinCountText.text = total.ToString();
                yield return new WaitForSeconds(0.05f);
                total = orig + ((target - orig) / 15 * iter);
                NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxPointCount");
            }

            // Always ends on the exact balance, whatever the rounding of the steps.
            m_CoinCountText.text = target.ToString();
        }
    }

    public void GoToLevelSelect()
    {
        m_MainMenu.SetActiveScreen(MainMenu.eMenuScreens.CUPSELECT);
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxHydraulicsDown");
    }

    public void OnDoubleClick()
    {
        SelectButtonPressed(false);
    }

    /// <summary>
    /// Completes every exit begun with a Hide trigger by switching to the screen stored in
    /// m_NextScreen.
    /// </summary>
    public void OnFadeOut()
    {
        m_MainMenu.SetActiveScreen(m_NextScreen);
    }

    /// <summary>
    /// Maps a roster name to its index without regard to case, in eCharacterOptions order. Any
    /// other name yields 0, Jack's index, and a null name throws through ToLower.
    /// </summary>
    public static int NameToInt( string name)
    {
        switch(name.ToLower())
        {
            case "jack": return 0;
            case "max": return 1;
            case "dan": return 2;
            case "bigrig" : return 3;
            case "gabby": return 4;
            case "pete" : return 5;
        }
        
        return 0;
    }
}
