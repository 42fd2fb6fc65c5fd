using System;
using System.Collections.Generic;

/// <summary>
/// Small helpers over collections.
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Runs the action on every item with its index.
    /// </summary>
    public static void Each<T>(this IEnumerable<T> items, Action<T, int> action)
    {
        int index = 0;
        foreach (T item in items)
        {
            action(item, index++);
        }
    }

    /// <summary>
    /// Adds every item the set does not hold yet.
    /// </summary>
    public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            set.Add(item);
        }
    }

    /// <summary>
    /// True for a null or empty collection.
    /// </summary>
    public static bool IsNullOrEmpty<T>(this ICollection<T> items)
    {
        return items == null || items.Count == 0;
    }
}
