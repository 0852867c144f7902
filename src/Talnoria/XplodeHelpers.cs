/*
 * Formats plugin log text with a tag prefix and checks strings for null or empty.
 */
using UnityEngine;

namespace Talnoria
{
	public static class XplodeHelpers
	{
		public static string FormatMessage(string message){
			// Null or empty input yields null.
			return XplodeHelpers.IsNullOrEmpty(message) ? null : "[XPLODE] " + message;
		}
		
		public static bool IsNullOrEmpty(string value){
			return value == null || value.Length == 0;
		}
		
	}
}
