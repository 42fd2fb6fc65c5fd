using System;
using System.Collections.Generic;

/// <summary>
/// Typed forms of the Enum helpers, for reading enum names sent by the server.
/// </summary>
public static class EnumUtil
{
    /// <summary>
    /// Throws for a name that is not a member of T.
    /// </summary>
    public static T Parse<T>(string value) where T : struct
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    /// <summary>
    /// A null name, or one that is not a member of T, gives the fallback.
    /// </summary>
    public static T Parse<T>(string value, T fallback) where T : struct
    {
        T result;
        return !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result) ? result : fallback;
    }

    public static IEnumerable<T> GetValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }
}
