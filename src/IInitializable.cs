using System;


/// <summary>
/// Used for fully asynchronous/data driven initiailization. Sometimes helpful to automatically load core game data before after an ebisu login. Can be used multiple times for a single service.
/// </summary>
public interface IInitializable
{
    /// <summary>
    /// Initializes, with an optional delegate for when it's done.
    /// </summary>
    void Initialize(Action initializedCallback = null);
}
