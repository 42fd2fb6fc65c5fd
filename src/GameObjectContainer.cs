/*
 * Holds inspector-assigned object references for other code to read; Start does nothing.
 */
using UnityEngine;

public class GameObjectContainer : MonoBehaviour
{
    public GameObject[] relevantObjects;
    public GameObject singleObject;
	void Start ()
	{
	}
}
