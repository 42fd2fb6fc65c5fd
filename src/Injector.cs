using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Marks a field that the injector fills with the bound instance of the field's type.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
}

/// <summary>
/// Marks a method the injector calls once every [Inject] field of the object has been filled.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute
{
}

public interface IInjector
{
    T Get<T>(string name = null, string prefabName = null);
    object Get(Type type, string name = null, string prefabName = null);
    void Inject(object target);
}

/// <summary>
/// The game's dependency injector. Every type is bound as a single instance, made on its first Get:
/// an interface goes to the class bound to it, a MonoBehaviour gets an object of its own named
/// "_" + its type (or is taken from its prefab when a prefab name is given), and any other class is
/// constructed. Each
/// new instance has its [Inject] fields filled and its [PostConstruct] methods called.
/// </summary>
public class Injector : IInjector, ILoggable
{
    private const string GAME_OBJECT_NAME_PREFIX = "_";
    private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    private static Injector _instance;

    private readonly Dictionary<Type, Type> _bindings = new Dictionary<Type, Type>();
    private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

    public static Injector Instance
    {
        get { return _instance ?? (_instance = new Injector()); }
    }

    /// <summary>
    /// Drops every instance and binding, so the next Get makes them again.
    /// </summary>
    public static void Reset()
    {
        _instance = null;
    }

    public Injector()
    {
        _instances[typeof(Injector)] = this;
        _instances[typeof(IInjector)] = this;
    }

    /// <summary>
    /// Binds an interface (or base class) to the class that implements it.
    /// </summary>
    public void Bind<TKey, TValue>() where TValue : TKey
    {
        _bindings[typeof(TKey)] = typeof(TValue);
    }

    /// <summary>
    /// Binds a type to an instance made elsewhere; the instance is injected.
    /// </summary>
    public void Bind<TKey>(TKey instance)
    {
        _instances[typeof(TKey)] = instance;
        Inject(instance);
    }

    public T Get<T>(string name = null, string prefabName = null)
    {
        return (T)Get(typeof(T), name, prefabName);
    }

    public object Get(Type type, string name = null, string prefabName = null)
    {
        object instance;
        if (_instances.TryGetValue(type, out instance) && !IsDestroyed(instance))
        {
            return instance;
        }

        Type concrete;
        if (!_bindings.TryGetValue(type, out concrete))
        {
            concrete = type;
        }
        if (concrete != type)
        {
            instance = Get(concrete, name, prefabName);
            _instances[type] = instance;
            return instance;
        }
        if (type.IsInterface || type.IsAbstract)
        {
            this.LogError("No binding for " + type.Name);
            return null;
        }

        if (typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            instance = CreateBehaviour(type, prefabName);
        }
        else
        {
            instance = Activator.CreateInstance(type, true);
        }
        _instances[type] = instance;
        Inject(instance);
        return instance;
    }

    private static bool IsDestroyed(object instance)
    {
        UnityEngine.Object unityObject = instance as UnityEngine.Object;
        return instance is UnityEngine.Object && unityObject == null;
    }

    private Component CreateBehaviour(Type type, string prefabName)
    {
        if (!string.IsNullOrEmpty(prefabName))
        {
            // A prefab already brought in (the systems prefab loader parents them under itself)
            // is used before a new copy is made.
            UnityEngine.Object existing = UnityEngine.Object.FindObjectOfType(type);
            if (existing != null)
            {
                return (Component)existing;
            }
            UnityEngine.Object prefab = Resources.Load(prefabName);
            if (prefab != null)
            {
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
                go.name = prefabName;
                Component fromPrefab = go.GetComponent(type);
                if (fromPrefab != null)
                {
                    return fromPrefab;
                }
            }
            this.LogError("Prefab " + prefabName + " has no " + type.Name + "; adding a blank one");
        }
        return new GameObject(GAME_OBJECT_NAME_PREFIX + type.Name).AddComponent(type);
    }

    public void Inject(object target)
    {
        if (target == null)
        {
            return;
        }
        for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(FIELD_FLAGS | BindingFlags.DeclaredOnly))
            {
                if (!field.IsDefined(typeof(InjectAttribute), false))
                {
                    continue;
                }
                field.SetValue(field.IsStatic ? null : target, Get(field.FieldType));
            }
        }
        List<Type> hierarchy = new List<Type>();
        for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            hierarchy.Insert(0, type);
        }
        foreach (Type type in hierarchy)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.IsDefined(typeof(PostConstructAttribute), false))
                {
                    method.Invoke(target, null);
                }
            }
        }
    }
}

public static class InjectorExtensions
{
    /// <summary>
    /// Fills the object's [Inject] fields from the game's injector (for objects it did not make).
    /// </summary>
    public static void Inject(this object target)
    {
        Injector.Instance.Inject(target);
    }
}
