// Stand-in for the JsonFx.Json library's JsonReader and JsonWriter: they read and write JSON for
// real, handing on to System.Text.Json. Only the calls the project makes.
using System.Text.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		private static readonly JsonSerializerOptions options=new JsonSerializerOptions{IncludeFields=true};

		/// <summary>Reads a value of type T; empty text gives default(T), as JsonFx does.</summary>
		public static T Deserialize<T>(string value)
		{
			if(string.IsNullOrWhiteSpace(value))
			{
				return default(T);
			}
			return JsonSerializer.Deserialize<T>(value,options);
		}
	}

	public static class JsonWriter
	{
		private static readonly JsonSerializerOptions options=new JsonSerializerOptions{IncludeFields=true};

		public static string Serialize(object value)
		{
			if(value==null)
			{
				return "null";
			}
			return JsonSerializer.Serialize(value,value.GetType(),options);
		}
	}
}
