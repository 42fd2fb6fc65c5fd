/*
 * Contract for querying current network reachability and being told when its type changes.
 */
using System;
using UnityEngine;

public interface INetworkUtils
{
	event Action<NetworkReachability> OnNetworkTypeChanged;
	NetworkReachability GetNetworkReachability();
	bool IsNetworkAvailable();
	bool IsCarrierDataNetworkActive();
	bool IsLocalAreaNetworkActive();
}
