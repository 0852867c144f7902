/*
 * Turns UI event-trigger callbacks into swipe and tap actions: a horizontal drag over 5 pixels
 * fires OnDragLeft or OnDragRight by direction, and a click while no drag start is recorded fires
 * OnDoubleClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class SwipeAndClick : MonoBehaviour
{
	public Action OnDoubleClick;
	public Action OnDragLeft;
	public Action OnDragRight;

	private Vector2 mBeginDragPos = Vector2.zero;

	//--------------------------------------------------------------------------------//

	// Attached to the event trigger of the ui panel 
	public void OnBeginDrag(BaseEventData data)
	{
		var pdata = (PointerEventData)data;

		mBeginDragPos = pdata.position;
	}

	public void OnEndDrag(BaseEventData data)
	{
		var pdata = (PointerEventData)data;

		// A positive value means the pointer moved left: from x 300 to 280 gives 20, which fires
		// OnDragLeft.
		float value = mBeginDragPos.x - pdata.position.x;

		if (value > 5f)
		{
			if (OnDragLeft != null)
			{
				OnDragLeft();
			}
		}
		else if (value < -5f)
		{
			if (OnDragRight != null)
			{
				OnDragRight();
			}
		}

		mBeginDragPos = Vector2.zero;
	}

	public void OnClick(BaseEventData data)
	{
		var pdata = (PointerEventData)data;

        // A clickCount of 1 already qualifies. A click that arrives while a drag start is still
        // recorded is ignored.
        if (pdata.clickCount >= 1 && mBeginDragPos == Vector2.zero)
		{
			if (OnDoubleClick != null)
			{
				OnDoubleClick();
			}

			Debug.Log("Double click");
		}
	}
}
