/*
 * Store button that forwards a click to the StoreScreen purchase handler matching its credit size:
 * SMALL, MEDIUM or LARGE.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StoreButton : MonoBehaviour, IPointerClickHandler
{
    public StoreScreen storeScreen;
    public creditTypes type;

    public enum creditTypes { SMALL, MEDIUM, LARGE };


    public void OnPointerClick(PointerEventData eventData)
    {
        if (type == creditTypes.SMALL)
        {
            storeScreen.OnSmallCredits();
        }
        else if (type == creditTypes.MEDIUM)
        {
            storeScreen.OnMediumCredits();
        }
        else if (type == creditTypes.LARGE)
        {
            storeScreen.OnLargeCredits();
        }
    }
}
