/*
 * Singleton that swaps levels behind a loading screen. LoadLevel records one or two scene names
 * and starts ProcessLoad, which adds the Loading scene and waits for its LoadScreen to be fully
 * shown. It then loads the first name in place of the current level and the second additively.
 * Once LevelLoaded has been called once per name and no KeepLoadingScreen hold remains, it fades
 * the screen out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : NUSingletonMonoBehaviour<LevelLoader> 
{
    private int m_iLevelLoaded;
    private bool m_bKeepScreenUp;
    private bool m_bScreenVisible;
	
	private List<string>	m_levelNames;

    public override void Awake()
    {
        base.Awake();
		
		m_levelNames = new List<string>();
    }

    public void LoadLevel(string name)
    {
        LoadLevel(name, string.Empty);
    }

    public void LoadLevel(string name, string name2)
    {
        m_bKeepScreenUp = false;
        m_bScreenVisible = false;
		
		
		m_levelNames.Clear();
		m_levelNames.Add(name);
		
		if (name2 != string.Empty)
		{
			m_levelNames.Add(name2);	
		}
		
        StartCoroutine("ProcessLoad");
    }

    /// <summary>
    /// Each loaded level must call this once. The count is reset when the screen becomes visible,
    /// so any earlier calls are lost.
    /// </summary>
    public void LevelLoaded()
    {
        m_iLevelLoaded++;
    }

    public void KeepLoadingScreen()
    {
        m_bKeepScreenUp = true;
    }

    public void DismissLoadingScreen()
    {
        m_bKeepScreenUp = false;
    }

    public bool IsScreenVisible()
    {
        return m_bScreenVisible;
    }

    IEnumerator ProcessLoad()
    {
 		Application.LoadLevelAdditive("Loading");

        GameObject loadingRoot = null;

        while (loadingRoot == null)
        {
            loadingRoot = GameObject.Find("LoadingRoot");
            yield return new WaitForSeconds(0.1f);
        }

        // Keeps the screen alive through the non-additive load of the first level, which would
        // otherwise unload it mid-load.
        DontDestroyOnLoad(loadingRoot);

        LoadScreen loadScreen = loadingRoot.GetComponent<LoadScreen>();
        while (loadScreen.GetVisibility() < 1)
        {

            yield return new WaitForSeconds(0.1f);
        }

        m_bScreenVisible = true;
        m_iLevelLoaded = 0;

		
		bool bFirst = true;
		foreach(string level in m_levelNames)
		{
			if (bFirst)
			{
				Application.LoadLevelAsync(level);
				bFirst = false;
			}
			else
			{
				Application.LoadLevelAdditiveAsync(level);
			}
		}
	
		
        while ((m_iLevelLoaded < m_levelNames.Count) || (m_bKeepScreenUp == true))
        {
            yield return new WaitForSeconds(0.1f);
        }

        loadScreen.DestroyAndFadeOut();

        // The screen reports 0.1 while it fades and is gone once the fade destroys it.
        while (loadScreen != null && loadScreen.GetVisibility() > 0)
        {

            yield return new WaitForSeconds(0.1f);
        }

        m_bScreenVisible = false;
    }
}
