// Stand-in for the Fiksu install and purchase tracking SDK: the tracking service is not
// available, so nothing is reported.
using UnityEngine;

public class Fiksu : MonoBehaviour
{
    public static void SetClientID(string clientId)
    {
    }

    public static void UploadPurchaseEvent(string userId, double price, string currency)
    {
    }
}
