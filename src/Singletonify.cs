using UnityEngine;

public class Singletonify
{
    #region Static Constants 
    private const string SYSTEMS_GAME_OBJECT_NAME = "_Systems";
    private const string GAME_OBJECT_NAME_PREFIX = "_"; 
    #endregion

    /// <summary>
    /// This method will check to see that the specified instance is set, if it isn't then it will create a game
    /// object or grab the existing game object and set the instance
    /// </summary>
    /// <param name="instance">The instance to check and set</param>
    /// <param name="gameObjectName">The name of the game object to look for or create</param>
    /// <param name="hide">Should the game object have the hide feature set [not show in inspector]?</param>
    /// <typeparam name="T">This should be the type specified in the instance variable</typeparam>
    /// <returns>The filled in instance</returns>
    public static T Instance<T>(T instance, string gameObjectName, bool hide = false, bool dontDestroy = false) where T : MonoBehaviour
    {
        // Unity's overloaded != applies here through the MonoBehaviour constraint, so a destroyed
        // instance counts as missing and is rebuilt.
        if (instance != null)
        {
            return instance;
        }

        // GameObject.Find matches by name and finds active objects only. Every singleton using the
        // same name shares one object.
        GameObject gameObject = GameObject.Find(gameObjectName);

        if (gameObject == null)
        {
            // The hide flag is applied only when the object is created. An object found by name
            // keeps its own flags.
            gameObject = hide ? new GameObject(gameObjectName) { hideFlags = HideFlags.HideInHierarchy } : new GameObject(gameObjectName);
        }

        // A systems object is kept when scenes change, unless the caller asks otherwise.
        if (dontDestroy)
        {
            Object.DontDestroyOnLoad(gameObject);
        }

        T component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }

        // This assigns only the local parameter, so callers must store the returned value
        // themselves.
        instance = component;

        return instance;
    }

    /// <summary>
    /// This method will check to see that the specified instance is set, if it isn't then it will create a game
    /// object or grab the existing game object and set the instance, to give it a specific name use the Instance(string) overload
    /// </summary>
    /// <param name="instance">The instance to check and set</param>
    /// <param name="hide">Should the game object have the hide feature set [not show in inspector]?</param>
    /// <typeparam name="T">This should be the type specified in the instance variable</typeparam>
    /// <returns>The filled in instance</returns>
    public static T Instance<T>(T instance, bool hide = false) where T : MonoBehaviour
    {
        // The object name is "_" plus the full type name, for example "_LogToServer".
        return Instance(instance, GAME_OBJECT_NAME_PREFIX + typeof(T), hide);
    }

    /// <summary>
    /// This method will check to see that the specified instance is set, if it isn't then it will create a 
    /// "_Systems" game object to mount systems designed to always be there.
    /// </summary>
    /// <param name="instance">The instance to check and set</param>
    /// <param name="hide">Should the game object have the hide feature set [not show in inspector]?</param>
    /// <typeparam name="T">This should be the type specified in the instance variable</typeparam>
    /// <returns>The filled in instance</returns>
    public static T Systems<T>(T instance, bool hide = false, bool dontDestroy = true) where T : MonoBehaviour
    {
        // All Systems singletons share one "_Systems" object, with at most one component of each
        // type.
        return Instance(instance, SYSTEMS_GAME_OBJECT_NAME, hide, dontDestroy);
    }
}
