/*
 * Reports network reachability straight from Unity's Application.internetReachability. Update
 * polls that value every frame and raises OnNetworkTypeChanged whenever it differs from the value
 * stored in _lastNetworkType. The query methods ignore that field and always read the live value.
 */
using System;
using UnityEngine;

public class NetworkUtils : MonoBehaviour, ILifecycleAware, INetworkUtils, ILoggable
{
	/// <summary>
	/// Starts at the enum default, NotReachable, so on a connected device the first frame raises a
	/// change from NotReachable.
	/// </summary>
	private NetworkReachability _lastNetworkType;

	private event Action<NetworkReachability> _onNetworkTypeChanged;
	public event Action<NetworkReachability> OnNetworkTypeChanged
	{
		add
		{
			// Removing before adding keeps at most one copy of a handler, so subscribing twice
			// still calls it once per change.
			_onNetworkTypeChanged -= value;
			_onNetworkTypeChanged += value;
		}
		remove
		{
			_onNetworkTypeChanged -= value;
		}
	}

	public void Reset()
	{
		this.DestroyAll();
	}

	private void Update()
	{
		if (_lastNetworkType != Application.internetReachability)
		{
			NetworkReachability networkReachability = Application.internetReachability;
			this.LogInfo(string.Format("Network type changed from \"{0}\" to \"{1}\".", _lastNetworkType, networkReachability));
			if (_onNetworkTypeChanged != null)
			{
				_onNetworkTypeChanged(networkReachability);
			}
			_lastNetworkType = networkReachability;
		}
	}

	public NetworkReachability GetNetworkReachability()
	{
		return Application.internetReachability;
	}

	public bool IsNetworkAvailable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public bool IsCarrierDataNetworkActive()
	{
		return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
	}

	public bool IsLocalAreaNetworkActive()
	{
		return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
	}
}
