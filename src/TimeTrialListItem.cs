/*
 * Lap and time text labels for one time-trial row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeTrialListItem : MonoBehaviour
{
    public Text LapLabel;
    public Text TimeLabel;
}
