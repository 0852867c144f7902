/*
 * Declares the callback types, enums and abstract members that a platform binding of Xplode must
 * supply. These cover promotions and the promotion dock, push notifications, event logging and
 * rewards. Loading, presenting, affiliate links and reward lookups report back through the
 * delegates declared here; the Is* checks return plain bools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Talnoria
{
	public delegate void XplodeErrorCallback(string error);
	public delegate void XplodePromotionEventHandler(XplodePromotionEventType eventType, string breakpoint);
	public delegate void XplodePromotionLoadingCallback(bool isReadyToPresent, string error);
	public delegate void XplodeGenericCallback();
	public delegate void XplodeRewardsLinkCallback(string breakpointName);
	public delegate void XplodeAvailableRewardsCallback(ArrayList rewards);

	public enum XplodePromotionEventType
	{
	}

	public enum XplodePromotionDockDimensions
	{
		PromotionDockDimensionsDefault
	}

	/// <summary>
	/// The platform binding behind Xplode: one subclass per platform.
	/// </summary>
	public abstract class IXplode
	{
		public string OrganizationID { get; set; }

		/// <summary>
		/// The base only stores the organization ID and never calls completionHandler. An override
		/// that wants OrganizationID set calls base, and reporting the outcome is left to the
		/// override.
		/// </summary>
		public virtual void Initialize(string organizationID, XplodeErrorCallback completionHandler)
		{
			OrganizationID = organizationID;
		}

		public abstract XplodePromotionEventHandler PromotionEventHandler { get; set; }
		/// <summary>
		/// Write-only: the base gives no way to read the orientations back.
		/// </summary>
		public abstract ScreenOrientation[] AllowedOrientations { set; }
		public abstract bool IsInitialized();
		/// <summary>
		/// Read-only, and typed as an Exception, unlike the plain string that XplodeErrorCallback
		/// receives.
		/// </summary>
		public abstract Exception InitializationError { get; }
		public abstract bool IsCurrentDeviceSupported();

		public abstract void SetPromotionPreloadingOnLaunch(bool preload);
		public abstract void CachePromotion(string breakpoint);
		public abstract void PresentPromotion(string breakpoint, XplodePromotionLoadingCallback completionHandler, XplodeGenericCallback dismissHandler);
		public abstract void SetupPromotionDock(string breakpoint, bool isHandleOnTop, XplodePromotionDockDimensions dimensions, XplodePromotionLoadingCallback completionHandler);
		public abstract void ShowPromotionDock(bool bounce);
		public abstract void HidePromotionDock();
		public abstract void DismissPromotion();
		public abstract void RemovePromotionDock();
		public abstract bool IsPromotionCached(string breakpoint);
		public abstract bool IsPromotionOpen();
		public abstract bool IsPromotionDockVisible();

		public abstract void RegisterForPushNotifications(string senderId);
		public abstract void RegisterForPushNotifications(string deviceToken, XplodeGenericCallback completionHandler);
		public abstract void HandlePushNotificationPayload(IDictionary payload);

		public abstract void LogEvent(string eventName);
		public abstract void LogEventWithParameters(string eventName, Dictionary<string, string> parameters);

		public abstract void AffiliateLinkForBreakpoint(string breakpointName, XplodeRewardsLinkCallback completionHandler);
		public abstract void LoadAvailableRewards(XplodeAvailableRewardsCallback completionHandler);
		public abstract void ConsumeReward(Xplode.XPLReward reward);
	}
}
