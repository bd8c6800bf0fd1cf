/*
 * Thin MiniJSON wrappers. The parse methods cast with as, so they return null when the top-level
 * JSON is not the expected shape.
 */
using System.Collections.Generic;

public static class MiniJsonExtensions {

	public static string toJson( this Dictionary<string, object> obj )
	{
		return MiniJSON.Json.Serialize( obj );
	}
	
	
	public static List<object> listFromJson( this string json )
	{
		return MiniJSON.Json.Deserialize( json ) as List<object>;
	}
	
	
	public static Dictionary<string,object> dictionaryFromJson( this string json )
	{
		return MiniJSON.Json.Deserialize( json ) as Dictionary<string,object>;
	}

}
