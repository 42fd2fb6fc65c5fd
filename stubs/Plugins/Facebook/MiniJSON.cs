// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON.Json): parses JSON for real, handing
// on to System.Text.Json, into the shapes MiniJSON gives: Dictionary<string, object>,
// List<object>, string, long, double, bool and null. Invalid text gives null, as MiniJSON does.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if(json==null)
			{
				return null;
			}
			try
			{
				using(JsonDocument document=JsonDocument.Parse(json))
				{
					return toObject(document.RootElement);
				}
			}
			catch(JsonException)
			{
				return null;
			}
		}

		private static object toObject(JsonElement element)
		{
			switch(element.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string,object> dict=new Dictionary<string,object>();
				foreach(JsonProperty property in element.EnumerateObject())
				{
					dict[property.Name]=toObject(property.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list=new List<object>();
				foreach(JsonElement item in element.EnumerateArray())
				{
					list.Add(toObject(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long number;
				if(element.TryGetInt64(out number))
				{
					return number;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
