/*
 * Forwards a pointer click to ModeSelect according to the button's mode: RACE starts cup racing,
 * TIMETRIAL starts time trial, and any other mode only logs.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class ModeButton : MonoBehaviour, IPointerClickHandler
{
	public ModeSelect modeSelect;
	public Globals.eGAMEMODE mode;

	public void OnPointerClick( PointerEventData eventData )
	{
		if( mode == Globals.eGAMEMODE.RACE )
		{
			modeSelect.OnCupRacePressed();
		}
		else if( mode == Globals.eGAMEMODE.TIMETRIAL )
		{
			modeSelect.OnTimeTrialPressed();
		}
		else
		{
			Debug.Log( "Yes, you clicked.  Congratulations." );
		}
	}
}
