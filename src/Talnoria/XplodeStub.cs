/*
 * Provides an IXplode whose every member gives a fixed answer without touching any plugin. Status
 * queries and getters report an empty state: false for initialization, device support and the
 * promotion checks, and null for the event handler and initialization error. Every action method
 * and property setter throws NotImplementedException, so callers should check IsInitialized or
 * IsCurrentDeviceSupported before invoking anything else.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Talnoria
{
	/// <summary>
	/// Holds no fields, so results never depend on the order of calls.
	/// </summary>
	public class XplodeStub : IXplode
	{
		public XplodeStub()
		{
		}

		#region General

		/// <summary>
		/// Throws before the handler is used, so completionHandler is never called and
		/// IsInitialized stays false.
		/// </summary>
		public override void Initialize(string organizationID, XplodeErrorCallback completionHandler)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Reading gives null without an exception; only assigning a handler throws.
		/// </summary>
		public override XplodePromotionEventHandler PromotionEventHandler {
			get {
				return null;
			}
			set {
				throw new NotImplementedException();
			}
		}

		public override ScreenOrientation[] AllowedOrientations {
			set {
				throw new NotImplementedException();
			}
		}

		public override bool IsInitialized()
		{
			return false;
		}

		/// <summary>
		/// Null even though IsInitialized is false, so a null error alone does not mean
		/// initialization succeeded.
		/// </summary>
		public override System.Exception InitializationError {
			get {
				return null;
			}
		}

		public override bool IsCurrentDeviceSupported()
		{
			return false;
		}

		#endregion

		#region Promotion

		public override void SetPromotionPreloadingOnLaunch(bool preload)
		{
			throw new NotImplementedException();
		}

		public override void CachePromotion(string breakpoint)
		{
			throw new NotImplementedException();
		}

		public override void PresentPromotion(string breakpoint, XplodePromotionLoadingCallback completionHandler, XplodeGenericCallback dismissHandler)
		{
			throw new NotImplementedException();
		}

		public override void SetupPromotionDock(string breakpoint, bool isHandleOnTop, XplodePromotionDockDimensions dimensions, XplodePromotionLoadingCallback completionHandler)
		{
			throw new NotImplementedException();
		}
	
		public override void ShowPromotionDock(bool bounce)
		{
			throw new NotImplementedException();
		}
	
		public override void HidePromotionDock()
		{
			throw new NotImplementedException();
		}

		public override void DismissPromotion()
		{
			throw new NotImplementedException();
		}
	
		public override void RemovePromotionDock()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// These dock and overlay checks answer false, consistent with the setup and show calls
		/// above that throw before anything could appear.
		/// </summary>
		public override bool IsPromotionCached(string breakpoint)
		{
			return false;
		}
	
		public override bool IsPromotionOpen()
		{
			return false;
		}
	
		public override bool IsPromotionDockVisible()
		{
			return false;
		}

		#endregion

		#region Notifications

		public override void RegisterForPushNotifications(string senderId)
		{
			throw new NotImplementedException();
		}
		
		public override void RegisterForPushNotifications(string deviceToken, XplodeGenericCallback completionHandler)
		{
			throw new NotImplementedException();
		}
		
		public override void HandlePushNotificationPayload(IDictionary payload)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Unlike the status queries, analytics calls throw rather than doing nothing.
		/// </summary>
		public override void LogEvent(string eventName)
		{
			throw new NotImplementedException();
		}

		public override void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Rewards
		
		public override void AffiliateLinkForBreakpoint(string breakpointName, XplodeRewardsLinkCallback completionHandler)
		{
			throw new NotImplementedException();
		}
		
		public override void LoadAvailableRewards(XplodeAvailableRewardsCallback completionHandler)
		{
			throw new NotImplementedException();
		}
		
		/// <summary>
		/// Takes an Xplode.XPLReward built from a Hashtable's id, rewardIdentifier and credits
		/// entries; it throws like the other actions.
		/// </summary>
		public override void ConsumeReward(Xplode.XPLReward reward)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
