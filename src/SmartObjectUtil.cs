/*
 * Creates list items in an iGUI container and keeps their order through numeric name prefixes such
 * as "3-Row", which GetSortPrefix reads back. PushListItemSilent does the work: it instantiates a
 * prefab or takes a ready object, updates its fonts, parents it to the container, checks it
 * carries the requested Elements component, and names it by position. PushListItem adds a
 * container refreshRect, and RefreshRectAfterOneFrame defers that refresh by one frame. When
 * _profileTracking is on, each stage is timed through Profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using iGUI;
using Protos;
using UnityEngine;

public class SmartObjectUtil
{
	/// <summary>
	/// Negative sentinels for insertIdx, kept apart from the 1-based positions written into name
	/// prefixes.
	/// </summary>
	public const int INSERT_AT_HEAD = -1;
	public const int INSERT_AT_TAIL = -2;
	/// <summary>
	/// Matches one or more leading "digits-" groups, so "2-5-Row" matches "2-5-" as a whole.
	/// </summary>
	public static Regex _prefixRegex = new Regex(@"^(\d+-)+");
	public static bool _profileTracking = false;

	public static TElements PushListItem<TElements>(iGUIElement containerElement, UnityEngine.Object listItemPrefab, bool refresh = true) where TElements : Elements
	{
		// The silent push does all the work; only the container layout refresh is added here, and
		// it is skipped when the push returns null too.
		TElements ret = PushListItemSilent<TElements>(containerElement, listItemPrefab);

		if (refresh)
		{
			if (_profileTracking)
				Profile.StartProfile("SmartObjectUtil::PushListItem refreshRect");
			containerElement.refreshRect();
			if (_profileTracking)
				Profile.EndProfile("SmartObjectUtil::PushListItem refreshRect");
		}

		return ret;
	}

	public static TElements PushListItemWithAllocatedElement<TElements>(iGUIElement containerElement, GameObject instancedObject=null, int insertIdx=INSERT_AT_TAIL) where TElements : Elements
	{
		return PushListItemSilent<TElements>(containerElement, null, instancedObject, insertIdx);
	}

	// The form that names how the container aligns the new element; the element goes at the tail.
	public static TElements PushListItemWithAllocatedElement<TElements>(iGUIElement containerElement, GameObject instancedObject, iGUIPushElementMode pushMode) where TElements : Elements
	{
		return PushListItemWithAllocatedElement<TElements>(containerElement, instancedObject);
	}

	public static TElements PushListItemSilent<TElements>(iGUIElement containerElement, UnityEngine.Object listItemPrefab, GameObject instancedObject=null, int insertIdx=INSERT_AT_TAIL) where TElements : Elements
	{
		// Instantiate the new gameobject (or use the passed in instanced object) and parent it to the container element's gameobject

		if (_profileTracking)
			Profile.StartProfile("SmartObjectUtil::PushListItemSilent Instantiate");
		// A passed-in instance takes precedence, so listItemPrefab is only used when
		// instancedObject is null.
		var newObj = instancedObject == null ? (GameObject) GameObject.Instantiate(listItemPrefab) : instancedObject;
		if (_profileTracking)
			Profile.EndProfile("SmartObjectUtil::PushListItemSilent Instantiate");

		if (_profileTracking)
			Profile.StartProfile("SmartObjectUtil::PushListItemSilent UpdateFontsInElement");
		LocalizationManager.UpdateFontsInElement(newObj.GetComponent<iGUIElement>());
		if (_profileTracking)
			Profile.EndProfile("SmartObjectUtil::PushListItemSilent UpdateFontsInElement");

		if (_profileTracking)
			Profile.StartProfile("SmartObjectUtil::PushListItemSilent Other");
		if (containerElement != null)
		{
			newObj.transform.parent = containerElement.gameObject.transform;
		}

		// On a missing component the new object is destroyed and null returned, so callers must
		// check the result.
		var ret = newObj.GetComponent<TElements>();
		if (ret == null)
		{
			UnityEngine.Object.Destroy(newObj);

			Log.Warning("Inserted SmartObject into iGUI container, but it did not have an Elements file of type " + typeof(TElements));
			if (_profileTracking)
				Profile.EndProfile("SmartObjectUtil::PushListItemSilent Other");
			return null;
		}

		if (instancedObject != null)
			newObj.name = _prefixRegex.Replace(newObj.name, string.Empty);
		
		if (insertIdx == INSERT_AT_TAIL)
		{
			// The object is already parented, so childCount includes it: with three existing
			// children the new one becomes "4-Name". With no container there is no parent and no
			// prefix.
			if (newObj.transform.parent != null)
				newObj.name = newObj.transform.parent.childCount + "-" + newObj.name;
		}
		else
		{
			if (insertIdx == INSERT_AT_HEAD)
				insertIdx = 1;

			// When inserting in the middle, we need to renumber the ones before it
			foreach (var child in containerElement.allItems)
			{
				if (child == instancedObject)
					continue;
				// Children with no prefix are left alone. A stacked prefix such as "2-5-" trims to
				// "2-5", which int.Parse rejects; the catch below logs it and moves on.
				string prefix = _prefixRegex.Match(child.name).Value.TrimEnd('-');
				if (string.IsNullOrEmpty(prefix))
					continue;
				try
				{
					var childIdx = int.Parse(prefix);
					// Every child at or after the insertion point moves down one: inserting at 2
					// among "1-A", "2-B", "3-C" gives "1-A", "3-B", "4-C", and the new item
					// becomes "2-X".
					if (childIdx >= insertIdx)
					{
						childIdx++;
						child.name = _prefixRegex.Replace(child.name, childIdx + "-");
					}
				}
				catch (Exception e)
				{
					Log.Exception(e);
				}
			}

			// Insert new item at the appropriate index
			newObj.name = insertIdx + "-" + newObj.name;
		}
		
		if (_profileTracking)
			Profile.EndProfile("SmartObjectUtil::PushListItemSilent Other");
		return ret;
	}

	public static void RefreshRectAfterOneFrame(iGUIElement containerElement)
	{
		// The method is static and the class is not a MonoBehaviour, so the coroutine runs on the
		// injected CoroutineCreator.
		Injector.Instance.Get<CoroutineCreator>().StartCoroutine(DelayedRefreshRect(containerElement));
	}

	private static IEnumerator DelayedRefreshRect(iGUIElement containerElement)
	{
		// Yielding null in a Unity coroutine resumes on the next frame, after the new children
		// have been set up.
		yield return null;
		containerElement.refreshRect();
	}

	/// <summary>
	/// Returns the number of the instance's sorted order. 
	/// </summary>
	/// <returns>The sort prefix.</returns>
	/// <param name="instancedObject">The name of the item being checked for the sorted order.</param>
	public static int GetSortPrefix(GameObject instancedObject)
	{
		int sortOrder = 0;
		string instanceName = instancedObject != null ? instancedObject.name : string.Empty;

		// A missing or unparsable prefix, including a null object, gives Int32.MaxValue, so such
		// items sort after every numbered one; "12-Row" gives 12.
		if (!int.TryParse(_prefixRegex.Match(instanceName).Value.TrimEnd('-'), out sortOrder))
		{
			Log.Warning(string.Format("No sorting prefix assigned to an object to be parsed. {{name={0}}}", instanceName));
			sortOrder = Int32.MaxValue;
		}

		return sortOrder;
	}


}
