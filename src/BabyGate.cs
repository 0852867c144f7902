/*
 * Shows a gate screen that lets the user through only after a two-finger swipe in a randomly
 * chosen direction. SetData picks the target direction and writes the instruction into the Text
 * child. The drag handlers record where each finger starts, sort each finger's end into one of two
 * direction slots, and when the last finger lifts, CheckSuccess compares both slots with the
 * target. The result goes to m_resultDelegate if one is set; the gate is then hidden through
 * GlobalUI and a click sound plays. The handlers take BaseEventData and cast it to
 * PointerEventData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BabyGate : MenuScreen
{
    /// <summary>
    /// NONE marks a finger whose swipe has not been classified yet; CheckSuccess resets both slots
    /// to it after each check.
    /// </summary>
    enum eDir
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        NONE
    }
    /// <summary>
    /// Start of the first finger's drag; mPointerId records which pointer owns it, so OnEndDrag can
    /// tell the two fingers apart.
    /// </summary>
    Vector2 mBeginDragPos = Vector2.zero;
    int mPointerId;
    eDir m_Touch1Dir = eDir.NONE;
    Vector2 mBeginDragPos2 = Vector2.zero;
    eDir m_Touch2Dir = eDir.NONE;
    /// <summary>
    /// Number of fingers currently dragging, from 0 to 2; it also selects which direction slot the
    /// next ending drag fills.
    /// </summary>
    int m_currentTouch = 0;
    eDir m_targetDir = eDir.NONE;

    Transform m_text;

    public void Awake()
    {
        // SetData writes into this child's Text, so Awake must have run before it.
        m_text = transform.Find("Text");
    }
    public override void SetData(MenuScreen.screenData data)
    {
        base.SetData(data);

        // Pick a random direction to complete the gate
        int ran = Random.Range(0, 4);

        // Random.Range with ints excludes the upper bound, so ran is 0 to 3 and exactly one branch
        // runs.
        if (ran == 0)
        {
            m_targetDir = eDir.LEFT;
            m_text.GetComponent<Text>().text = "Swipe LEFT with TWO fingers to proceed.";
        }
        else if (ran == 1)
        {
            m_targetDir = eDir.RIGHT;
            m_text.GetComponent<Text>().text = "Swipe RIGHT with TWO fingers to proceed.";
        }
        else if (ran == 2)
        {
            m_targetDir = eDir.UP;
            m_text.GetComponent<Text>().text = "Swipe UP with TWO fingers to proceed.";
        }
        else if (ran == 3)
        {
            m_targetDir = eDir.DOWN;
            m_text.GetComponent<Text>().text = "Swipe DOWN with TWO fingers to proceed.";
        }
    }

    public void OnBeginDrag(BaseEventData data)
    {
        Debug.Log("Begin: " + data);
        PointerEventData pdata = (PointerEventData)data;
        // Any begin after the first goes to the second start, so a third finger overwrites
        // mBeginDragPos2 and the count stays at 2.
        if (m_currentTouch == 0)
        {
            mBeginDragPos = pdata.position;
            mPointerId = pdata.pointerId;
            m_currentTouch = 1;
        }
        else
        {
            mBeginDragPos2 = pdata.position;
            m_currentTouch = 2;
        }
    }

    /// <summary>
    /// Each finger's end is measured against its own start, told apart by the pointer id; the touch
    /// count only picks the direction slot, and both slots must match the target.
    /// </summary>
    public void OnEndDrag(BaseEventData data)
    {
        Debug.Log("End: " + data);
        PointerEventData pdata = (PointerEventData)data;

        float diffx = 0;
        float diffy = 0;
        if (pdata.pointerId == mPointerId)
        {
            diffx = mBeginDragPos.x - pdata.position.x;
            diffy = mBeginDragPos.y - pdata.position.y;
        }
        else
        {
            diffx = mBeginDragPos2.x - pdata.position.x;
            diffy = mBeginDragPos2.y - pdata.position.y;
        }

        // The difference is start minus end: a finger moving from x=300 to x=200 gives diffx=100,
        // which passes the 5-pixel dead zone, so LEFT; a positive diffy likewise means down. Ties
        // go to the vertical test, and a move of 5 pixels or less leaves the slot unchanged.
        if (Mathf.Abs(diffx) > Mathf.Abs(diffy))
        {
            // HORIZ
            if (diffx > 5)
            {
                // LEFT
                if (m_currentTouch == 1)
                    m_Touch1Dir = eDir.LEFT;
                else
                    m_Touch2Dir = eDir.LEFT;
            }
            else if (diffx < -5)
            {
                // RIGHT
                if (m_currentTouch == 1)
                    m_Touch1Dir = eDir.RIGHT;
                else
                    m_Touch2Dir = eDir.RIGHT;
            }
        }
        else
        {
            // VERT
            if (diffy > 5)
            {
                // DOWN
                if (m_currentTouch == 1)
                    m_Touch1Dir = eDir.DOWN;
                else
                    m_Touch2Dir = eDir.DOWN;
            }
            else if (diffy < -5)
            {
                //UP
                if (m_currentTouch == 1)
                    m_Touch1Dir = eDir.UP;
                else
                    m_Touch2Dir = eDir.UP;
            }
        }

        // The first finger to lift fills slot 2 and drops the count to 1; the last one fills slot
        // 1 and triggers the check.
        if (m_currentTouch == 2)
        {
            m_currentTouch = 1;
        }
        else
        {
            // check for completion
            CheckSuccess();
            // Resetting after CheckSuccess readies the gate for a fresh pair of drags.
            m_currentTouch = 0;
        }
    }

    public void CheckSuccess()
    {
        // Both fingers must agree and match the target; NONE never equals a target set by SetData,
        // so a short or unclassified swipe fails.
        if (m_Touch1Dir == m_Touch2Dir && m_Touch1Dir == m_targetDir)
        {
            // success
            if (m_resultDelegate != null)
            {
                m_resultDelegate(true);
            }
        }
        else
        {
            // failure
            if (m_resultDelegate != null)
            {
                m_resultDelegate(false);
            }
        }
        // Reset back to empty
        m_Touch1Dir = eDir.NONE;
        m_Touch2Dir = eDir.NONE;
        
        // Success and failure both hide the gate and play the click.
        NUSingletonMonoBehaviour<GlobalUI>.Instance.HideBabyGate();
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");
    }

    public void OnClick(BaseEventData data)
    {
        // A click counts only while no drag is under way, and it reports failure.
        if (m_currentTouch == 0)
        {
            Debug.Log("OnClick");
            if (m_resultDelegate != null)
            {
                m_resultDelegate(false);
            }
            NUSingletonMonoBehaviour<GlobalUI>.Instance.HideBabyGate();
            NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");
        }
    }
}
