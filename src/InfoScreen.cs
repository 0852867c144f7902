/*
 * An information panel that shows the text passed in through SetData and plays the open and close
 * sounds whenever it is enabled or disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoScreen : MenuScreen
{
    private GlobalUIPrefab m_globalUI;
    private Transform m_text;

    public void Awake()
    {
        // Expects the global UI component on its direct parent and a child named "Text".
        m_globalUI = transform.parent.GetComponent<GlobalUIPrefab>();
        m_text = transform.FindChild( "Text" );
    }

    public void OnEnable()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/sfxMenuOpen" );
    }

    public void OnDisable()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/sfxMenuClose" );
    }

    public void Close()
    {
        // Only plays a click itself; any close sound comes from OnDisable when the panel object is
        // deactivated.
        m_globalUI.SetPanelActive( GlobalUIPrefab.eGlobalScreens.INFO, false );
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play( "Audio/UI/ButtonClick" );
    }

    public override void SetData(screenData data)
    {
        // The base call keeps the result delegate, and the text goes to the child label.
        base.SetData(data);
        m_text.GetComponent<Text>().text = data.text;
    }
}
