/*
 * Extension methods that send Hashtable and string-keyed dictionary encoding, and string decoding,
 * through MiniJSON, casting decoded results to the expected collection type.
 */
using System.Collections;
using System.Collections.Generic;


namespace Talnoria
{
	public static class MiniJsonExtensions
	{

		public static string toJson( this Hashtable obj )
		{
			return MiniJSON.jsonEncode( obj );
		}
		
		
		public static string toJson( this Dictionary<string,string> obj )
		{
			return MiniJSON.jsonEncode( obj );
		}
		
		
		/// <summary>
		/// Yields null when the decoded root is not an ArrayList.
		/// </summary>
		public static ArrayList arrayListFromJson( this string json )
		{
			return MiniJSON.jsonDecode( json ) as ArrayList;
		}
		
		
		public static Hashtable hashtableFromJson( this string json )
		{
			return MiniJSON.jsonDecode( json ) as Hashtable;
		}
		
	}
}
