/*
 * Moves a transform under a new parent, then restores its previous local position, rotation and
 * scale unchanged.
 */
using UnityEngine;

public class TransformUtil
{
	public TransformUtil()
	{
	}

	public static void Reparent(Transform parent, Transform child)
	{
		Vector3 position = child.localPosition;
		Quaternion rotation = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

}
