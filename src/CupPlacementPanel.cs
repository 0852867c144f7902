/*
 * Holds one standings row's background, name, score and icon widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class CupPlacementPanel : MonoBehaviour {

    public Image Background;

    public Text Name;
    public Text Score;
    public Image Icon;
}
