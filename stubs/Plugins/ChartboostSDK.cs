// Stand-in for the Chartboost ads SDK: logs each call and shows nothing.
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        readonly string m_name;

        CBLocation(string name) { m_name = name; }

        public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
        public static readonly CBLocation LevelStart = new CBLocation("Level Start");
        public static readonly CBLocation LevelComplete = new CBLocation("Level Complete");
        public static readonly CBLocation GameOver = new CBLocation("Game Over");
        public static readonly CBLocation Quit = new CBLocation("Quit");

        public override string ToString() { return m_name; }
    }

    public static class CBExternal
    {
        public static void init() { Debug.Log("[Chartboost] init"); }
        public static void cacheInterstitial(CBLocation location) { Debug.Log("[Chartboost] cacheInterstitial " + location); }
        /// <summary>
        /// Only logs here; the Chartboost SDK shows an interstitial ad for the location.
        /// </summary>
        public static void showInterstitial(CBLocation location) { Debug.Log("[Chartboost] showInterstitial " + location); }
    }
}
