using System;
using System.Collections.Generic;

/// <summary>
/// Sorts the game's lists in ways List.Sort does not.
/// </summary>
public static class CustomSorts
{
    /// <summary>
    /// Moves the items of the second class (isSecondClass true) after the others, in place,
    /// keeping the order within each class.
    /// </summary>
    public static void TwoClassSort<T>(List<T> list, Func<T, bool> isSecondClass)
    {
        List<T> first = new List<T>();
        List<T> second = new List<T>();
        foreach (T item in list)
        {
            (isSecondClass(item) ? second : first).Add(item);
        }
        list.Clear();
        list.AddRange(first);
        list.AddRange(second);
    }
}
