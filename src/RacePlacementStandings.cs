/*
 * Shows the end-of-race standings and counts each racer's awarded points into their total. Start
 * fills one row per ranked driver from GameManager, seeds scores from CupManager and awards coins
 * to the top three, crediting coins only to the player. StartPointTransfer makes Update move
 * points one at a time, racer by racer. When every increase is exhausted, Next commits the
 * results, triggers the Done animation and reveals OnDoneGameObject, either automatically after a
 * second or from a button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RacePlacementStandings : MonoBehaviour
{
    /// <summary>
    /// Idle makes Update do nothing; TransferPoints runs UpdateNumbers every frame until counting
    /// ends.
    /// </summary>
    private enum StateEnum { Idle, TransferPoints }

    public Sprite UserBackground;
    public Sprite DefaultBackground;
    public Sprite[] Icons;
    public GameObject OnDoneGameObject;

    /// <summary>
    /// When false, Next is invoked automatically one second after counting ends; when true it is
    /// left for a button to call.
    /// </summary>
    public bool NextButton = false;

	/// <summary>
	/// Spots and Standings are indexed in parallel by rank minus one, and each loop indexes the
	/// other array by its own length, so both need the same length.
	/// </summary>
	public RacePlacementPanel[] Spots;
    public RacePlacementHelper[] Standings;
    public GameObject AwardFaderPrefab;

    private StateEnum mState;
    /// <summary>
    /// Index into Standings of the racer whose points are currently being counted.
    /// </summary>
    private int mCurrentRacer;

    /// <summary>
    /// Seconds until the next single point moves; reset to 0.05 after each step.
    /// </summary>
    private float mTick = 0f;

    //--------------------------------------------------------------------------------//

    void Start()
    {
        mState = StateEnum.Idle;
        mCurrentRacer = 0;

        OnDoneGameObject.SetActive(false);

        SetupLabels();
    }

    void Update()
    {
        if (mState == StateEnum.TransferPoints)
        {
            UpdateNumbers();
        }
    }

    //--------------------------------------------------------------------------------//

    public void Next()
    {
        // Save data
        GameManager.Instance.CommitRaceResults();

        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("Done");

        OnDoneGameObject.SetActive(true);
    }

    public void StartPointTransfer()
    {
        mState = StateEnum.TransferPoints;
        SoundManager.Instance.StartLoop("Audio/UI/sfxPointCount");
    }

    private void SetupLabels()
    {
        SoundManager.Instance.Play("Audio/UI/sfxMenuOpen");
        SoundManager.Instance.Play("Audio/UI/sfxPartsMoving");

        GameObject player = GameManager.Instance.GetPlayer();
        int available = 0;
        for (int index = 0; index < Standings.Length; ++index)
        {
            // Ranks are 1-based, so row index 0 holds first place.
            var racer = GameManager.Instance.GetDriverAtRank(index + 1);
            if (racer != null)
            {
                available++;

                var name = racer.GetComponent<PlayerCharacter>().name;

                Spots[index].gameObject.SetActive(true);
                Spots[index].Name.text = name;

                int increase = Globals.GetRankPoints(index);
                Standings[index].scoreIncrease = increase;
 				int charIndex = CharacterSelect.NameToInt(name);
				Spots[index].Icon.sprite = Icons[charIndex];

                // Transfer starting points
                Standings[index].score = CupManager.Instance.GetPoints(racer);

                // Award coins
                int amount = 0;

                // Only the first three rows earn coins; for example index 1 takes PLACED_2_COINS,
                // while index 3 leaves amount at 0 and shows no award.
                if (index == 0) { amount = Globals.PLACED_1_COINS; }
                else if (index == 1) { amount = Globals.PLACED_2_COINS; }
                else if (index == 2) { amount = Globals.PLACED_3_COINS; }


                if (racer == player)
                {
                    Spots[index].Background.sprite = UserBackground;

                    if (amount > 0)
                    {
                        AwardFader.InstantiateIt(index + 1, AwardFaderPrefab, Spots[index].transform, amount);

                        // Credits are read before AddCredits so the HUD animates from the old
                        // balance up by amount.
                        HUD.Instance.AddMoreCredits(PurchaseManager.Instance.GetCredits(), amount, 3);
                        
                        PurchaseManager.Instance.AddCredits(amount);
                    }
                }
                else
                {
                    Spots[index].Background.sprite = DefaultBackground;

                    if (amount > 0)
                    {
                        AwardFader.InstantiateIt(index + 1, AwardFaderPrefab, Spots[index].transform, amount);
                    }
                }

                UpdateLabels();
            }
            else
            {
                Spots[index].gameObject.SetActive(false);
            }
        }

        // Under auto play a full field of four ranked racers is expected; fewer only logs a
        // message.
        if (Globals.g_autoPlay && available != 4)
        {
            Debug.Log("Error detected");
        }
    }

    private void UpdateNumbers()
    {
        if (mCurrentRacer < Standings.Length)
        {
            int index = mCurrentRacer;

            // At one point per 0.05 seconds, and at most one per frame, an increase of 10 takes at
            // least 0.5 seconds.
            if (Standings[index].scoreIncrease > 0)
            {
                mTick -= Time.deltaTime;
                if (mTick <= 0)
                {
                    mTick = 0.05f;
                    Standings[index].scoreIncrease -= 1;
                    Standings[index].score += 1;

                    UpdateLabels();
                }
            }
            else
            {
                // A racer with no increase left is passed over in a single frame.
                ++mCurrentRacer;
            }
        }
        else
        {
            mState = StateEnum.Idle;
            SoundManager.Instance.StopLoop("Audio/UI/sfxPointCount");

            if (!NextButton)
            {
                // Next is invoked by name, so renaming the method breaks this delayed call.
                Invoke("Next", 1.0f);
            }
        }
    }

    private void UpdateLabels()
    {
        for (int index = 0; index < Spots.Length; ++index)
        {
            // The D format gives a plain integer, so an increase of 12 shows as "+12".
            Spots[index].ScoreIncrease.text = "+" + Standings[index].scoreIncrease.ToString("D");
            Spots[index].Score.text = Standings[index].score.ToString("D");
        }
    }
}

[Serializable]
public class RacePlacementHelper
{
    public int rank;
    public string name;
    public int score;
    public int scoreIncrease;
    public bool user;
}
