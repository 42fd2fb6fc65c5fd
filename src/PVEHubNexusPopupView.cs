/*
 * Shows the maps of one nexus event, which the caller passes in the transition info under
 * NEXUS_MAP_KEY. UIC_LoadState stores that event and waits for the map smart-object pool, so it
 * must finish before UIC_OnReadyToShow builds the list from pooled rows. UIC_Show starts a
 * coroutine that refreshes the timer once a second until the event expires, stops being active and
 * unlocked, or the view goes inactive. Clicking a map checks the event lock and the roster size,
 * then enters NexusScreenState with that map. UIC_Destroy returns every row to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using iGUI;

public class PVEHubNexusPopupView : PopupView
{
    /// <summary>
    /// PVEHubPopupView stores the NexusMapEventDO under this key when it opens this popup.
    /// </summary>
    public const string NEXUS_MAP_KEY = "NEXUS_MAP_KEY";

    private const string NEXUS_MAP_SMART = "PVEHubNexusMapSmart";

    /// <summary>
    /// These three keys are read by PVEHubPopupView to build its warning dialog when another event
    /// is already committed.
    /// </summary>
    public const string NEXUS_CONFIRMATION_EXPLANATION = "NEXUS_COMMIT_MAP_EXPLANATION";
    public const string NEXUS_CONFIRMATION_QUIT_BUTTON = "NEXUS_COMMIT_MAP_EXPLANATION_QUIT_BUTTON";
    public const string NEXUS_CONFIRMATION_CANCEL_BUTTON = "NEXUS_COMMIT_MAP_EXPLANATION_CONTINUE_BUTTON";

    [Inject]
    private AudioPoolSystem _audioSystem;

    [Inject]
    private ConsumeScreenHelper _consumeScreenHelper;

    [Inject]
    private NexusTimeoutHelper _timeoutHelper;

    private SmartObjectPool _nexusMapPool;

    private List<PVEHubNexusMapSmartElements> _mapSmartElements = new List<PVEHubNexusMapSmartElements>();

    private NexusMapEventDO _nexusEvent;

    /// <summary>
    /// Holds back the load callback until NexusMapSmartPoolReady reports that the pool has arrived.
    /// </summary>
    private readonly Waiter _loadStateWaiter = new Waiter();

    private PVEHubNexusPopupElements Elements { get { return (PVEHubNexusPopupElements)_elements; } }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        _domain = Injector.Instance.Get<Domain>();

        SetPrefab("PVEHubNexusPopupV");

        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        Elements.PVEHubNexusPopupElements_Close.clickUpCallback = OnClose;
        Elements.PVEHubNexusPopupElements_Back.clickUpCallback = OnBack;

        Elements.SetNexusEventData(_nexusEvent);

        // The maps are sorted in a copy, so the order of the event's own Maps collection is left
        // alone.
        var maps = new List<NexusMapDO>(_nexusEvent.Maps);
        maps.Sort(SortMaps);

        for (int i = 0; i < maps.Count; ++i)
        {
            var smartElem = GetNexusMapSmartFromPool();
            smartElem.SetData(maps[i]);
            // Each row gets an equal share of the height. For example, with 4 maps each row gets
            // 0.25.
            smartElem.SetHeight(1f / maps.Count);
            smartElem.EnterClicked = HandleMapClicked;
            _mapSmartElements.Add(smartElem);
        }

        // The scroll area grows by 0.3 per row. For example, 4 maps give an area height of 1.2.
        Elements.PVEHubNexusPopupElements_NexusMapScroll.areaHeight =  0.3f * _mapSmartElements.Count;
        SmartObjectUtil.RefreshRectAfterOneFrame(Elements.PVEHubNexusPopupElements_NexusMapScroll);

        base.UIC_OnReadyToShow();
    }

    public override bool UIC_Show(UIC_Callback callback = null)
    {
        _coroutineCreator.StartCoroutine(UpdateRemainingTimeHelper());
        return base.UIC_Show(callback);
    }

    private static int SortMaps(NexusMapDO a, NexusMapDO b)
    {
        // Sorts in descending SortOrder. For example, orders 1, 3, 2 come out as 3, 2, 1.
        return b.SortOrder - a.SortOrder;
    }

    private void HandleMapClicked(NexusMapDO map)
    {
        _audioSystem.PlayUIButtonClick();

        // A locked event only shows the insufficient-keys message and never leaves this popup.
        if (map.NexusEvent.IsLocked)
        {
            _messageManager.ShowMessage(null, _localizationManager.Localize("INSUFFICIENT_NEXUS_KEYS"), null, string.Empty, true, false);
            return;
        }

        // The check asks whether adding one more would pass the roster limit. If it would, the
        // roster-full message is shown instead of the nexus screen.
        if (!_domain.Roster.PutsOverMaxRosterSizeLimit(1))
        {
            _stateController.EnterState<NexusScreenState>(new Hashtable()
                {
                    { NexusScreenView.SELECTED_NEXUS_MAP, map }
                },
                BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        }
        else
        {
            _consumeScreenHelper.RosterFullMessage();
        }
    }

    public override bool UIC_LoadState(UIC_Callback callback)
    {
        // The "as" cast gives null when the item is absent or is some other type.
        _nexusEvent = GetTransitionInfoItem(NEXUS_MAP_KEY) as NexusMapEventDO;

        // The wait is registered before the pool request, so a pool callback that arrives at once
        // still matches a pending wait.
        _loadStateWaiter.
            Wait(NexusMapSmartPoolReady).
            OnFinished(() =>
            {
                callback(this, true);
            });

        SmartObjectPool.GetOrCreateSmartObjectPool(NEXUS_MAP_SMART, (pool) =>
            {
                _nexusMapPool = pool;
                NexusMapSmartPoolReady();
            });

        // The base class gets no callback; the caller's callback fires only from the waiter.
        return base.UIC_LoadState(null);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        foreach (var mapSmartElem in _mapSmartElements)
        {
            // The click handler is unhooked so a pooled row, once reused, cannot call back into
            // this destroyed view.
            mapSmartElem.EnterClicked = null;
            _nexusMapPool.CleanElement(mapSmartElem.gameObject);
        }
        _mapSmartElements.Clear();

        return base.UIC_Destroy(callback);
    }

    private void NexusMapSmartPoolReady()
    {
        // Passes its own method as the token, which matches the Wait registered in UIC_LoadState.
        _loadStateWaiter.Called(NexusMapSmartPoolReady);
    }

    private void OnClose(iGUIElement element = null)
    {
        _audioSystem.PlayPopupCloseSound();
        // Close removes every popup, while Back (OnBack) destroys only this one.
        UIC.DestroyAllPopups();
    }

    private void OnBack(iGUIElement element = null)
    {
        _audioSystem.PlayPopupCloseSound();
        Destroy();
    }

    public override void UIC_OnScrimClicked()
    {
        OnBack(null);
    }

    private PVEHubNexusMapSmartElements GetNexusMapSmartFromPool()
    {
        return SmartObjectUtil.PushListItemWithAllocatedElement<PVEHubNexusMapSmartElements>(Elements.PVEHubNexusPopupElements_NexusMapScroll, _nexusMapPool.GetElement());
    }

    private void ReleaseSmartElementToPool(PVEHubNexusMapSmartElements elements)
    {
        _nexusMapPool.CleanElement(elements.gameObject);
    }

    public override bool OnBackPressed()
    {
        OnBack(null);
        return true;
    }

    private IEnumerator UpdateRemainingTimeHelper()
    {
        // Exits once the view is inactive or no event was loaded.
        while (Active && _nexusEvent != null)
        {
            Elements.UpdateTimerLabel();

            // When the helper shows the expired popup, its callback looks this view up through UIC
            // and destroys it. The loop then ends.
            if (_timeoutHelper.ShowExpiredPopupIfNecessary(_nexusEvent, ()=>
            {
                (UIC.GetView<PVEHubNexusPopupView>(true)).Destroy();
            }))
            {
                // A popup was shown because the current map has expired.
                yield break;
            }

            if (!_nexusEvent.IsActiveAndUnlocked)
            {
                yield break; // Nexus Event is no longer active and unlocked.
            }

            // Polls once per second.
            yield return new WaitForSeconds(1.0f);
        }
    }
}
