/*
 * Declares three string getters for platform client identifiers.
 */
using UnityEngine;

public interface EASPClient
{
    string GetSynergyID();
    string GetEADeviceID();
    string GetSellID();
}
