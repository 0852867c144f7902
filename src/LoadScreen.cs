/*
 * A loading overlay whose animator decides both when it counts as visible and when it goes away.
 * DestroyAndFadeOut only starts the "Hide" animation; OnFadeOut is what destroys the object.
 */
using UnityEngine;

public class LoadScreen : MonoBehaviour
{
    public delegate void LoadingScreenDestroyed();
    public delegate void LoadingScreenDisplayed();

    Animator mAnim;
    LoadScreen.LoadingScreenDestroyed destroyCallback;
    LoadScreen.LoadingScreenDisplayed displayCallback;

    void Awake()
    {
        mAnim = GetComponent<Animator>();
        // Passes its own object to SoundManager's audio listener cleanup.
        SoundManager.RemoveExtraAudioListeners( this.gameObject );
    }

    void Start()
    {
        if( Globals.g_muteMusic )
        {
            this.GetComponent<AudioSource>().mute = true;
        }
    }

    public void DestroyAndFadeOut()
    {
        mAnim.SetTrigger( "Hide" );
    }

    public float GetVisibility()
    {
        if( mAnim == null )
        {
            return 1.0f;
        }

        // Reports full visibility only while layer 0 is in the "Loading Loop" state, and 0.1 at
        // other times, fades included. With no animator the screen counts as fully visible.
        return mAnim.GetCurrentAnimatorStateInfo( 0 ).IsName( "Loading Loop" ) ? 1.0f : 0.1f;
    }

    public void OnFadeOut()
    {
        Destroy( this.gameObject );
    }
}
