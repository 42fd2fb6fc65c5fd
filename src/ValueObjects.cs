/*
 * Provides thin wrappers that forward a progress bar's range and value, a button's click, an
 * element's enabled flag and a label's text to iGUI elements. NexusEventColorizer paints
 * components with one color shared by all its instances. It keeps the current color and the list
 * of live instances in static fields. SetColor stores a new color and repaints every registered
 * instance, and an instance that starts later paints itself with the stored color.
 */
using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Holds no copy of the numbers: every get and set goes to the wrapped progress bar, and Value is
/// not clamped to Min and Max here.
/// </summary>
public class Bar
{
    private readonly iGUIProgressBar iguiBar;

    public Bar(iGUIProgressBar progressBarElement)
    {
        this.iguiBar = progressBarElement;
    }

    public float Min
    {
        get
        {
            return this.iguiBar.min;
        }
        set
        {
            this.iguiBar.min = value;
        }
    }

    public float Max
    {
        get
        {
            return this.iguiBar.max;
        }
        set
        {
            this.iguiBar.max = value;
        }
    }

    public float Value
    {
        get
        {
            return this.iguiBar.value;
        }
        set
        {
            this.iguiBar.value = value;
        }
    }
}
public class ButtonClick
{
    private readonly iGUIButton iguiButton;

    /// <summary>
    /// Starts as an empty action so clickUpCallback can always invoke it.
    /// </summary>
    private Action buttonOnClick = delegate
    {
    };

    public ButtonClick(iGUIButton button)
    {
        this.iguiButton = button;
    }

    private void clickUpCallback(iGUIElement element)
    {
        this.buttonOnClick();
    }

    /// <summary>
    /// Setter only. A null value becomes an empty action, and each set assigns the button's
    /// clickUpCallback, replacing any callback already on that button; until the first set, this
    /// wrapper does not hook the button.
    /// </summary>
    public Action OnClick
    {
        set
        {
            this.buttonOnClick = (value ?? new Action(delegate
            {
            }));
            this.iguiButton.clickUpCallback = new iGUIEventCallback(this.clickUpCallback);
        }
    }
}

/// <summary>
/// Reads and writes the element's enabled field directly rather than calling setEnabled.
/// </summary>
public class Enabler
{
    private readonly iGUIElement iguiElement;

    public Enabler(iGUIElement element)
    {
        this.iguiElement = element;
    }

    public bool Enabled
    {
        get
        {
            return this.iguiElement.enabled;
        }
        set
        {
            this.iguiElement.enabled = value;
        }
    }
}

public class LabelText
{
    private readonly iGUIElement iguiElement;

    public LabelText(iGUIElement element)
    {
        this.iguiElement = element;
    }

    /// <summary>
    /// Goes through the element's label, so it works with any iGUIElement, not only labels.
    /// </summary>
    public string Text
    {
        get
        {
            return this.iguiElement.label.text;
        }
        set
        {
            this.iguiElement.label.text = value;
        }
    }
}

public class NexusEventColorizer : MonoBehaviour, ILoggable
{
	private delegate void SetColorForComponentDelegate(Component component, Color color);

	[SerializeField]
	public List<GameObject> ObjectsToTarget;

	/// <summary>
	/// White until the first SetColor call; shared by every instance.
	/// </summary>
	private static Color _currentNexusEventColor = Color.white;

	/// <summary>
	/// Instances join in Start and leave in OnDestroy. An instance that has not started is not
	/// repainted by SetColor, but it uses the stored color when it starts.
	/// </summary>
	private static List<NexusEventColorizer> _colorizers = new List<NexusEventColorizer>();

	private Dictionary<Type, SetColorForComponentDelegate> _componentDelegates;

	/// <summary>
	/// Built on first use. A component matches a key when its type is that type or derives from it,
	/// and the first matching key found is used.
	/// </summary>
	private Dictionary<Type, SetColorForComponentDelegate> ComponentDelegates
	{
		get
		{
			if (this._componentDelegates == null)
			{
				this._componentDelegates = new Dictionary<Type, SetColorForComponentDelegate>();
				this._componentDelegates.Add(typeof(iGUIElement), new SetColorForComponentDelegate(this.ColorizeIGUIElement));
				this._componentDelegates.Add(typeof(ParticleSystem), new SetColorForComponentDelegate(this.ColorizeParticleSystem));
				this._componentDelegates.Add(typeof(MeshRenderer), new SetColorForComponentDelegate(this.ColorizeMesh));
			}
			return this._componentDelegates;
		}
	}

	private void Start()
	{
		_colorizers.Add(this);
		ColorizeWithGlobalColor();
	}

	private void OnDestroy()
	{
		_colorizers.Remove(this);
	}

	public static void SetColor(NexusMapEventDO ev)
	{
		if (ev == null)
		{
			return;
		}
		SetColor(ev.CategoryColor);
	}

	/// <summary>
	/// A null map is ignored; a map whose NexusEvent is null reaches the overload above and is
	/// ignored there too.
	/// </summary>
	public static void SetColor(NexusMapDO map)
	{
		if (map == null)
		{
			return;
		}
		SetColor(map.NexusEvent);
	}

	/// <summary>
	/// Stores the color before repainting, so instances that start later also get it.
	/// </summary>
	private static void SetColor(Color color)
	{
		_currentNexusEventColor = color;
		foreach (NexusEventColorizer colorizer in _colorizers)
		{
			colorizer.ColorizeWithGlobalColor();
		}
	}

	private SetColorForComponentDelegate FindColorizeDelegateForComponent(Component component)
	{
		if (component == null)
		{
			return null;
		}
		foreach (Type key in ComponentDelegates.Keys)
		{
			if (key.IsAssignableFrom(component.GetType()))
			{
				return ComponentDelegates[key];
			}
		}
		return null;
	}

	/// <summary>
	/// An empty ObjectsToTarget falls back to this component's own GameObject; components with no
	/// matching delegate are dropped.
	/// </summary>
	private List<Component> GetColorizableComponents()
	{
		List<GameObject> list = new List<GameObject>(ObjectsToTarget);
		if (list.Count == 0)
		{
			list.Add(gameObject);
		}
		List<Component> list2 = new List<Component>();
		foreach (GameObject item in list)
		{
			List<Component> list3 = FindValidColorizableComponentsOnObject(item);
			foreach (Component item2 in list3)
			{
				if (FindColorizeDelegateForComponent(item2) != null)
				{
					list2.Add(item2);
				}
			}
		}
		return list2;
	}

	private List<Component> FindValidColorizableComponents()
	{
		return FindValidColorizableComponentsOnObject(gameObject);
	}

	private List<Component> FindValidColorizableComponentsOnObject(GameObject obj)
	{
		List<Component> list = new List<Component>();
		// GetComponents returns every component, Transform included; only those with a delegate
		// are kept.
		Component[] components = obj.GetComponents<Component>();
		foreach (Component component in components)
		{
			if (FindColorizeDelegateForComponent(component) != null)
			{
				list.Add(component);
			}
		}
		return list;
	}

	public void ColorizeWithGlobalColor()
	{
		Colorize(_currentNexusEventColor);
	}

	/// <summary>
	/// The delegate is looked up again for each component, since the list holds only the
	/// components.
	/// </summary>
	private void Colorize(Color color)
	{
		foreach (Component colorizableComponent in GetColorizableComponents())
		{
			SetColorForComponentDelegate setColorForComponentDelegate = FindColorizeDelegateForComponent(colorizableComponent);
			if (setColorForComponentDelegate != null)
			{
				setColorForComponentDelegate(colorizableComponent, color);
			}
		}
	}

	private void ColorizeIGUIElement(Component component, Color color)
	{
		iGUIElement iGUIElement = component as iGUIElement;
		iGUIElement.setBackgroundColor(color);
	}

	private void ColorizeParticleSystem(Component component, Color color)
	{
		ParticleSystem particleSystem = component as ParticleSystem;
		// startColor affects particles emitted from now on; particles already alive keep their
		// color.
		particleSystem.startColor = color;
	}

	/// <summary>
	/// Registered for MeshRenderer but cast to Renderer. Reading renderer.material gives this
	/// renderer its own material instance, so other renderers sharing the material keep their
	/// color. A shader with both _Color and _TintColor gets both set.
	/// </summary>
	private void ColorizeMesh(Component component, Color color)
	{
		UnityEngine.Renderer renderer = component as UnityEngine.Renderer;
		if (renderer != null && renderer.material != null)
		{
			if (renderer.material.HasProperty("_Color"))
			{
				renderer.material.color = color;
			}
			if (renderer.material.HasProperty("_TintColor"))
			{
				renderer.material.SetColor("_TintColor", color);
			}
		}
	}

	public static Color CurrentColor
	{
		get
		{
			return _currentNexusEventColor;
		}
	}

	public List<Component> GetValidColorizeTargets()
	{
		return GetColorizableComponents();
	}

	/// <summary>
	/// Lists targets, with the same own-object fallback, that carry no component of a supported
	/// type.
	/// </summary>
	public List<GameObject> GetInvalidColorizeTargets()
	{
		List<GameObject> list = new List<GameObject>();
		List<GameObject> list2 = new List<GameObject>(ObjectsToTarget);
		if (list2.Count == 0)
		{
			list2.Add(gameObject);
		}
		foreach (GameObject item in list2)
		{
			List<Component> list3 = FindValidColorizableComponentsOnObject(item);
			if (list3.Count == 0)
			{
				list.Add(item);
			}
		}
		return list;
	}

	/// <summary>
	/// Names come from Type.ToString, for example "UnityEngine.ParticleSystem".
	/// </summary>
	public List<string> GetValidColorizeTargetTypes()
	{
		List<string> list = new List<string>();
		foreach (Type key in ComponentDelegates.Keys)
		{
			list.Add(key.ToString());
		}
		return list;
	}
}
