/*
 * Sends a claim-delayed-purchase request through StoreRpc. On success it loads the purchased units
 * and runes into the pack contents and applies the inventory change to the player. Call allows one
 * request at a time, and the task's Succeeded, Failed and Completed events drive everything after
 * that. Failures go to the shared error handler, which either restarts the same request through
 * RetrySucceeded or reports a message through RetryFailed. Completed clears requestTask, which is
 * what lets a later Call start a new request.
 */
using System;
using System.Collections.Generic;
using Protos;

public class ClaimDelayedPurchaseService : Service
{
    public delegate bool ReturnsBoolDelegate();

    [Inject]
    private GetStoreHelper _getStoreHelper;

    private ServiceActions actions;
    private ClaimDelayedPurchaseRequest originalRequest;
    private StoreRpc.ClaimDelayedPurchaseResponseTask requestTask;
    /// <summary>
    /// Passed by reference to the error handler, so the count carries across failures; Start and
    /// RetrySucceeded reset it to zero.
    /// </summary>
    private int retryCount;
    /// <summary>
    /// The constructor points this at UpdateDomain, and Succeeded changes the domain only through
    /// this delegate.
    /// </summary>
    private Action<ClaimDelayedPurchaseRequest, ClaimDelayedPurchaseResponse, byte[]> updateDomainHook = delegate
    {
    };

    /// <summary>
    /// If this returns false, Start skips the server and reports success and completion at once,
    /// without touching the domain.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = () => true;

    public ClaimDelayedPurchaseService()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(ClaimDelayedPurchaseRequest request, ClaimDelayedPurchaseResponse response,
        byte[] resultBytes)
    {
        List<InventoryDelta> inventoryDeltaProtoList = new List<InventoryDelta>();
        // The player update takes a list of deltas, so the single purchased delta is wrapped in a
        // one-element list.
        inventoryDeltaProtoList.Add(response.PurchasedResult);
        var units = new List<UnitDO>();
        foreach (Unit proto in response.PurchasedResult.Unit)
        {
            UnitDO unit = UnitUtil.CreateUnitDO(proto);
            units.Add(unit);
        }
        units = UnitUtil.GroupSortHelper(units);
        // Reverses the order GroupSortHelper produced before the list replaces the pack contents.
        units.Reverse();
        _domain.PackContents.Units = units;

        var runes = new List<RuneDO>();
        foreach (var proto in response.PurchasedResult.Rune)
        {
            var rune = RuneUtil.CreateRuneDO(proto);
            runes.Add(rune);
        }
        _domain.PackContents.Runes = runes;

        foreach (GalleryEntry galleryEntryProto in response.GalleryEntry)
        {
            // The gallery id arrives as a string and is parsed to the int key of UnitDefinitions;
            // a non-numeric id makes int.Parse throw and stops the rest of the update.
            UnitDefinitionDO unitDO = _domain.UnitDefinitions.UnitDefinitions[int.Parse(galleryEntryProto.Id)];
            unitDO.ProcessGalleryEntry(galleryEntryProto, false);
        }

        _domain.Player.UpdateFromInventoryDelta(inventoryDeltaProtoList);
        _domain.Player.VIPBronzeEndTime = response.Inventory.VipBronzeEnd;
        _domain.Player.VIPSilverEndTime = response.Inventory.VipSilverEnd;
        _domain.Player.VIPGoldEndTime = response.Inventory.VipGoldEnd;

        // The store listing is refreshed only when the response carries one.
        if (response.Store != null)
        {
            _getStoreHelper.UpdateDomain(response.Store.StoreItem, response.Store.StoreVersion);
        }
        _domain.InterstitialMessages.ForceRefreshFromServerOnNextAttempt();
    }

    ~ClaimDelayedPurchaseService()
    {
        updateDomainHook = delegate
        {
        };
    }

    public void Call(ServiceActions serviceActions, ClaimDelayedPurchaseRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, ClaimDelayedPurchaseRequest request)
    {
        retryCount = 0;
        // If a request is already in flight, the call returns here and the new actions and request
        // are dropped.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;
        if (useServerHook())
        {
            originalRequest = request;
            requestTask = StoreRpc.ClaimDelayedPurchase(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(StoreRpc.ClaimDelayedPurchaseResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(StoreRpc.ClaimDelayedPurchaseResponseTask response)
    {
        _serviceErrorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message)
    {
        actions.Failed(message);
    }

    private void Completed(StoreRpc.ClaimDelayedPurchaseResponseTask response)
    {
        // The completion is read before anything is cleared and invoked last, so the service is
        // already free when the caller reacts.
        Action completion = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;

        requestTask = null;
        completion();
    }

    private void ImmediatelySucceeded()
    {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        Action completion = actions.Completed;
        requestTask = null;
        actions = null;
        completion();
    }
}
