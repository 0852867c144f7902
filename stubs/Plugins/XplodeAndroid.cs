// Stand-in for the Xplode promotion SDK's Android binding: logs each call and answers every call
// and callback with "nothing available". It never throws.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Talnoria
{
    public class XplodeAndroid : IXplode
    {
        const string NothingAvailable = "nothing available";
        bool m_initialized;
        XplodePromotionEventHandler m_handler;

        static void Log(string call) { Debug.Log("[Xplode] " + call); }

        public override void Initialize(string organizationID, XplodeErrorCallback completionHandler)
        {
            base.Initialize(organizationID, completionHandler);
            Log("Initialize " + organizationID);
            m_initialized = true;
            if (completionHandler != null) completionHandler(null);
        }

        public override XplodePromotionEventHandler PromotionEventHandler
        {
            get { return m_handler; }
            set { m_handler = value; }
        }

        public override ScreenOrientation[] AllowedOrientations { set { Log("AllowedOrientations"); } }
        public override bool IsInitialized() { return m_initialized; }
        public override Exception InitializationError { get { return null; } }
        public override bool IsCurrentDeviceSupported() { return true; }

        public override void SetPromotionPreloadingOnLaunch(bool preload) { Log("SetPromotionPreloadingOnLaunch " + preload); }
        public override void CachePromotion(string breakpoint) { Log("CachePromotion " + breakpoint); }

        public override void PresentPromotion(string breakpoint, XplodePromotionLoadingCallback completionHandler, XplodeGenericCallback dismissHandler)
        {
            Log("PresentPromotion " + breakpoint);
            if (completionHandler != null) completionHandler(false, NothingAvailable);
        }

        public override void SetupPromotionDock(string breakpoint, bool isHandleOnTop, XplodePromotionDockDimensions dimensions, XplodePromotionLoadingCallback completionHandler)
        {
            Log("SetupPromotionDock " + breakpoint);
            if (completionHandler != null) completionHandler(false, NothingAvailable);
        }

        public override void ShowPromotionDock(bool bounce) { Log("ShowPromotionDock"); }
        public override void HidePromotionDock() { Log("HidePromotionDock"); }
        public override void DismissPromotion() { Log("DismissPromotion"); }
        public override void RemovePromotionDock() { Log("RemovePromotionDock"); }
        public override bool IsPromotionCached(string breakpoint) { return false; }
        public override bool IsPromotionOpen() { return false; }
        public override bool IsPromotionDockVisible() { return false; }

        public override void RegisterForPushNotifications(string senderId) { Log("RegisterForPushNotifications " + senderId); }

        public override void RegisterForPushNotifications(string deviceToken, XplodeGenericCallback completionHandler)
        {
            Log("RegisterForPushNotifications " + deviceToken);
            if (completionHandler != null) completionHandler();
        }

        public override void HandlePushNotificationPayload(IDictionary payload) { Log("HandlePushNotificationPayload"); }
        public override void LogEvent(string eventName) { Log("LogEvent " + eventName); }
        public override void LogEventWithParameters(string eventName, Dictionary<string, string> parameters) { Log("LogEventWithParameters " + eventName); }

        public override void AffiliateLinkForBreakpoint(string breakpointName, XplodeRewardsLinkCallback completionHandler)
        {
            Log("AffiliateLinkForBreakpoint " + breakpointName);
            if (completionHandler != null) completionHandler(null);
        }

        public override void LoadAvailableRewards(XplodeAvailableRewardsCallback completionHandler)
        {
            Log("LoadAvailableRewards");
            if (completionHandler != null) completionHandler(new ArrayList());
        }

        public override void ConsumeReward(Xplode.XPLReward reward) { Log("ConsumeReward"); }
    }
}
