using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class ResourceCacheUtil : ILoggable, ILifecycleAware
{
	#region singleton properties
	private static ResourceCacheUtil _instance;
	public static ResourceCacheUtil Instance
	{
		get { return _instance ?? (_instance = Injector.Instance.Get<ResourceCacheUtil>()); }
	}
	#endregion

	#region private vars
	//used to keep track of the most recent outstanding requests
	//whose results have not yet come back.  This is useful
	//to answer the question "Given object X that we are currently
	//trying to load a texture for, has the user moved on and out
	//of this view which references the object."
	private static Dictionary<object, List<string>> _recentOutstandingRequests = new Dictionary<object, List<string>>();
	#endregion

	#region ILifecycleAware implementation
	/// <summary>
	/// Clearing this map makes any load still in flight release its handle on arrival, since its
	/// request is no longer found.
	/// </summary>
	public void Reset()
	{
		_recentOutstandingRequests.Clear();
		_instance = null;
	}
	#endregion

    #region public utility methods

    #region image utility methods

    //use this method to asynchronously load a texture and set
    //its value on an object of type iGUIImage or iGuiNineSlice.
	//If the object has already
	//been removed from the scene by the time the texture load is complete
	//then the resource handle will be released by default so that the
	//responsibility for keeping track of resource handles is centralized here
	//and so that they are not dropped.

	//the trackingList is an optional parameter which allows you to have
	//the handles associated with the texture loads to be added to the list
	//so that you can collect them in one place and relase them at some other
	//point like when an state is exited.  This list should be declared as
	//List<ResourceHandle> list = new List<ResourceHandle>();
	public static void LoadTextureIntoIGUIImage(string texture, object image, List<ResourceHandle> trackingList = null,
		System.Action successCallback = null, Action<string> failureCallback = null, bool setImageColorToWhite = true)
	{
		// A layer of -1 means the main image rather than a composite layer.
		Instance.LoadTextureIntoIGUIImageHelper(texture, image, -1, trackingList, successCallback, failureCallback, setImageColorToWhite);
	}

	public static void LoadTextureIntoIGUICompositeLayer(string texture, object image, int layer, List<ResourceHandle> trackingList = null,
		System.Action successCallback = null, Action<string> failureCallback = null, bool setImageColorToWhite = true)
	{
		// An empty texture name on a valid layer clears that layer directly and makes no load
		// request. Other empty-name cases still go through the loader.
		if (string.IsNullOrEmpty(texture) && (image is iGUI.iGUIImage) && layer >= 0)
		{
			((iGUI.iGUIImage)image).SetLayer(layer, null);
		}
		else
		{
			Instance.LoadTextureIntoIGUIImageHelper(texture, image, layer, trackingList, successCallback, failureCallback, setImageColorToWhite);
		}
	}

	private void AddRequest(object image, string texture)
	{
		if (!_recentOutstandingRequests.ContainsKey(image))
		{
			_recentOutstandingRequests.Add(image, new List<string>());
		}
		_recentOutstandingRequests[image].Add(texture);
	}

	/// <summary>
	/// The image must already be a key in the map, otherwise the indexer throws; callers check with
	/// ContainsKey first.
	/// </summary>
	private void RemoveRequest(object image, string texture)
	{
		_recentOutstandingRequests[image].Remove(texture);
		if (_recentOutstandingRequests[image].Count == 0)
		{
			_recentOutstandingRequests.Remove(image);
		}
	}

	private void LoadTextureIntoIGUIImageHelper(string texture, object image, int layer, List<ResourceHandle> trackingList = null,
		System.Action successCallback = null, Action<string> failureCallback = null, bool setImageColorToWhite = true)
	{
		// Payload layout that the result handlers read by index: [0] image, [1] tracking list (may
		// be null), [2] texture name.
		List<object> payload = new List<object>();
		payload.Add(image);
		payload.Add(trackingList);
		payload.Add(texture);
		AddRequest(image, texture);

		// Clears the current image right away so the old texture is not shown while the new one
		// loads.
		if (image is iGUI.iGUIImage)
		{
			if (layer == -1)
			{
				((iGUI.iGUIImage)image).image = null;
			}
			else
			{
				((iGUI.iGUIImage)image).SetLayer(layer, null);
			}
		}
		if (image is iGuiNineSlice)
		{
			((iGuiNineSlice)image).Image = null;
		}

		ResourceCache.Instance.GetResource(texture,
			(receivedHandle, payload2) =>
			{
				LoadTextureIntoIGUIImageSuccess(receivedHandle, layer, payload2, setImageColorToWhite);
				if (successCallback != null)
				{
					successCallback();
				}
			}, null,
			(error, payload2) =>
			{
				LoadTextureIntoIGUIImageFailed(error, payload2);
				if (failureCallback != null)
				{
					failureCallback(error.ErrorMessage);
				}
			}, payload, true);
	}

	private void LoadTextureIntoIGUIImageSuccess(ResourceHandle handle, int layer, List<object> payload, bool setImageColorToWhite)
	{
		object image = payload[0];

		// If the request was already removed, for example by a newer Reset, the view is treated as
		// gone and the handle is released instead of applied.
		if (!_recentOutstandingRequests.ContainsKey(image) || !_recentOutstandingRequests[image].Contains((string)payload[2]))
		{
			handle.Release();
			return;
		}

		RemoveRequest(image, (string)payload[2]);

		if (image is iGUI.iGUIImage)
		{
			if (layer == -1)
			{
				((iGUI.iGUIImage)image).image = (Texture2D)handle.Get();
			}
			else
			{
				((iGUI.iGUIImage)image).SetLayer(layer, (Texture2D)handle.Get());
			}
			if (setImageColorToWhite)
			{
				((iGUI.iGUIImage)image).backgroundColor = Color.white;
			}
		}
		else if (image is iGuiNineSlice)
		{
			((iGuiNineSlice)image).Image = (Texture2D)handle.Get();
			if (setImageColorToWhite)
			{
				((iGuiNineSlice)image).backgroundColor = Color.white;
			}
		}
		else
		{
			// For any other image type the request is already removed but the handle is neither
			// released nor tracked.
			_instance.Log("Method doesn't support type: " + image.GetType());
			return;
		}

		// Without a tracking list the handle is applied but not recorded anywhere, and the caller
		// must release it some other way.
		List<ResourceHandle> trackingList = payload[1] as List<ResourceHandle>;
		if (trackingList != null)
		{
			trackingList.Add(handle);
			return;
		}
	}

	private void LoadTextureIntoIGUIImageFailed(ResourceError error, List<object> payload)
	{
		_instance.LogError("Unable to load texture, " + error);

		object image = payload[0];
		if (_recentOutstandingRequests.ContainsKey(image) && _recentOutstandingRequests[image].Contains((string)payload[2]))
		{
			RemoveRequest(image, (string)payload[2]);
		}
		else
		{
			return;
		}
	}

	/// <summary>
	/// Releases every handle and then empties the list, so calling it a second time is harmless.
	/// </summary>
	public static void ReleaseAndClearResourceHandles(List<ResourceHandle> _references)
	{
		foreach (ResourceHandle handle in _references)
		{
			handle.Release();
		}
		_references.Clear();
	}
	#endregion

	#region stringification of asset enum helper
	public static string FormatEnumAsTextureString(Enum enumValue)
	{
		// Example: an enum value Foo becomes "tex.Foo".
		return "tex." + enumValue.ToString();
	}
	#endregion

    #endregion
}
