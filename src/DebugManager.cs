/*
 * Debug keyboard shortcuts, each acting on the frame its key is released. They set the game mode,
 * the difficulty and the saved player character, dump the player's output, reset purchases, force
 * race completion and turn on slow motion.
 */
using UnityEngine;

public class DebugManager : NUSingletonMonoBehaviour<DebugManager>  
{
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.T))
        {
            PlayerPrefs.SetInt("Mode", (int)Globals.eGAMEMODE.TIMETRIAL);
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            PlayerPrefs.SetInt("Mode", (int)Globals.eGAMEMODE.RACE);
        }

		if (Input.GetKeyUp(KeyCode.E))
		{
			// Difficulty goes through CupManager, which also saves it to PlayerPrefs.
			CupManager.Instance.SetDifficulty(CupManager.eDIFFICULTY.EASY);
		}
		if (Input.GetKeyUp(KeyCode.H))
		{
			CupManager.Instance.SetDifficulty(CupManager.eDIFFICULTY.HARD);
		}

        if (Input.GetKeyUp(KeyCode.Q))
        {          
            GameManager.Instance.GetPlayer().GetComponent<PlayerCharacter>().Output();
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            UnlockManager.Instance.ResetPurchases();
            Debug.Log("Purchases Reset");
        }

        if (Input.GetKeyUp(KeyCode.W))
        {
            GameManager.Instance.RaceComplete();
        }
		if (Input.GetKeyUp(KeyCode.S))
		{
			// Nothing in this class sets the time scale back.
			Time.timeScale = .3f;
		}

        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            // Keys 1 to 6 write the saved player directly, so CupManager keeps a name it has
            // already loaded; its GetPlayer reloads only while the cached name is empty.
            PlayerPrefs.SetString("Player", "Jack");
        }

        if (Input.GetKeyUp(KeyCode.Alpha2))
        {
            PlayerPrefs.SetString("Player", "Max");
        }

        if (Input.GetKeyUp(KeyCode.Alpha3))
        {
            PlayerPrefs.SetString("Player", "Dan");
        }

        if (Input.GetKeyUp(KeyCode.Alpha4))
        {
            PlayerPrefs.SetString("Player", "BigRig");
        }

        if (Input.GetKeyUp(KeyCode.Alpha5))
        {
            PlayerPrefs.SetString("Player", "Gabby");
        }

        if (Input.GetKeyUp(KeyCode.Alpha6))
        {
            PlayerPrefs.SetString("Player", "Pete");
        }
    }
}
