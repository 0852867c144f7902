/*
 * Yes/no confirmation dialog. SetData shows the prompt, and either button passes the answer to the
 * inherited result delegate before GlobalUI hides the dialog; open and close sounds play on enable
 * and disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmScreen : MenuScreen
{
    Transform m_text;

    public void Awake()
    {
        // Looked up once by name, so the prompt label must be a direct child called Text.
        m_text = transform.Find("Text");
    }

    public void OnEnable()
    {
        // A normalized time of 1 jumps to the end of the open animation instead of playing it.
        GetComponent<Animator>().Play("ConfirmOpen", 0, 1.0f);
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxMenuOpen");
    }

    public void OnDisable()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxMenuClose");
    }

    public override void SetData(screenData data)
    {
        base.SetData(data);
        m_text.GetComponent<Text>().text = data.text;
    }

    public void NoButtonPressed()
    {
        if ( m_resultDelegate != null)
        {
            m_resultDelegate(false);
        }

        NUSingletonMonoBehaviour<GlobalUI>.Instance.HideConfirm();
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");
    }

    public void YesButtonPressed()
    {
        if (m_resultDelegate != null)
        {
            m_resultDelegate(true);
        }

        NUSingletonMonoBehaviour<GlobalUI>.Instance.HideConfirm();
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");
    }
}
