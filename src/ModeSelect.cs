/*
 * Handles the mode-select screen. Each button plays its sounds, records the screen to show next,
 * saves the chosen mode and starts the outgoing animations. The switch itself only happens when
 * OnFadeOut is called, so m_NextScreen must be set before then.
 */
using UnityEngine;

public class ModeSelect : MonoBehaviour
{
    private MainMenu m_MainMenu;
    public Animator Title;
    /// <summary>
    /// Stays at its default value, TITLE, until a button sets it.
    /// </summary>
    MainMenu.eMenuScreens m_NextScreen;

    /// <summary>
    /// Initialize instance
    /// </summary>
    void Awake()
    {
        // Expects MainMenu on the grandparent object.
        m_MainMenu = transform.parent.parent.GetComponent<MainMenu>();
    }

    public void OnEnable()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/sfxHudOpen" );

        if( Globals.g_autoPlay )
        {
            // In auto-play, cup race is picked 1.5 seconds after every enable.
            Invoke( "AutoPlay", 1.5f );
        }
    }

    void AutoPlay()
    {
        OnCupRacePressed(); //  Auto-play: for debugging
    }

    public void OnBackPressed()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/ButtonClick" );
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/sfxHydraulicsDown" );

        m_NextScreen = MainMenu.eMenuScreens.TITLE;
        m_MainMenu.AnimationTrigger( "Hide" );
        Title.Play( "Out", 0, 0f );
    }

    public void OnCupRacePressed()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/ButtonClick" );
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/sfxHydraulicsDown" );

        // The mode is saved under "Mode" in PlayerPrefs as the enum's integer value.
        PlayerPrefs.SetInt( "Mode", (int)Globals.eGAMEMODE.RACE );

        m_NextScreen = MainMenu.eMenuScreens.CHARACTERS;

        CupSelect.showDifficulty = true;
        Title.Play( "Out", 0, 0f );
        m_MainMenu.AnimationTrigger( "Hide" );
    }

    public void OnTimeTrialPressed()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/ButtonClick" );
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/sfxHydraulicsDown" );

        PlayerPrefs.SetInt( "Mode", (int)Globals.eGAMEMODE.TIMETRIAL );

        m_NextScreen = MainMenu.eMenuScreens.CHARACTERS;

        CupSelect.showDifficulty = true;
        Title.Play( "Out", 0, 0f );
        m_MainMenu.AnimationTrigger( "Hide" );

        // Time trial runs with zero opponents.
        NUSingletonMonoBehaviour<CupManager>.Instance.SetOpponents( 0 );
    }

    public void OnFadeOut()
    {
        // Moves to whichever screen the last button chose.
        m_MainMenu.SetActiveScreen( m_NextScreen );
    }
}
