/*
 * Holds a list of Unity object references set on a component.
 */
using UnityEngine;

public class SharedResourceUtil : MonoBehaviour, ILoggable
{
	public UnityEngine.Object[] References;
}
