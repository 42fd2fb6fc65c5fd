// Stand-in for the app store SDK's native plug-in (the MTX entry points of EASPUnityPlugin behind
// EASP.MTX): no store is available on this machine. Requests are not issued (request id 0), no
// item is known, allowed or owned, nothing is ever paid (no purchase receipt), and no store event
// ever comes back, so a purchase is never completed.
using System;

public static class EASPMTXPlugin
{
    private static readonly IntPtr HANDLE = new IntPtr(1);

    public static IntPtr EASPMTXCreate(IntPtr handler) { return HANDLE; }
    public static void EASPMTXDestroy(IntPtr p) { }
    public static void EASPMTXSetLanguageCode(IntPtr mtx, string langcode) { }
    public static int EASPMTXIsStoreAvailable(IntPtr mtx) { return 0; }
    public static int EASPMTXDownloadItem(IntPtr mtx, int itemSellId) { return 0; }
    public static int EASPMTXUnlockFreeItem(IntPtr mtx, int itemSellId) { return 0; }
    public static uint EASPMTXGetPercentDownloaded(IntPtr mtx, int itemSellId) { return 0; }
    public static int EASPMTXGetAllItems(IntPtr mtx, bool loadDescPacks) { return 0; }
    public static int EASPMTXGetItemsByCategoryID(IntPtr mtx, int categoryID, bool loadDescPacks) { return 0; }
    public static int EASPMTXGetSearchedItems(IntPtr mtx, string searchString, bool loadDescPacks) { return 0; }
    public static int EASPMTXGetMyPurchasedItems(IntPtr mtx, bool loadDescPacks) { return 0; }
    public static int EAPSMTXGetNewItems(IntPtr mtx, bool loadDescPacks) { return 0; }
    public static int EASPMTXGetCategories(IntPtr mtx) { return 0; }
    public static int EASPMTXGetStoreBadgesCount(IntPtr mtx) { return 0; }
    public static bool EASPMTXIsItemAllowed(IntPtr mtx, int itemSellId) { return false; }
    public static int EASPMTXPurchaseItem(IntPtr mtx, int itemSellId) { return 0; }
    public static int EASPMTXRestoreItems(IntPtr mtx) { return 0; }
    public static void EASPMTXNotifyAboutInstallationOfConsumableItem(IntPtr mtx, int itemSellId, uint count) { }
    public static void EASPMTXInterruptCurrentPurchaseProcess(IntPtr mtx) { }
    public static uint EASPMTXGetUnspentConsumableItemCount(IntPtr mtx, int itemSellId) { return 0; }
    public static void EASPMTXClearAllData(IntPtr mtx) { }
    public static int EASPMTXDownloadPackFromURL(IntPtr mtx, string fileURL) { return 0; }
    public static void EASPMTXSetStoreType(IntPtr mtx, int storeType) { }
    public static int EASPMTXGetStoreType(IntPtr mtx) { return 0; }
    public static IntPtr EASPMTXGetPurchaseReceipt() { return IntPtr.Zero; }
}
