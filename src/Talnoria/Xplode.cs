using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Talnoria
{
	/// <summary>
	/// This class wraps around the Android Xplode plugin.
	/// </summary>
	public static class Xplode
	{
		/// <summary>
		/// One shared instance for the whole app, created on first use of this class; every static
		/// member forwards to it.
		/// </summary>
		static readonly XplodeAndroid xplode = new XplodeAndroid();

		public class XPLReward
		{
			public readonly string internalIdentifier;
			public readonly string identifier;
			public readonly double value;
			/// <summary>
			/// Missing keys leave fields at their defaults: null identifiers and a value of 0.
			/// </summary>
			public XPLReward(Hashtable jsonObject)
			{
				if (jsonObject.ContainsKey("id"))
					internalIdentifier = jsonObject["id"] as string;

				if (jsonObject.ContainsKey("rewardIdentifier"))
					identifier = jsonObject["rewardIdentifier"] as string;

				if (jsonObject.ContainsKey("credits"))
					value = (double)jsonObject["credits"];
			}

			/// <summary>
			/// Forwards to the shared instance, which receives this reward object as it stands.
			/// </summary>
			public void ConsumeReward()
			{
				Xplode.xplode.ConsumeReward(this);
			}
		}

		#region General

		/// <summary>
		/// Initializes Xplode with the specified organization secret and completion handler.
		/// </summary>
		/// <param name="organizationSecret">Organization's secret to pair with Xplode.</param>
		/// <param name="completionHandler">Completion handler to call once Xplode is initialized, or in case of error.</param>
		public static void Initialize(string organizationSecret, XplodeErrorCallback completionHandler)
		{
			// The ID is stored on the instance before initialization starts, so it is already set
			// if the call reports back during Initialize.
			xplode.OrganizationID = organizationSecret;
			xplode.Initialize(organizationSecret, completionHandler);
		}

		/// <summary>
		/// Determines whether Xplode has been initialized properly.
		/// </summary>
		/// <returns><c>true</c> if Xplode has already been initialized; otherwise, <c>false</c>.</returns>
		public static bool IsInitialized()
		{
			return xplode .IsInitialized();
		}

		/// <summary>
		/// Returns an System.Exception in case the initialization failed.
		/// </summary>
		/// <description>This is a read-only variable.</description>
		public static Exception InitializationError { 
			get {
				return xplode.InitializationError;
			}
		}

		/// <summary>
		/// Determines if current device supports Xplode and promotions.
		/// </summary>
		/// <returns><c>true</c> if current device is supported; otherwise, <c>false</c>.</returns>
		public static bool IsCurrentDeviceSupported()
		{
			return xplode.IsCurrentDeviceSupported();
		}
		
		/// <summary>
		/// Event handler for all promotion events.
		/// </summary>
		public static XplodePromotionEventHandler PromotionEventHandler {
			get {
				return xplode.PromotionEventHandler;
			}
			set {
				xplode.PromotionEventHandler = value;
			}
		}

		/// <summary>
		/// Sets the allowed screen orientations.
		/// </summary>
		/// <value>See UnityEngine.ScreenOrientation.</value>
		public static ScreenOrientation[] AllowedOrientations {
			set {
				xplode.AllowedOrientations = value;
			}
		}

		#endregion

		#region Promotion

		/// <summary>
		/// Either enables or disables promotion preloading when Xplode is initialized.
		/// </summary>
		/// <param name="preload"><c>true</c> to preload promotion on launch, <c>false</c> otherwise.</param>
		public static void SetPromotionPreloadingOnLaunch(bool preload)
		{
			xplode.SetPromotionPreloadingOnLaunch(preload);
		}

		/// <summary>
		/// Caches the promotion mapped to the specified breakpoint.
		/// </summary>
		/// <param name="breakpoint"><description>Name of the breakpoint for the promotion to be cached.</description></param>
		public static void CachePromotion(string breakpoint)
		{
			xplode.CachePromotion(breakpoint);
		}

		/// <summary>
		/// Creates &amp; shows a promotion overlay that is mapped to the specified breakpoint.
		/// </summary>
		/// <param name="breakpoint">Name of the breakpoint</param>
		/// <param name="completionHandler">Called when the loading succeeds, or fails.</param>
		public static void PresentPromotion(string breakpoint, XplodePromotionLoadingCallback completionHandler)
		{
			// Passing null as the dismiss handler means no dismissal notification is delivered for
			// this overload.
			xplode.PresentPromotion(breakpoint,completionHandler,null);		
		}

		/// <summary>
		/// Creates &amp; shows a promotion overlay that is mapped to the specified breakpoint.
		/// </summary>
		/// <param name="breakpoint">Name of the breakpoint</param>
		/// <param name="completionHandler">Called when the loading succeeds, or fails.</param>
		/// <param name="dismissHandler">Called when the promotion is dismissed.</param>
		public static void PresentPromotion(string breakpoint, XplodePromotionLoadingCallback completionHandler, XplodeGenericCallback dismissHandler)
		{
			xplode.PresentPromotion(breakpoint,completionHandler,dismissHandler);		
		}

		/// <summary>
		/// Determines whether a promotion laid for the specified breakpoint is cached.
		/// </summary>
		/// <returns><c>true</c> if a promotion is cached; otherwise, <c>false</c>.</returns>
		/// <param name="breakpoint">Breakpoint.</param>
		public static bool IsPromotionCached(string breakpoint)
		{
			return xplode.IsPromotionCached(breakpoint);
		}
		
		/// <summary>
		/// Determines whether a promotion is currently presented on screen.
		/// </summary>
		/// <returns><c>true</c> if this instance is promotion open; otherwise, <c>false</c>.</returns>
		public static bool IsPromotionOpen()
		{
			return xplode.IsPromotionOpen();
		}
		
		/// <summary>
		/// Determines whether a promotion dock visible.
		/// </summary>
		/// <returns><c>true</c> if this instance is promotion dock visible; otherwise, <c>false</c>.</returns>
		public static bool IsPromotionDockVisible()
		{
			return xplode.IsPromotionDockVisible();
		}

		/// <summary>
		/// Setups a promotion dock that is mapped to the specified breakpoint, with default dimensions.
		/// </summary>
		/// <param name="breakpoint">Name of the breakpoint</param>
		/// <param name="isDockedOnTop">True, if the dock is shown on the top of the screen.</param>
		public static void SetupPromotionDock(string breakpoint,bool isDockedOnTop)
		{
			// Uses default dimensions and no completion handler, so load success or failure is not
			// reported.
			SetupPromotionDock(breakpoint,isDockedOnTop,XplodePromotionDockDimensions.PromotionDockDimensionsDefault,null);
		}


		/// <summary>
		/// Setups a promotion dock that is mapped to the specified breakpoint.
		/// </summary>
		/// <param name="breakpoint">Name of the breakpoint</param>
		/// <param name="isDockedOnTop">True, if the dock is shown on the top of the screen.</param>
		public static void SetupPromotionDock(string breakpoint,bool isDockedOnTop,XplodePromotionDockDimensions dimensions,XplodePromotionLoadingCallback completionHandler)
		{
			xplode.SetupPromotionDock(breakpoint,isDockedOnTop,dimensions,completionHandler);		
		}
		
		/// <summary>
		/// Shows the promotion dock.
		/// </summary>
		/// <param name="bounce">Whether the dock bounces when shown.</param>
		public static void ShowPromotionDock(bool bounce)
		{
			xplode.ShowPromotionDock(bounce);
		}

		/// <summary>
		/// Hides the promotion dock.
		/// </summary>
		public static void HidePromotionDock()
		{
			xplode.HidePromotionDock();
		}

		/// <summary>
		/// Dismisses the current displayed promotion.
		/// </summary>
		public static void DismissPromotion()
		{
			xplode.DismissPromotion();
		}
		

		/// <summary>
		/// Destroys the promotion dock currently displayed.
		/// </summary>
		public static void RemovePromotionDock()
		{
			xplode.RemovePromotionDock();
		}

		#endregion

		#region Notifications

		/// <summary>
		/// Registers the app for push notifications.
		/// </summary>
		/// <param name="projectNumber">Project number.</param>
		public static void RegisterForPushNotifications(string projectNumber)
		{
			// Registration with a project number passes no completion handler; use the token
			// overload to learn when registration ends.
			xplode.RegisterForPushNotifications(projectNumber);
		}

		/// <summary>
		/// Registers the app for push notifications.
		/// </summary>
		/// <param name="deviceToken">Device token to register.</param>
		/// <param name="completionHandler">Completion handler to be called when the registration is done.</param>
		public static void RegisterForPushNotifications(string deviceToken, XplodeGenericCallback completionHandler)
		{
			xplode.RegisterForPushNotifications(deviceToken,completionHandler);
		}

		/// <summary>
		/// Notify the Xplode SDK that the app has been opened from a push notification.
		/// </summary>
		/// <param name="payload">User-supplied bundle associated with the push.</param>
		public static void HandlePushNotificationPayload(IDictionary payload)
		{
			// Hand over the payload from the push that opened the app, so the SDK can act on it.
			xplode.HandlePushNotificationPayload(payload);
		}

		#endregion

		#region Analytics

		/// <summary>
		/// Logs the event.
		/// </summary>
		/// <param name="name">Name.</param>
		public static void LogEvent(string name)
		{
			xplode.LogEvent(name);
		}


		/// <summary>
		/// Logs the event with parameters.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="parameters">Parameters.</param>
		public static void LogEventWithParameters(string name, Dictionary<string,string> parameters)
		{
			xplode.LogEventWithParameters(name,parameters);
		}

		#endregion

		#region Rewards

		/// <summary>
		/// Retrieve the link for an (offer wall) affiliate breakpoint.
		/// </summary>
		/// <param name="breakpointName">(Offer Wall) Breakpoint name.</param>
		public static void AffiliateLinkForBreakpoint(string breakpointName, XplodeRewardsLinkCallback completionHandler)
		{	
			xplode.AffiliateLinkForBreakpoint(breakpointName,completionHandler);
		}

		/// <summary>
		/// Retrieve the list of available rewards for the current user.
		/// </summary>
		public static void LoadAvailableRewards(XplodeAvailableRewardsCallback completionHandler)
		{
			// No consume method is exposed here; rewards from the callback are consumed through
			// XPLReward.ConsumeReward.
			xplode.LoadAvailableRewards(completionHandler);
		}

		#endregion
	}
}
