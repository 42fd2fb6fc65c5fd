/*
 * Builds Unity-style reachability from two flags fed by the Nimble bridge. The connected flag
 * changes only when the bridge posts a network-status-change notification, and the Wi-Fi flag is
 * polled every frame in Update. Start registers the listener and reads both flags once, so the
 * first poll compares against a real value. A change in either flag raises OnNetworkTypeChanged
 * with the reachability derived from both.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class NimbleNetworkUtils : MonoBehaviour, INetworkUtils, ILoggable
{
	private NimbleBridge_NotificationListener _listener;
	private bool _isNetworkConnected;
	private bool _isWifiConnected;

	private event Action<NetworkReachability> _onNetworkTypeChanged;
	public event Action<NetworkReachability> OnNetworkTypeChanged
	{
		add
		{
			// Remove-then-add keeps at most one copy of each handler.
			_onNetworkTypeChanged -= value;
			_onNetworkTypeChanged += value;
		}
		remove
		{
			_onNetworkTypeChanged -= value;
		}
	}

	private void Start()
	{
		_listener = new NimbleBridge_NotificationListener(new NotificationCallback(OnNetworkNotification));
		NimbleBridge_NotificationCenter.RegisterListener("nimble.notification.networkStatusChange", _listener);
		GetInitialNetworkStatus();
	}

	private void Update()
	{
		// Only a Wi-Fi flip fires the event here; connection changes arrive through
		// OnNetworkNotification instead.
		bool somethingChanged = false;
		bool isWifiConnected = NimbleBridge_Network.GetComponent().IsNetworkWifi();
		if (_isWifiConnected != isWifiConnected)
		{
			somethingChanged = true;
		}
		_isWifiConnected = isWifiConnected;
		if (somethingChanged)
		{
			this.Log("Wifi connected status changed to " + _isWifiConnected);
			TriggerEvent();
		}
	}

	private void OnNetworkNotification(string name, Dictionary<string, object> userData, NimbleBridge_NotificationListener listener)
	{
		// Other notification names are ignored, and the status is re-read from the bridge rather
		// than taken from userData.
		if (name == "nimble.notification.networkStatusChange")
		{
			_isNetworkConnected = ConvertNimbleNetworkStatusToBoolean(NimbleBridge_Network.GetComponent().GetNetworkStatus());
			this.Log("Network connected status changed to " + _isNetworkConnected);
			TriggerEvent();
		}
	}

	public NetworkReachability GetNetworkReachability()
	{
		// Disconnection wins over Wi-Fi: connected=false with wifi=true gives NotReachable, while
		// connected=true with wifi=false gives carrier data.
		if (_isNetworkConnected == false)
		{
			return NetworkReachability.NotReachable;
		}
		if (_isWifiConnected)
		{
			return NetworkReachability.ReachableViaLocalAreaNetwork;
		}
		return NetworkReachability.ReachableViaCarrierDataNetwork;
	}

	public bool IsNetworkAvailable()
	{
		return GetNetworkReachability() != NetworkReachability.NotReachable;
	}

	public bool IsCarrierDataNetworkActive()
	{
		return GetNetworkReachability() == NetworkReachability.ReachableViaCarrierDataNetwork;
	}

	public bool IsLocalAreaNetworkActive()
	{
		return GetNetworkReachability() == NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	private void TriggerEvent()
	{
		// Sends the combined reachability, so a Wi-Fi change while disconnected still fires,
		// carrying NotReachable.
		if (_onNetworkTypeChanged != null)
		{
			_onNetworkTypeChanged(GetNetworkReachability());
		}
	}

	private void GetInitialNetworkStatus()
	{
		_isNetworkConnected = ConvertNimbleNetworkStatusToBoolean(NimbleBridge_Network.GetComponent().GetNetworkStatus());
		_isWifiConnected = NimbleBridge_Network.GetComponent().IsNetworkWifi();
	}

	private bool ConvertNimbleNetworkStatusToBoolean(NimbleBridge_Network.NimbleBridge_Network_Status nimbleNetworkStatus)
	{
		// UNKNOWN and NONE count as disconnected, DEAD and OK as connected, and any other value
		// logs a warning and counts as disconnected.
		switch (nimbleNetworkStatus)
		{
			case NimbleBridge_Network.NimbleBridge_Network_Status.STATUS_UNKNOWN:
				return false;
			case NimbleBridge_Network.NimbleBridge_Network_Status.STATUS_NONE:
				return false;
			case NimbleBridge_Network.NimbleBridge_Network_Status.STATUS_DEAD:
				return true;
			case NimbleBridge_Network.NimbleBridge_Network_Status.STATUS_OK:
				return true;
			default:
				this.LogWarning("Unknown Nimble network status returned: " + nimbleNetworkStatus);
				return false;
		}
	}
}
