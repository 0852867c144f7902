/*
 * Writes Unity console messages through XplodeHelpers.FormatMessage at error, info and warning
 * levels; Log writes only in debug builds.
 */
using UnityEngine;

namespace Talnoria
{
	public static class XplodeDebug 
	{
		public static void Error(string message)
		{
			Debug.LogError(XplodeHelpers.FormatMessage(message));
		}

		public static void Info(string message)
		{
			Debug.Log(XplodeHelpers.FormatMessage(message));
		}

		public static void Log(string message)
		{
			// Release builds skip this message.
			if (Debug.isDebugBuild)
				Debug.Log(XplodeHelpers.FormatMessage(message));
		}

		public static void Warning(string message)
		{
			Debug.LogWarning(XplodeHelpers.FormatMessage(message));
		}
	}
}
