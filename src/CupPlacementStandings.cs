/*
 * Fills the standing rows from CupManager ranks on start and highlights the player's row. Next
 * loads the following track, the final standings or the main menu, by mode and cup progress. Auto
 * play presses Next after 2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CupPlacementStandings : MonoBehaviour {

    public GameObject OnDoneGameObject;
    public List<CupPlacementPanel> Spots;
    public Sprite UserBackground;
    public Sprite DefaultBackground;
    public Sprite[] Icons;

    void Start()
    {
        // This optional object stays hidden while the standings show.
        if (OnDoneGameObject != null)
        {
            OnDoneGameObject.SetActive(false);
        }
    
        SetupLabels();

        if (Globals.g_autoPlay)
        {
            Invoke("AutoPlay", 2);
        }
    }

    void AutoPlay()
    {
        OnNextPressed();
    }

    public void StartPointTransfer()
    {
    }

    void SetupLabels()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxMenuOpen");
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/sfxPartsMoving");

        string player = NUSingletonMonoBehaviour<CupManager>.Instance.GetPlayer();

        // Spot i shows rank i + 1; a rank with no active entry hides its spot.
        for (int i = 0; i < Spots.Count; i++)
        {
            CupManager.PlayerPoints entry = NUSingletonMonoBehaviour<CupManager>.Instance.GetEntryAtRank(i+1);

            if (entry.active == false)
            {
                Spots[i].gameObject.SetActive(false);
                continue;
            }
            
            Spots[i].gameObject.SetActive(true);

            // This assumes all labels are in order
            Spots[i].Score.text = entry.points.ToString("D");
            Spots[i].Name.text = entry.driver;

            // The player's row is found by exact name match with the name CharacterSelect stored,
            // case included.
            bool isPlayer = (entry.driver == player);
            Spots[i].Background.sprite = (isPlayer) ? UserBackground : DefaultBackground;

            // Unknown driver names map to index 0, so Icons must follow roster order and hold at
            // least six sprites.
            int iconIndex =  CharacterSelect.NameToInt(entry.driver);
            Spots[i].Icon.sprite = Icons[iconIndex];
        }
    }

    public void OnNextPressed()
    {
        NUSingletonMonoBehaviour<SoundManager>.Instance.Play("Audio/UI/ButtonClick");

        // Race mode moves on to the next track, or to the final standings once the cup is over. Any
        // other mode goes back to the main menu.
        if (PlayerPrefs.GetInt("Mode") == (int)Globals.eGAMEMODE.RACE)
        {
            // Cleanup runs before either race-mode load.
            NUSingletonMonoBehaviour<GameManager>.Instance.LevelCleanup();

            if (NUSingletonMonoBehaviour<CupManager>.Instance.IsGameOver())
            {
                NUSingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel("Standings");
            }
            else
            {
                NUSingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel(NUSingletonMonoBehaviour<CupManager>.Instance.GetTrack());
            }
        }
        else
        {
            NUSingletonMonoBehaviour<LevelLoader>.Instance.LoadLevel("MainMenu", "GlobalUI");
        }
    }

}
