/*
 * Runs the cup-selection menu. m_Levels holds the four cups in carousel order, with index 0 as the
 * cup in front. Swipes and next/prev buttons rotate the list by one while ShowLevel slides
 * LevelSelectGeo 15 units, and rotation input is ignored until Update ends the slide. Selecting an
 * unlocked cup configures CupManager and starts the exit, which OnFadeOut completes later;
 * selecting a locked cup opens a confirm dialog answered through ConfirmResult.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class CupSelect : MonoBehaviour {

	public SwipeAndClick SwipeArea;
	public SwipeAndClick DifficultySwipeArea;

	public Animator	Title;
	public Transform LevelSelectGeo;

	public Text		m_CoinCountText;

	public Image	m_lock;

	public Text		NameTag;
	public Text		DifficultyText;
	private string			levelname;

	private bool	m_bDifficult;
	private bool	m_bShowLock;
	/// <summary>
	/// InterpRate 2 makes a slide last about half a second; m_InterpTime is -1 when idle.
	/// </summary>
	private float	InterpRate = 2;
	private float	m_InterpTime = -1;

	private MainMenu m_MainMenu;
	List<LevelData> m_Levels;

	public static bool	showDifficulty = true;

	private MainMenu.eMenuScreens	m_NextScreen;

	private Vector3					m_targetPos;
	private Vector3					m_origPos;

	/// <summary>
	/// Carries the credit check from OnSelect to ConfirmResult, which answers both of its prompts.
	/// </summary>
	private bool					m_enoughCredits;
	/// <summary>
	/// Set only by a race-mode selection; OnFadeOut then calls StartGame after 0.35 seconds.
	/// </summary>
	private bool					m_bStart;

	/// <summary>
	/// Child wrapped from one end of LevelSelectGeo to the other by the last rotation; Update adds
	/// m_LimboOffset to its x after the slide.
	/// </summary>
	private Transform				m_LimboTransform;
	private int						m_LimboOffset;

	void Awake() {
		m_Levels = new List<LevelData>();
		m_MainMenu = transform.parent.parent.GetComponent<MainMenu>();

		SwipeArea.OnDoubleClick = OnDoubleClick;
		SwipeArea.OnDragLeft = OnDragLeft;
		SwipeArea.OnDragRight = OnDragRight;

		DifficultySwipeArea.OnDragLeft = OnDragDifficultyLeft;
		DifficultySwipeArea.OnDragRight = OnDragDifficultyRight;

		// One struct value is refilled and added four times; as LevelData is a struct, each Add
		// stores a copy.
		LevelData defaultLevelData;
		defaultLevelData.name = "City";
		defaultLevelData.product = UnlockManager.eProduct.CITY_CUP;
		defaultLevelData.cup = CupManager.eCUP.CITY;
		defaultLevelData.Audio = "Audio/VO/City";
		m_Levels.Add( defaultLevelData );

		defaultLevelData.name = "Construction";
		defaultLevelData.product = UnlockManager.eProduct.CONSTRUCTION_CUP;
		defaultLevelData.cup = CupManager.eCUP.CONSTRUCTION;
		defaultLevelData.Audio = "Audio/VO/Construction";
		m_Levels.Add( defaultLevelData );

		defaultLevelData.name = "Scrapyard";
		defaultLevelData.product = UnlockManager.eProduct.SCRAPYARD_CUP;
		defaultLevelData.cup = CupManager.eCUP.SCRAPYARD;
		defaultLevelData.Audio = "Audio/VO/Scrapyard";
		m_Levels.Add( defaultLevelData );

		defaultLevelData.name = "Pipe Peak";
		defaultLevelData.product = UnlockManager.eProduct.PIPEPEAK_CUP;
		defaultLevelData.cup = CupManager.eCUP.PIPEPEAK;
		defaultLevelData.Audio = "Audio/VO/PipePeak";
		m_Levels.Add( defaultLevelData );


		m_CoinCountText.text = PurchaseManager.Instance.GetCredits().ToString();
		// Any stored difficulty other than HARD is written back as EASY.
		m_bDifficult = ( CupManager.Instance.GetDifficulty() == CupManager.eDIFFICULTY.HARD );
		if( m_bDifficult ) {
			DifficultyText.text = "HARD";
			CupManager.Instance.SetDifficulty( CupManager.eDIFFICULTY.HARD );
		}
		else {
			DifficultyText.text = "EASY";
			CupManager.Instance.SetDifficulty( CupManager.eDIFFICULTY.EASY );
		}

		// Offset 0 slides nowhere but still runs the interpolation, so Update shows the first
		// cup's lock about half a second later.
		ShowLevel( 0 );
	}
	void OnEnable() {
		m_CoinCountText.text = PurchaseManager.Instance.GetCredits().ToString();

		if( showDifficulty ) {
			DifficultyText.transform.parent.gameObject.SetActive( true );
		}
		else {
			DifficultyText.transform.parent.gameObject.SetActive( false );
		}

		SoundManager.Instance.Play( "Audio/UI/sfxHudOpen" );

		m_NextScreen = MainMenu.eMenuScreens.TRANSITION;

		ShowLock( m_bShowLock );

		if( Globals.g_autoPlay ) {
			Invoke( "AutoPlay", 1.1f );
		}
	}
	void AutoPlay() {
		OnSelect();
	}
	/// <summary>
	/// Only starts the exit; OnFadeOut performs the switch to CHARACTERS, and clearing m_bStart
	/// stops it from loading a level.
	/// </summary>
	public void OnBackPressed() {
		SoundManager.Instance.Play( "Audio/UI/ButtonClick" );
		m_NextScreen = MainMenu.eMenuScreens.CHARACTERS;
		m_bStart = false;

		Title.Play( "Out", 0, 0.0f );
		m_MainMenu.AnimationTrigger( "Hide" );
	}
	public void OnFadeOut() {
		Debug.Log( "Back button pressed" );
		Title.Play( "Out", 0, 0.0f );

		m_MainMenu.SetActiveScreen( m_NextScreen );

		if( m_bStart ) {
			Invoke( "StartGame", 0.35f );
		}
	}

	/// <summary>
	/// Callers rotate m_Levels first and pass 15, -15 or 0; the lock is hidden now and shown by
	/// Update once the slide ends.
	/// </summary>
	public void ShowLevel( int offset ) {
		SoundManager.Instance.Play( "Audio/UI/ButtonClick" );

		// Slides start from the current position and so accumulate: from x 0, two left moves
		// target -15, then -30.
		m_origPos = LevelSelectGeo.localPosition;
		m_targetPos = m_origPos + new Vector3( offset, 0, 0);

		m_InterpTime = 0;

		NameTag.text = m_Levels[0].name;
		
		m_bShowLock = !UnlockManager.Instance.IsUnlocked( m_Levels[0].product );

		SoundManager.Instance.Play( "Audio/UI/sfxHydraulicsDown", Random.Range(0.9f,1.1f) );

		levelname = m_Levels[0].Audio;

		// Quick repeated moves play only the last cup's name, 0.6 seconds after the final move.
		CancelInvoke( "PlayLevelName" );
		Invoke( "PlayLevelName", 0.6f );

		ShowLock( false );
	}
	public void PlayLevelName() {
		SoundManager.Instance.Play( levelname, 0.95f, 50, 1.0f );
	}
	public void OnSelect() {
		bool locked = !UnlockManager.Instance.IsUnlocked( m_Levels[0].product );

		int cost = UnlockManager.Instance.GetCost( m_Levels[0].product );

		string name = m_Levels[0].name;

		if( !locked ) {
			SoundManager.Instance.Play( "Audio/UI/ButtonClick" );
			SoundManager.Instance.Play( "Audio/UI/sfxHydraulicsDown" );

			CupManager.Instance.Reset();
			CupManager.Instance.SetCup( m_Levels[0].cup, 0 );
			Title.Play( "Out", 0, 0.0f );

			m_MainMenu.AnimationTrigger( "Hide" );
			m_bStart = false;

			// GetInt returns 0 when the "Mode" key is missing.
			if( PlayerPrefs.GetInt("Mode") == (int)Globals.eGAMEMODE.RACE ) {

				if( m_bDifficult ) {
					// Hard races three opponents, easy two.
					CupManager.Instance.SetOpponents( 3 );
				}
				else {
					CupManager.Instance.SetOpponents( 2 );
				}

				m_NextScreen = MainMenu.eMenuScreens.TRANSITION;
				m_bStart = true;
				Camera.main.GetComponent<AudioSource>().mute = true;
				if( Globals.g_muteMusic == false ) {
					SoundManager.Instance.Play("Audio/Music/TitleFinish");
				}
				
			}
			else {
				m_NextScreen = MainMenu.eMenuScreens.TRACKSELECT;
			}
		}
		else {
			SoundManager.Instance.Play( "Audio/UI/sfxDisabled" );

			if( PurchaseManager.Instance.GetCredits() >= cost ) {
				m_enoughCredits = true;

				MenuScreen.screenData data;
				data.text = "Would you like to buy " + name + " for " + cost + " credits?";
				data.resultDelegate = this.ConfirmResult;

				GlobalUI.Instance.ShowConfirm( data );
			}
			else {
				m_enoughCredits = false;

				MenuScreen.screenData data;
				data.text = "You do not have enough credit to buy " + name + ". Would you like to get more credits now?";
				data.resultDelegate = this.ConfirmResult;

				GlobalUI.Instance.ShowConfirm( data );
			}
		}
	}
	/// <summary>
	/// With enough credits, a yes unlocks the front cup and spends its cost; otherwise a yes opens
	/// the store with CUPSELECT as its back target, switching at once without the Hide trigger. A
	/// no does nothing.
	/// </summary>
	public void ConfirmResult( bool result ) {
		if( m_enoughCredits && result ) {
			UnlockManager.Instance.Unlock( m_Levels[0].product );

			GlobalUI.Instance.PurchaseFX();

			int cost = UnlockManager.Instance.GetCost( m_Levels[0].product );
			
			PurchaseManager.Instance.SpendCredits( cost );

			StartCoroutine( AnimateCoinCount() );

			ShowLock( false );
		}
		else if( result ) {
			SoundManager.Instance.Play( "Audio/UI/sfxHydraulicsDown" );

			StoreScreen.backMenu = MainMenu.eMenuScreens.CUPSELECT;
			m_NextScreen = MainMenu.eMenuScreens.STORE;

			Title.Play( "Out", 0, 0.0f );

			m_MainMenu.SetActiveScreen( m_NextScreen );

			ShowLock( false );
		}

	}
	/// <summary>
	/// Counts the label from its displayed number to the balance in 15 steps 0.05 seconds apart;
	/// the text must parse as an integer.
	/// </summary>
	IEnumerator AnimateCoinCount() {

		int orig = System.Convert.ToInt32( m_CoinCountText.text );
		
		int target = PurchaseManager.Instance.GetCredits();
		
		if( target != orig ) {
			int total = orig;
			for( int i = 0; i < 15; ++i ) {
				m_CoinCountText.text = total.ToString();
				
				yield return new WaitForSeconds( 0.05f );
				
				// Integer division sets the step: going from 500 to 200 gives -20, showing 500,
				// 500, 480 down to 240 before the final 200. A gap under 15 gives step 0, so the
				// label holds and then jumps.
				total = orig + (((target-orig)/15) * i);
				
				SoundManager.Instance.Play( "Audio/UI/sfxPointCount" );
			}
			m_CoinCountText.text = target.ToString();
		}
	}

	/// <summary>
	/// Vector3.Lerp clamps its factor, so the frame that passes 1 lands exactly on m_targetPos.
	/// </summary>
	public void Update() {
	
		if( m_InterpTime >= 0 ) {
			m_InterpTime += Time.deltaTime * InterpRate;
			LevelSelectGeo.localPosition = Vector3.Lerp( m_origPos, m_targetPos, m_InterpTime );

			if( m_InterpTime > 1 ) {
				ShowLock( m_bShowLock );
				m_InterpTime = -1;

				if( m_LimboTransform != null ) {
					m_LimboTransform.position += new Vector3( m_LimboOffset, 0, 0 );
				}

			}
		}
	}

	/// <summary>
	/// Shows the lock with its cost only when asked and the front cup is still locked; each branch
	/// resets the opposite trigger so only one stays pending.
	/// </summary>
	private void ShowLock( bool on ) {
		bool locked = !UnlockManager.Instance.IsUnlocked( m_Levels[0].product );

		if( on && locked ) {
			m_lock.GetComponent<Animator>().SetTrigger("LockIn");
			m_lock.GetComponent<Animator>().ResetTrigger("LockOut");

			SoundManager.Instance.Play( "Audio/UI/sfxLock" );
			
			Text t = m_lock.GetComponentInChildren<Text>();
			int cost = UnlockManager.Instance.GetCost(m_Levels[0].product);
			t.text = cost.ToString();
		}
		else {
			m_lock.GetComponent<Animator>().ResetTrigger("LockIn");
			m_lock.GetComponent<Animator>().SetTrigger("LockOut");
		}
	}
	public void StartGame() {
		LevelLoader.Instance.LoadLevel( CupManager.Instance.GetTrack() );
	}
	/// <summary>
	/// Moves the last cup to index 0 and child 3 to the first sibling, shifted 60 left at once,
	/// then slides 15 right; child 3 must be the last of four.
	/// </summary>
	public void OnDragRight() {
		if( m_InterpTime >= 0 ) return;

		LevelData data = m_Levels[ m_Levels.Count - 1 ];
		m_Levels.RemoveAt( m_Levels.Count - 1 );

		m_LimboTransform = LevelSelectGeo.GetChild( 3 );
		m_LimboTransform.SetAsFirstSibling();
		m_LimboOffset = 0;
		// 60 is four 15-unit steps, one full length for four cups.
		m_LimboTransform.position -= new Vector3( 60, 0, 0 );


		m_Levels.Insert( 0, data );

		ShowLevel( 15 );
	}
	/// <summary>
	/// Moves the front cup to the end and child 0 to the last sibling, which Update shifts 60 right
	/// after the 15-unit slide left.
	/// </summary>
	public void OnDragLeft() {
		if( m_InterpTime >= 0 ) return;

		LevelData data = m_Levels[0];
		m_Levels.RemoveAt( 0 );

		m_LimboTransform = LevelSelectGeo.GetChild( 0 );
		m_LimboTransform.SetAsLastSibling();
		m_LimboOffset = 60;

		m_Levels.Add( data );

		ShowLevel( -15 );
	}

	public void OnDragDifficultyRight() {
		OnDifficultyChange();
	}
	public void OnDragDifficultyLeft() {
		OnDifficultyChange();
	}
	/// <summary>
	/// Same steps as OnDragLeft.
	/// </summary>
	public void OnNextPressed() {
		if( m_InterpTime >= 0 ) return;

		LevelData data = m_Levels[0];
		m_Levels.RemoveAt( 0 );
		
		m_LimboTransform = LevelSelectGeo.GetChild( 0 );
		m_LimboTransform.SetAsLastSibling();
		m_LimboOffset = 60;
		
		m_Levels.Add( data );
		
		ShowLevel( -15 );
	}
	/// <summary>
	/// Same steps as OnDragRight.
	/// </summary>
	public void OnPrevPressed() {
		if( m_InterpTime >= 0 ) return;

		LevelData data = m_Levels[ m_Levels.Count - 1 ];
		m_Levels.RemoveAt( m_Levels.Count - 1 );
		
		m_LimboTransform = LevelSelectGeo.GetChild( 3 );
		m_LimboTransform.SetAsFirstSibling();
		m_LimboOffset = 0;
		m_LimboTransform.position -= new Vector3( 60, 0, 0 );
		
		
		m_Levels.Insert( 0, data );
		
		ShowLevel( 15 );
	}
	public void OnDoubleClick() {
		OnSelect();

	}
	/// <summary>
	/// Flips the difficulty and applies it to CupManager immediately, with no confirmation.
	/// </summary>
	public void OnDifficultyChange() {
		SoundManager.Instance.Play( "Audio/UI/ButtonClick" );

		m_bDifficult = !m_bDifficult;
		if( m_bDifficult ) {
			DifficultyText.text = "HARD";
			CupManager.Instance.SetDifficulty( CupManager.eDIFFICULTY.HARD );

			SoundManager.Instance.Play( "Audio/VO/Hard", 1.0f,50, 1.0f );
		}
		else {
			DifficultyText.text = "EASY";
			CupManager.Instance.SetDifficulty( CupManager.eDIFFICULTY.EASY );

			SoundManager.Instance.Play( "Audio/VO/Easy", 1.0f,50, 1.0f );
		}
	}

	public struct LevelData
	{
		public string name;
		public UnlockManager.eProduct product;
		public CupManager.eCUP cup;
		public string Audio;
	}
}
