using System.Collections.Generic;

public static class DictionaryExtensions
{
	/// <summary>
	/// Copies every entry of other into this dictionary; an entry of other wins over one with the
	/// same key.
	/// </summary>
	public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Dictionary<TKey, TValue> other)
	{
		foreach (KeyValuePair<TKey, TValue> entry in other)
		{
			dictionary[entry.Key] = entry.Value;
		}
	}
}
