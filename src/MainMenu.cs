/*
 * Runs the main menu as a set of screens, each made of up to three layers: a foreground canvas, a
 * midground 3D group and a background canvas. Awake finds every layer by name and stores it in
 * three lists indexed by eMenuScreens, hides them all and opens TITLE. A screen switch activates
 * the new layers with their animators and renderers off. At the end of that frame the old layers
 * are deactivated and the new layers' animators and renderers are turned back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public enum eMenuScreens
    {
        TITLE = 0,
        TRANSITION,
        MODE,
        CHARACTERS,
        CUPSELECT,
        STORE,
        TRACKSELECT,
        NONE,
    }

    public GameObject MilerenLogo;

    /// <summary>
    /// NONE until Awake opens the title screen, so the first switch has no old screen to hide.
    /// </summary>
    private eMenuScreens m_ActiveScreen = eMenuScreens.NONE;
    /// <summary>
    /// The three lists are parallel: index i holds the layers of the screen whose enum value is i,
    /// for 0 through 6. NONE has no entry.
    /// </summary>
    private List<Transform> m_ForegroundScreens = new List<Transform>();
    private List<Transform> m_BackgroundScreens = new List<Transform>();
    private List<Transform> m_3DScreens = new List<Transform>();

    /// <summary>
    /// Initialize instance
    /// </summary>
    void Awake()
    {
        Globals.MuteMusic( Globals.g_muteMusic );

        // The three name arrays must keep the same length and enum order; the loop runs over the
        // background array's length.
        string[] foregroundPrefabNames =
        {
            "TitleScreen", "Transition", "ModeSelect", "CharacterSelect", "CupSelect", "Store", "TrackSelect",
        };

        string[] charTrophyPrefabNames =
        {
            "TitleScreenMG", "TransitionMG", "ModeSelectMG", "CharacterSelectMG", "CupSelectMG", "StoreMG", "TrackSelectMG",
        };

        // Several screens name the same background, so Find returns the same Transform for them,
        // and ShowScreen leaves that background running across those switches.
        string[] backgroundPrefabNames =
        {
            "TitleScreenBG", "ShipBG", "ShipBG", "ShipBG", "ShipBG", "ShipBG", "ShipBG",
        };

        for( int i = 0; i < backgroundPrefabNames.Length; i++ )
        {
            // A missing child stores null, which the hiding loop below skips.
            m_ForegroundScreens.Insert( i, transform.Find( "Foreground Canvas/" + foregroundPrefabNames[i] ) );
            m_BackgroundScreens.Insert( i, transform.Find( "Background Canvas/" + backgroundPrefabNames[i] ) );
            m_3DScreens.Insert( i, transform.Find( "Midground/" + charTrophyPrefabNames[i] ) );
        }

        for( int i = 0; i < m_ForegroundScreens.Count; i++ )
        {
            if( m_ForegroundScreens[i] != null )
            {
                m_ForegroundScreens[i].gameObject.SetActive( false );
            }

            if( m_BackgroundScreens[i] != null )
            {
                m_BackgroundScreens[i].gameObject.SetActive( false );
            }

            if( m_3DScreens[i] != null )
            {
                m_3DScreens[i].gameObject.SetActive( false );
            }
        }
        
        MilerenLogo.SetActive( true );
        SetActiveScreen( eMenuScreens.TITLE );
    }

    /// <summary>
    /// Do an animation trigger on the active screen.
    /// </summary>
    /// <param name="name">Name.</param>
    public void AnimationTrigger(string name)
    {
        // Indexes the lists by the active screen, so it must only be called once a screen is open;
        // NONE lies past the end of the lists.
        Animator animator = m_ForegroundScreens[( int )m_ActiveScreen].GetComponentInChildren<Animator>();
        if( animator != null )
        {
            animator.SetTrigger( name );
        }

        animator = m_BackgroundScreens[( int )m_ActiveScreen].GetComponentInChildren<Animator>();
        if( animator != null )
        {
            animator.SetTrigger( name );
        }

        animator = m_3DScreens[( int )m_ActiveScreen].GetComponentInChildren<Animator>();
        if( animator != null )
        {
            animator.SetTrigger( name );
        }
    }

    /// <summary>
    /// Valid screen names:
    /// TITLE,
    /// TRANSITION,
    /// MODE,
    /// CHARACTERS,
    /// CUPSELECT,
    /// TRACKSELECT,
    /// STORE,
    /// NONE
    /// </summary>
    /// <param name="screen">Screen.</param>
    public void SetActiveScreen( eMenuScreens screen )
    {
        SetActiveScreen( screen, false );
    }

    public void SetActiveScreen( eMenuScreens screen, bool bForce )
    {
        // Re-selecting the visible screen only logs a warning and changes nothing.
        if( screen == m_ActiveScreen )
        {
            Debug.LogWarning( "Warning: Trying to transition to exactly the same screen that is visible." );
            return;
        }

        int activeIndex = ( int )m_ActiveScreen;

        // Each layer switches on its own, so a layer shared by the old and new screens is left
        // alone.
        ShowScreen( m_ForegroundScreens[( int )screen], ( m_ActiveScreen == eMenuScreens.NONE ? null : m_ForegroundScreens[activeIndex] ) );
        ShowScreen( m_3DScreens[( int )screen], ( m_ActiveScreen == eMenuScreens.NONE ? null : m_3DScreens[activeIndex] ) );
        ShowScreen( m_BackgroundScreens[( int )screen], ( m_ActiveScreen == eMenuScreens.NONE ? null : m_BackgroundScreens[activeIndex] ) );

        m_ActiveScreen = screen;
    }

    private void ShowScreen( Transform newScreen, Transform oldScreen )
    {
        // The same Transform on both sides, as with the shared background, means there is nothing
        // to hide or restart.
        if( newScreen == oldScreen )
        {
            return;
        }

        if( oldScreen != null )
        {
            // The coroutines are started by name, so these strings must match the method names
            // below.
            StartCoroutine( "DelayedDisable", oldScreen );
        }

        newScreen.gameObject.SetActive( true );

        foreach( Animator animator in newScreen.GetComponentsInChildren<Animator>() )
        {
            // New layers are kept from drawing or animating until frame end, when the old layers
            // go inactive. EnableRenderers then turns on every animator and renderer under the
            // screen, including any that were off in the prefab.
            animator.enabled = false;
        }

        foreach( Renderer renderer in newScreen.GetComponentsInChildren<Renderer>() )
        {
            renderer.enabled = false;
        }

        StartCoroutine( "EnableRenderers", newScreen );
    }

    private IEnumerator DelayedDisable( Transform oldScreen )
    {
        yield return new WaitForEndOfFrame();

        oldScreen.gameObject.SetActive( false );
    }

    private IEnumerator EnableRenderers( Transform newScreen )
    {
        yield return new WaitForEndOfFrame();

        foreach( Animator animator in newScreen.GetComponentsInChildren<Animator>() )
        {
            animator.enabled = true;
        }

        foreach( Renderer renderer in newScreen.GetComponentsInChildren<Renderer>() )
        {
            renderer.enabled = true;
        }
    }

    /// <summary>
    /// The caller must start this coroutine. At frame end it hides the layers at the given index,
    /// unless no screen is active.
    /// </summary>
    public IEnumerator LateHideScreen( int screen )
    {
        yield return new WaitForEndOfFrame();

        if( m_ActiveScreen != eMenuScreens.NONE )
        {
            if( m_ForegroundScreens[screen] != null )
            {
                m_ForegroundScreens[screen].gameObject.SetActive( false );
            }

            if( m_BackgroundScreens[screen] != null )
            {
                m_BackgroundScreens[screen].gameObject.SetActive( false );
            }

            if( m_3DScreens[screen] != null )
            {
                m_3DScreens[screen].gameObject.SetActive( false );
            }
        }
    }
}
