/*
 * Holds cup-mode state for the session: the chosen cup and track index, the player's character,
 * difficulty, randomly picked opponents and points accumulated per driver name. RaceComplete adds
 * each finisher's points and advances the track. GetEntryAtRank rebuilds a cached ranking only
 * after points change. Player and difficulty are saved to PlayerPrefs so they outlast the session.
 */
using UnityEngine;
using System.Collections.Generic;

public class CupManager : NUSingletonMonoBehaviour<CupManager>
{
	public enum eCUP   
	{      
		CITY,      
		SCRAPYARD,
		CONSTRUCTION,
		PIPEPEAK,
		NONE
	}     

	public enum eDIFFICULTY
	{
		EASY,
		HARD
	}

	eDIFFICULTY m_difficulty;

	public struct PlayerPoints
	{
		public string driver;
		public int points;
		public bool active;
	}
	
	Dictionary<string, PlayerPoints> m_stats;
	List<PlayerPoints> m_rank;
	/// <summary>
	/// Set by RaceComplete; SortRank rebuilds m_rank only while it is set.
	/// </summary>
	bool m_bRankDirty = true;

	/// <summary>
	/// Each cup lists three races and then "Standings", indexed by m_currentTrack; m_trackNames
	/// runs parallel to it, index by index.
	/// </summary>
	Dictionary<eCUP, List<string>> m_tracks = new Dictionary<eCUP, List<string>>() { 
		{ eCUP.CITY, new List<string>(){ "CityOval", "CityRace2", "CityRace3", "Standings" } },
		{ eCUP.SCRAPYARD, new List<string>(){ "Scrapyard1", "Scrapyard2", "Scrapyard3", "Standings" } },
		{ eCUP.CONSTRUCTION, new List<string>(){ "Construction1", "Construction3", "Construction2", "Standings" } },
		{ eCUP.PIPEPEAK, new List<string>(){ "Pipepeak1", "Pipepeak2", "Pipepeak3", "Standings" } },
	};

	Dictionary<eCUP, string> m_cupNames = new Dictionary<eCUP, string>()
	{
		{eCUP.CITY, "City Cup"},
		{eCUP.SCRAPYARD, "Scrapyard Cup"},
		{eCUP.CONSTRUCTION, "Construction Cup"},
		{eCUP.PIPEPEAK, "Pipe Peak Cup"},
	};

	Dictionary<eCUP, List<string>> m_trackNames = new Dictionary<eCUP, List<string>>() { 
		{ eCUP.CITY, new List<string>(){ "FAST 500", "TRAFFIC JAM", "CITY STREETS", string.Empty } },
		{ eCUP.SCRAPYARD, new List<string>(){ "CRASH COURSE", "SCRAP ZONE", "TRASH YARD", "BURNOUT" } },
		{ eCUP.CONSTRUCTION, new List<string>(){ "DANGER ZONE", "THE HAMMER", "TRUCK DERBY", string.Empty } },
		{ eCUP.PIPEPEAK, new List<string>(){ "SKYWAY", "THE DRAIN", "PIPE DREAM", string.Empty } },
	};

	public string currentCupName
	{
		get { return m_cupNames[m_currentCup];}
	}

    private int m_currentTrack;
	public string currentTrackName
	{
		// The dictionary lookup throws for NONE, which has no entry, and the list lookup throws
		// once the index passes the last entry.
		get { return m_trackNames[m_currentCup][m_currentTrack];}
	}

	private eCUP m_currentCup;
	public eCUP currentCup
	{
		get{ return m_currentCup;}
	}

	string m_player = string.Empty;

	List<string> m_opponents;

    void Awake()
    {
        Reset();
		base.Awake();
    }

    public void Reset()
    {
        m_stats = new Dictionary<string, PlayerPoints>();
        m_rank = new List<PlayerPoints>();
        m_currentTrack = 0;
    }

    public string GetTrackName(eCUP cup, int trackIndex)
    {
        return m_trackNames[cup][trackIndex];
    }

    public void SortRank()
    {
        if (!m_bRankDirty)
        {
            return;
        }
        m_rank.Clear();
        List<PlayerPoints> back = new List<PlayerPoints>();
        foreach (PlayerPoints p in m_stats.Values)
        {
            back.Add(p);
        }
        // Selection sort into descending points, capped at 20 entries. The empty driver name makes
        // the first candidate always taken, and strict > keeps the earliest in dictionary order on
        // ties. Example: A 10, B 15, C 10 gives B, then whichever of A and C the dictionary yields
        // first.
        for (int i = 0; back.Count > 0 && i < 20; i++)
        {
            PlayerPoints max = new PlayerPoints();
            max.driver = string.Empty;
            max.points = 0;
            max.active = true;
            foreach (PlayerPoints p in back)
            {
                if (max.driver == string.Empty || p.points > max.points)
                {
                    max = p;
                }
            }
            m_rank.Add(max);
            back.Remove(max);
        }
        m_bRankDirty = false;
    }

    public string GetTrack()
    {
		if (m_currentCup == eCUP.NONE)
		{
			Debug.LogError("Cup not set in the cupmanager");
		}
        // NONE has no entry in m_tracks, so after the log above this lookup throws.
        if (m_currentTrack >= m_tracks[m_currentCup].Count)
        {
            Debug.LogError("Request to CupManager for track that doesn't exist.");
            return null;
        }
        return m_tracks[m_currentCup][m_currentTrack];
    }

    public void SetTrack(int trackIndex)
    {
        m_currentTrack = trackIndex;
    }

    public void SetCup(eCUP cup, int trackIndex)
    {
        m_currentCup = cup;
        m_currentTrack = trackIndex;
    }

    public eCUP GetCup()
    {
        return m_currentCup;
    }

    public void SetOpponents(int count)
    {
        // Loads the player name first so the player's own character is left out of the pool.
        GetPlayer();
        List<string> options = new List<string>();
        if (m_player != "Jack") options.Add("Jack");
        if (m_player != "Max") options.Add("Max");
        if (m_player != "Dan") options.Add("Dan");
        if (m_player != "BigRig") options.Add("BigRig");
        if (m_player != "Gabby") options.Add("Gabby");
        if (m_player != "Pete") options.Add("Pete");

        m_opponents = new List<string>();
        // count must not exceed the pool: five names when the player is one of the six, six
        // otherwise. With an empty pool, Range(0, 0) returns 0 and the index throws.
        for (int i = 0; i < count; i++)
        {
            int index = UnityEngine.Random.Range(0, options.Count);
            m_opponents.Add(options[index]);
            options.RemoveAt(index);
        }
    }

    public List<string> GetOpponents()
    {
        return m_opponents;
    }

    public string GetOpponentAt(int index)
    {
        // Returns an empty string before SetOpponents or for an index out of range.
        if (m_opponents != null && index < m_opponents.Count && index >= 0)
        {
            return m_opponents[index];
        }
        return string.Empty;

    }

    void FilteredAdd(List<string> options, string option)
    {
        if (option != m_player)
        {
            options.Add(option);
        }
    }

    public void SetPlayer(string player)
    {
        m_player = player;
        PlayerPrefs.SetString("Player", player);
    }

    public string GetPlayer()
    {
        if (m_player == string.Empty)
        {
            // With nothing saved, GetString returns an empty string, so the load is tried again on
            // the next call.
            m_player = PlayerPrefs.GetString("Player");
        }
        return m_player;
    }

	public eDIFFICULTY GetDifficulty()
	{
		// Read from PlayerPrefs on each call; with nothing saved it returns 0, which is EASY.
		return (eDIFFICULTY)PlayerPrefs.GetInt("Difficulty");
	}

	public void SetDifficulty(eDIFFICULTY newSetting)
	{
		m_difficulty = newSetting;
		PlayerPrefs.SetInt("Difficulty", (int)newSetting);
	}

    public void RaceComplete(List<GameManager.PlayerStats> rank)
    {
        int index = 0;
        m_bRankDirty = true;
        foreach (GameManager.PlayerStats racer in rank)
        {
            PlayerPoints ps;
            string driver = racer.driver.GetComponent<PlayerCharacter>().name;
            ps.driver = driver;
            ps.points = Globals.GetRankPoints(index);
            ps.active = true;

            if (!m_stats.ContainsKey(driver))
            {
                m_stats.Add(driver, ps);
            }
            else
            {
                // Adds the earlier total and writes the copy back, since PlayerPoints is a struct.
                ps.points += m_stats[driver].points;
                m_stats[driver] = ps;
            }
            index++;
        }
        m_currentTrack++;
        foreach (PlayerPoints p in m_stats.Values)
        {
            Debug.Log(p.driver + " points " + p.points);
        }
    }

    public PlayerPoints GetEntryAtRank(int place)
    {
        SortRank();
        // place is 1-based; out-of-range places get a default entry with a null driver and 0
        // points.
        if (place <= 0)
        {
            return new PlayerPoints();
        }
        if (place > m_rank.Count)
        {
            return new PlayerPoints();
        }
        return m_rank[place - 1];
    }

    public int GetPoints(GameObject driver)
    {
        string name = driver.GetComponent<PlayerCharacter>().name;
        if (m_stats.ContainsKey(name))
        {
            return m_stats[name].points;
        }
        return 0;
    }

    public bool IsGameOver()
    {
        // With four entries per cup this is true from index 4, so after three RaceComplete calls
        // (index 3) the Standings entry is still ahead.
        return m_currentTrack >= m_tracks[m_currentCup].Count;
    }
}
