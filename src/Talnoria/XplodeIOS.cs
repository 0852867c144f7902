/*
 * Implements the iOS side of IXplode by forwarding each call to native functions linked into the
 * app binary. Callers' managed callbacks are stored in static fields, one per kind of operation,
 * and a static proxy marked MonoPInvokeCallback is handed to native code as a function pointer;
 * when native code calls back, the proxy reads its field and invokes the stored callback. Because
 * these fields are static, a new call of the same kind replaces the handler of any earlier pending
 * one, across all instances. Dictionaries and rewards cross the boundary as JSON strings built or
 * parsed with MiniJSON, and every native call receives IntPtr.Zero as its context, which the
 * proxies ignore.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Talnoria
{

	public class XplodeIOS : IXplode
	{
		#region __Plugin_Imports

		/// <summary>
		/// "__Internal" makes P/Invoke resolve these functions from the app executable itself,
		/// which is how statically linked iOS plugins are reached; no separate library is loaded.
		/// </summary>
		private const string __DLLNAME = "__Internal";

		/// <summary>
		/// The organization ID is marshalled as a null-terminated C string, and the completion
		/// handler as a raw function pointer to a static proxy below.
		/// </summary>
		[DllImport (__DLLNAME)]
		static extern void XPLInitialize (
			[In] [MarshalAs (UnmanagedType.LPStr)] string organizationID,
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_error_callback_t completionHandler,
			IntPtr completionContext);

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.LPStr)]
		static extern string XPLGetAppHandle ();

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.LPStr)]
		static extern string XPLGetAppSecret ();

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.U1)]
		static extern bool XPLIsInitialized ();

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.LPStr)]
		static extern string XPLInitializationError ();

		[DllImport (__DLLNAME)]
		static extern void XPLSetPromotionEventHandler (
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_event_callback_t callback,
			IntPtr context);

		/// <summary>
		/// The orientation mask crosses as an unsigned 64-bit integer; AllowedOrientations builds
		/// it from ScreenOrientation values.
		/// </summary>
		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.U8)]
		static extern ulong XPLGetAllowedOrientations ();

		[DllImport (__DLLNAME)]
		static extern void XPLSetAllowedOrientations (
			[In] [MarshalAs (UnmanagedType.U8)] ulong mask);

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.U1)]
		static extern bool XPLIsCurrentDeviceSupported ();

		[DllImport (__DLLNAME)]
		static extern void XPLSetPromotionPreloadingOnLaunch (
			[In] [MarshalAs (UnmanagedType.U1)] bool preload);

		[DllImport (__DLLNAME)]
		static extern void XPLCachePromotionForBreakpoint (
			[In] [MarshalAs (UnmanagedType.LPStr)] string breakpoint);

		/// <summary>
		/// Takes two separate function pointers: one reports whether the promotion loaded, the
		/// other fires on dismissal, each with its own context argument.
		/// </summary>
		[DllImport (__DLLNAME)]
		static extern void XPLPresentPromotionForBreakpoint (
			[In] [MarshalAs (UnmanagedType.LPStr)] string breakpoint,
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_promotion_loading_callback_t completionHandler,
			IntPtr completionContext,
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_completion_callback_t dismissHandler,
			IntPtr dismissContext);


		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.U1)]
		static extern bool XPLIsPromotionCachedForBreakpoint (
			[In] [MarshalAs (UnmanagedType.LPStr)] string breakpoint);

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.U1)]
		static extern bool XPLIsPromotionOpen ();

		[DllImport (__DLLNAME)]
		[return: MarshalAs (UnmanagedType.U1)]
		static extern bool XPLIsPromotionDockVisible ();

		/// <summary>
		/// Dock dimensions cross as an unsigned 64-bit value; SetupPromotionDock converts the enum
		/// before calling.
		/// </summary>
		[DllImport (__DLLNAME)]
		static extern void XPLSetupPromotionDock (
			[In] [MarshalAs (UnmanagedType.LPStr)] string breakpoint,
			[In] [MarshalAs (UnmanagedType.U1)] bool isHandleOnTop,
			[In] [MarshalAs (UnmanagedType.U8)] ulong dimensions,
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_promotion_loading_callback_t completionHandler,
			IntPtr completionContext);

		[DllImport (__DLLNAME)]
		static extern void XPLDismissPromotion ();

		[DllImport (__DLLNAME)]
		static extern void XPLRemovePromotionDock ();

		[DllImport (__DLLNAME)]
		static extern void XPLShowPromotionDock (
			[In] [MarshalAs (UnmanagedType.U1)] bool bounce);

		[DllImport (__DLLNAME)]
		static extern void XPLHidePromotionDock ();

		[DllImport (__DLLNAME)]
		static extern void XPLRegisterForPushNotifications (
			[In] [MarshalAs (UnmanagedType.LPStr)] string token,
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_completion_callback_t completionHandler,
			IntPtr completionContext);

		[DllImport (__DLLNAME)]
		static extern void XPLHandlePushNotificationsPayload (
			[In] [MarshalAs (UnmanagedType.LPStr)] string payload);

		[DllImport (__DLLNAME)]
		static extern void XPLLogEvent (
			[In] [MarshalAs (UnmanagedType.LPStr)] string eventName);

		/// <summary>
		/// The parameters argument is a JSON object string produced by LogEventWithParameters, not
		/// a native dictionary.
		/// </summary>
		[DllImport (__DLLNAME)]
		static extern void XPLLogEventWithParameters (
			[In] [MarshalAs (UnmanagedType.LPStr)] string eventName,
			[In] [MarshalAs (UnmanagedType.LPStr)] string parameters);

		[DllImport (__DLLNAME)]
		static extern void XPLLoadAvailableRewards (
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_rewards_array_callback_t completionHandler,
			IntPtr completionContext);

		[DllImport (__DLLNAME)]
		static extern void XPLAffiliateLinkForBreakpoint (
			[In] [MarshalAs (UnmanagedType.LPStr)] string breakpointName,
			[In] [MarshalAs (UnmanagedType.FunctionPtr)] xpl_rewards_link_callback_t completionHandler,
			IntPtr completionContex);

		/// <summary>
		/// Receives the JSON object assembled by ConsumeReward.
		/// </summary>
		[DllImport (__DLLNAME)]
		static extern void XPLConsumeReward (
			[In] [MarshalAs (UnmanagedType.LPStr)] string rewardJSON);

		#endregion

		#region Plugin_Structs

		delegate void xpl_background_fetch_callback_t (UInt32 result, IntPtr context);

		/// <summary>
		/// These delegate signatures must match the native C callback types parameter for
		/// parameter, with the context pointer always last, or the marshaller will pass garbage.
		/// </summary>
		delegate void xpl_completion_callback_t (IntPtr context);

		delegate void xpl_error_callback_t (string error, IntPtr context);

		delegate void xpl_event_callback_t (XplodePromotionEventType eventType, string breakpoint, IntPtr context);

		delegate void xpl_promotion_loading_callback_t (bool isReadyToPresent, string error, IntPtr context);

		delegate void XplodeInternalAvailableRewardsCallback (string jsonArray, IntPtr context);

		delegate void xpl_rewards_array_callback_t (string jsonArray, IntPtr context);

		delegate void xpl_rewards_link_callback_t (string breakpointName, IntPtr context);

		/// <summary>
		/// Holds the handler from the latest Initialize call; it is static so the static proxy
		/// below can reach it without an instance.
		/// </summary>
		static XplodeErrorCallback PInvokeInitializeCallback;

		/// <summary>
		/// Under AOT compilation native code can only call static methods tagged with
		/// MonoPInvokeCallback, so each proxy is static and forwards to a stored managed delegate,
		/// discarding the context pointer.
		/// </summary>
		[AOT.MonoPInvokeCallback (typeof(xpl_error_callback_t))]
		static void PInvokeInitializeCallbackProxy (string error, IntPtr context)
		{
			// A null handler means the native result is silently dropped rather than raising an
			// exception.
			if (PInvokeInitializeCallback != null) {
				PInvokeInitializeCallback (error);
			}
		}

		/// <summary>
		/// Shared by the getter and setter of PromotionEventHandler, and read by the proxy on every
		/// native promotion event.
		/// </summary>
		static XplodePromotionEventHandler PInvokePromotionEventHandler;

		[AOT.MonoPInvokeCallback (typeof(xpl_event_callback_t))]
		static void PInvokePromotionEventHandlerProxy (XplodePromotionEventType eventType, string breakpoint, IntPtr context)
		{
			if (PInvokePromotionEventHandler != null) {
				PInvokePromotionEventHandler (eventType, breakpoint);
			}
		}

		/// <summary>
		/// Set on each PresentPromotion call; the loading result of an earlier, still pending
		/// presentation goes to the newest handler.
		/// </summary>
		static XplodePromotionLoadingCallback PInvokePresentPromotionCompletionCallback;

		[AOT.MonoPInvokeCallback (typeof(xpl_promotion_loading_callback_t))]
		static void PInvokePresentPromotionCompletionCallbackProxy (bool isReadyToPresent, string error, IntPtr context)
		{
			if (PInvokePresentPromotionCompletionCallback != null) {
				PInvokePresentPromotionCompletionCallback (isReadyToPresent, error);
			}
		}

		/// <summary>
		/// Set alongside the completion handler in PresentPromotion and replaced together with it.
		/// </summary>
		static XplodeGenericCallback PInvokePresentPromotionDismissCallback;

		[AOT.MonoPInvokeCallback (typeof(xpl_completion_callback_t))]
		static void PInvokePresentPromotionDismissCallbackProxy (IntPtr context)
		{
			if (PInvokePresentPromotionDismissCallback != null) {
				PInvokePresentPromotionDismissCallback ();
			}
		}

		/// <summary>
		/// Set on each SetupPromotionDock call and read when native code reports whether the dock
		/// is ready.
		/// </summary>
		static XplodePromotionLoadingCallback PInvokeSetupDockCompletionCallback;

		[AOT.MonoPInvokeCallback (typeof(xpl_promotion_loading_callback_t))]
		static void PInvokeSetupDockCompletionCallbackProxy (bool isReadyToPresent, string error, IntPtr context)
		{
			if (PInvokeSetupDockCompletionCallback != null) {
				PInvokeSetupDockCompletionCallback (isReadyToPresent, error);
			}
		}

		/// <summary>
		/// Set by the token-taking RegisterForPushNotifications overload and invoked once native
		/// code finishes the registration.
		/// </summary>
		static XplodeGenericCallback PInvokeRegisterForPushNotificationsCallback;

		[AOT.MonoPInvokeCallback (typeof(xpl_completion_callback_t))]
		static void PInvokeRegisterForPushNotificationsCallbackProxy (IntPtr context)
		{
			if (PInvokeRegisterForPushNotificationsCallback != null) {
				PInvokeRegisterForPushNotificationsCallback ();
			}
		}

		/// <summary>
		/// Set by AffiliateLinkForBreakpoint; the proxy passes only the string native code returns.
		/// </summary>
		static XplodeRewardsLinkCallback PInvokeRewardsLinkCallback;

		[AOT.MonoPInvokeCallback (typeof(xpl_rewards_link_callback_t))]
		static void PInvokeRewardsLinkCallbackProxy (string breakpointName, IntPtr context)
		{
			if (PInvokeRewardsLinkCallback != null) {
				PInvokeRewardsLinkCallback (breakpointName);
			}
		}

		static XplodeInternalAvailableRewardsCallback PInvokeXplodeInternalAvailableRewardsCallback;

		/// <summary>
		/// Parses the native result as a JSON object whose "rewards" key holds an array of reward
		/// objects, wraps each in an XPLReward and hands the list to the caller's handler. For
		/// example, {"rewards":[{...},{...}]} yields an ArrayList of two XPLReward items.
		/// </summary>
		[AOT.MonoPInvokeCallback (typeof(xpl_rewards_array_callback_t))]
		static void PInvokeXplodeInternalAvailableRewardsCallbackProxy (string jsonArray, IntPtr context)
		{
			Hashtable jsonRewards = MiniJSON.jsonDecode (jsonArray) as Hashtable;
			ArrayList rewards = new ArrayList ();
			foreach (Hashtable jsonReward in jsonRewards ["rewards"] as ArrayList) {
				Xplode.XPLReward xplReward = new Xplode.XPLReward (jsonReward);
				rewards.Add (xplReward);
			}
			PInvokeXplodeAvailableRewardsCallback (rewards);
		}

		/// <summary>
		/// Set by LoadAvailableRewards and invoked by the parsing proxy above once the list is
		/// built.
		/// </summary>
		static XplodeAvailableRewardsCallback PInvokeXplodeAvailableRewardsCallback;


		static void PInvokeXplodeAvailableRewardsCallbackProxy (ArrayList
			rewards)
		{
			Debug.LogError ("External Callback");
		}

		#endregion
		#region Unity_Proxy_Methods

		/// <summary>
		/// The native call reads the OrganizationID property rather than the parameter, so
		/// base.Initialize must run first for the value it stores to be what native code receives.
		/// </summary>
		public override void Initialize (string organizationID, XplodeErrorCallback completionHandler)
		{
			base.Initialize (organizationID, completionHandler);
			// The handler is stored before calling native code so that a callback arriving during
			// XPLInitialize still finds it.
			PInvokeInitializeCallback = completionHandler;
			XPLInitialize (OrganizationID, new xpl_error_callback_t (PInvokeInitializeCallbackProxy), IntPtr.Zero);
		}

		// Returns: The PromotionEventHandler

		public override XplodePromotionEventHandler PromotionEventHandler {
			get {
				// Returns the stored managed delegate; the native side is not queried.
				return PInvokePromotionEventHandler;
			}
			set {
				PInvokePromotionEventHandler = value;
				// Every assignment re-registers the proxy with native code, including assignment
				// of null; with null the proxy stays registered but drops each event.
				XPLSetPromotionEventHandler (new xpl_event_callback_t (PInvokePromotionEventHandlerProxy), IntPtr.Zero);
			}
		}

		// Returns: True if the SDK is initialized, false otherwise

		public override bool IsInitialized ()
		{
			return XPLIsInitialized ();
		}

		// Returns: The InitializationError

		public override Exception InitializationError {
			get {
				// Null when the native side reports no error; otherwise a new Exception wrapping
				// its message, built on each read.
				string error = XPLInitializationError ();
				// Any non-empty native error string becomes a new Exception on every read, so two
				// reads never return the same object.
				return string.IsNullOrEmpty (error) ? null : new Exception (error);
			}
		}

		// Returns: True if the current device is supported by Xplode, false otherwise

		public override bool IsCurrentDeviceSupported ()
		{
			return (XPLIsCurrentDeviceSupported ());
		}

		// Sets whether the promotions should be preloaded when the app is initialized.

		public override void SetPromotionPreloadingOnLaunch (bool preload)
		{
			XPLSetPromotionPreloadingOnLaunch (preload);
		}

		// Downloads a promotion for a breakpoint

		public override void CachePromotion (string breakpoint)
		{
			XPLCachePromotionForBreakpoint (breakpoint);
		}

		// Opens a promotion for a breakpoint

		public override void PresentPromotion (string breakpoint, XplodePromotionLoadingCallback completionHandler, XplodeGenericCallback dismissHandler)
		{
			// Both handlers are stored before the native call, which receives the two proxies, not
			// the caller's delegates.
			PInvokePresentPromotionCompletionCallback = completionHandler;
			PInvokePresentPromotionDismissCallback = dismissHandler;
			XPLPresentPromotionForBreakpoint (breakpoint, new xpl_promotion_loading_callback_t (PInvokePresentPromotionCompletionCallbackProxy), IntPtr.Zero, new xpl_completion_callback_t (PInvokePresentPromotionDismissCallbackProxy), IntPtr.Zero);
		}

		// Sets up a promotion dock for a breakpoint

		public override void SetupPromotionDock (string breakpoint, bool isHandleOnTop, XplodePromotionDockDimensions dimensions, XplodePromotionLoadingCallback completionHandler)
		{
			PInvokeSetupDockCompletionCallback = completionHandler;
			// The dimensions enum is cast to uint and then widened to the unsigned 64-bit
			// parameter of the native function.
			XPLSetupPromotionDock (breakpoint, isHandleOnTop, (uint)dimensions, new xpl_promotion_loading_callback_t (PInvokeSetupDockCompletionCallbackProxy), IntPtr.Zero);
		}

		// Shows the promotion dock

		public override void ShowPromotionDock (bool bounce)
		{
			XPLShowPromotionDock (bounce);
		}

		// Hides the promotion dock

		public override void HidePromotionDock ()
		{
			XPLHidePromotionDock ();
		}

		// Dismisses the promotion, if open

		public override void DismissPromotion ()
		{
			XPLDismissPromotion ();
		}

		// Removes the promotion dock

		public override void RemovePromotionDock ()
		{
			XPLRemovePromotionDock ();
		}

		// Returns true if a promotion is cached for a breakpoint, false otherwise

		public override bool IsPromotionCached (string breakpoint)
		{
			return XPLIsPromotionCachedForBreakpoint (breakpoint);
		}

		// Returns true if a promotion is currently open, false otherwise

		public override bool IsPromotionOpen ()
		{
			return XPLIsPromotionOpen ();
		}

		// Returns true if a promotion dock is currently visible, false otherwise

		public override bool IsPromotionDockVisible ()
		{
			return XPLIsPromotionDockVisible ();
		}

		// Sets which orientations to auto-rotate when displaying promotions or allow the user to rotate

		public override ScreenOrientation[] AllowedOrientations {
			set {
				// Each orientation sets one bit: LandscapeLeft bit 3, LandscapeRight bit 4,
				// Portrait bit 1, PortraitUpsideDown bit 2; any other value adds nothing. For {
				// Portrait, LandscapeLeft } the mask is 2 | 8 = 10, and an empty array sends 0.
				ulong mask = 0;
				foreach (ScreenOrientation orientation in value) {
					if (orientation == ScreenOrientation.LandscapeLeft)
						mask |= 1 << 3;
					else if (orientation == ScreenOrientation.LandscapeRight)
						mask |= 1 << 4;
					else if (orientation == ScreenOrientation.Portrait)
						mask |= 1 << 1;
					if (orientation == ScreenOrientation.PortraitUpsideDown)
						mask |= 1 << 2;
				}
				// The native setting is replaced wholesale by this mask; there is no getter, so
				// the value cannot be read back through this property.
				XPLSetAllowedOrientations (mask);
			}
		}

		// Registers for push notifications on Android.

		public override void RegisterForPushNotifications (string senderId)
		{
			// This overload sends nothing to native code and only logs an error; the overload
			// taking a device token and handler is the one that registers.
			Debug.LogError ("This is the Android push registration method. In order to have push notifications enabled on iOS, call Xplode.RegisterForPushNotifications(deviceToken, completionHandler).");
		}

		// Sends a push token to the Xplode backend

		public override void RegisterForPushNotifications (string deviceToken, XplodeGenericCallback completionHandler)
		{
			// The completion handler replaces any earlier pending registration handler before the
			// token is sent.
			PInvokeRegisterForPushNotificationsCallback = completionHandler;
			XPLRegisterForPushNotifications (deviceToken, new xpl_completion_callback_t (PInvokeRegisterForPushNotificationsCallbackProxy), IntPtr.Zero);
		}

		// Passes a remote notification to the SDK to check whether it an Xplode notification, and should be handled

		public override void HandlePushNotificationPayload (IDictionary payload)
		{
			// The payload dictionary is flattened to one JSON string because the native function
			// accepts only a C string.
			string json = MiniJSON.jsonEncode (payload);
			XPLHandlePushNotificationsPayload (json);
		}

		// Logs an analytics event

		public override void LogEvent (string eventName)
		{
			XPLLogEvent (eventName);
		}

		// Logs an analytics event with additional metadata

		public override void LogEventWithParameters (string eventName, Dictionary<string, string> parameters)
		{
			// The parameter dictionary is encoded as a JSON object of string keys and values
			// before being passed with the event name.
			string json = MiniJSON.jsonEncode (parameters);
			XPLLogEventWithParameters (eventName, json);
		}

		/// <summary>
		/// The link is delivered through PInvokeRewardsLinkCallbackProxy; a second call before the
		/// first completes redirects both results to the newer handler.
		/// </summary>
		public override void AffiliateLinkForBreakpoint (string breakpointName, XplodeRewardsLinkCallback completionHandler)
		{
			PInvokeRewardsLinkCallback = completionHandler;
			XPLAffiliateLinkForBreakpoint (breakpointName, new xpl_rewards_link_callback_t (PInvokeRewardsLinkCallbackProxy), IntPtr.Zero);
		}

		public override void LoadAvailableRewards (XplodeAvailableRewardsCallback completionHandler)
		{
			PInvokeXplodeAvailableRewardsCallback = completionHandler;
			// The caller's handler never reaches native code; native code calls the parsing proxy,
			// which converts the JSON into XPLReward objects first.
			XPLLoadAvailableRewards (new xpl_rewards_array_callback_t (PInvokeXplodeInternalAvailableRewardsCallbackProxy), IntPtr.Zero);
		}

		public override void ConsumeReward (Xplode.XPLReward reward)
		{
			// Builds the JSON object the native side consumes: "id" from internalIdentifier and
			// "rewardIdentifier" from identifier, each left out when null, and "credits" always
			// present. For internalIdentifier "a1", identifier null and value 5, the result is
			// {"id":"a1","credits":5}.
			Hashtable json = new Hashtable ();
			if (reward.internalIdentifier != null) {
				json ["id"] = reward.internalIdentifier;
			}
			if (reward.identifier != null) {
				json ["rewardIdentifier"] = reward.identifier;
			}
			json ["credits"] = reward.value;
			
			string consumeJSONString = MiniJSON.jsonEncode (json);

			XPLConsumeReward (consumeJSONString);
		}
		#endregion
	}
}
