/*
 * UI references for one row of the race standings.
 */
using UnityEngine;
using UnityEngine.UI;

public class RacePlacementPanel : MonoBehaviour
{
    public Image Background;
    public Image Icon;
    public Text Name;
    public Text ScoreIncrease;
    public Text Score;
}
