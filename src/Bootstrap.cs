/*
 * Caches the game, loader, debug and unlock singletons in Awake, then in Start sets up GlobalUI
 * and tells LevelLoader the level has loaded.
 */
using UnityEngine;

public class Bootstrap : MonoBehaviour
{
    GameManager m_game;
    LevelLoader m_loader;
    DebugManager m_debug;
    UnlockManager m_products;


    void Awake()
    {
        m_game = NUSingletonMonoBehaviour<GameManager>.Instance;
        m_loader = NUSingletonMonoBehaviour<LevelLoader>.Instance;
        m_debug = NUSingletonMonoBehaviour<DebugManager>.Instance;
        m_products = NUSingletonMonoBehaviour<UnlockManager>.Instance;
    }
    
	// Use this for initialization
	void Start ()
	{

	    // GlobalUI is initialised before LevelLoaded runs.
	    NUSingletonMonoBehaviour<GlobalUI>.Instance.Init();
	    m_loader.LevelLoaded();
	}
}
