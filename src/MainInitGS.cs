/*
 * Runs the startup loading state. On entry it builds a list of asset names: the current squad's
 * unit prefabs and thumbnails, every roster unit's thumbnail, and a fixed set of UI prefabs. A
 * coroutine then requests these at most two per batch, while the world scene loads and a unit
 * object pool preallocates. Each preload result, the scene load and the pool creation call
 * CheckAllocationState, which advances one shared counter, updates the loading bar and releases
 * the next batch. When the counter reaches the expected total, the state marks itself initialized
 * and moves to a screen chosen from any restored tutorial state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MainInitGS : GameState
{
  // The game state code reads the domain as Domain.X; this is the injector's one.
  private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

  /// <summary>
  /// Batch size for asset requests. It is also the starting expected total, which covers the two
  /// callbacks that are not asset loads: the world scene and the object pool.
  /// </summary>
  private const int MAX_ALLOCATION_PER_ROUTINE = 2;

  public MainInitGS()
  {
    Initialized = false;
  }

  /// <summary>
  /// Key looked up in TransitionInfo; its value is cast to FtueRequiredGameStates to pick the next
  /// state.
  /// </summary>
  public const string RESTORE_FTUE_STATE_KEY = "RESTORE_FTUE_STATE";

  /// <summary>
  /// Added without a duplicate check, so each entry adds one to the expected total.
  /// </summary>
  private readonly string[] PrefabsToPrecache =
  {
    "ui.EditFormationScreenV",
    "ui.PromoteScreenV",
    "ui.TrainingScreenV",
    "ui.RunesScreenV",
    "ui.HeroesScreensNavSmart"
  };

  private List<string> ElementsToPrecache = new List<string>();

  private int ObjectsToAllocateCount;
  private int ObjectsAllocatedCount;

  // To balance synchronous loader spikes (which might occur for a whole lot of reasons,) distribute
  // asset processing over several frames, so it appears as 2 loads at a time.
  private List<string>.Enumerator ElementEnumerator;
  /// <summary>
  /// Gate that stays closed while a batch is in flight.
  /// </summary>
  private bool IsPrecacherReadyForNext = true;
  /// <summary>
  /// Counts every CheckAllocationState call, including the pool and scene callbacks, until it
  /// reaches the batch size.
  /// </summary>
  private int SubsetCount;

  public override bool CanGoHomeNow
  {
    get { return false; }
  }

  public override void OnExit()
  {
    Initialized = false;
  }

  public override void OnEnter()
  {
    Profile.StartProfile("PrecacheAssets");

    // Precaching runs first so the expected total is set before any callback from the scene load
    // can compare against it.
    PrecacheAssets();
    SetWorldScene();
    ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
  }

  private void PrecacheAssets()
  {
    ClearLoadingState();
    ObjectsToAllocateCount = MAX_ALLOCATION_PER_ROUTINE;
    UnitDO unit;
    string unitUuid;
    string unitPrefab;
    string unitThumb;

    List<string> preconfiguredUnits = new List<string>();
    for (int i = 0; i < Domain.Squads.CurrentSquad.Cells.Count; i++)
    {
      preconfiguredUnits.Add(Domain.Squads.CurrentSquad.Cells[i].UUID);
    }

    // A giant unit is only added when its id is non-empty.
    if (!Domain.Squads.CurrentSquad.GiantUnitId.Equals(string.Empty))
    {
      preconfiguredUnits.Add(Domain.Squads.CurrentSquad.GiantUnitId);
    }

    // Precache units from initial squad
    for (int i = 0; i < preconfiguredUnits.Count; i++)
    {
      unitUuid = preconfiguredUnits[i];
      unit = Domain.Roster.GetUnitByUuid(unitUuid);

      unitPrefab = unit.UnitDef.UnitPrefab;
      unitThumb = unit.UnitDef.ThumbImage;
      // Duplicates are skipped and not counted. For example, two squad cells sharing a prefab add
      // one entry and raise the total by one.
      if (!ElementsToPrecache.Contains(unitPrefab))
      {
        ElementsToPrecache.Add(unitPrefab);
        ObjectsToAllocateCount++;
      }

      if (!ElementsToPrecache.Contains(unitThumb))
      {
        ElementsToPrecache.Add(unitThumb);
        ObjectsToAllocateCount++;
      }
    }

    // Precache thumbnails for all units
    for (int i = 0; i < Domain.Roster.NumberOfUnits; i++)
    {
      unitThumb = Domain.Roster.FindUnitAtIndex(i).UnitDef.ThumbImage;
      if (!ElementsToPrecache.Contains(unitThumb))
      {
        ElementsToPrecache.Add(unitThumb);
        ObjectsToAllocateCount++;
      }
    }
    
    ElementsToPrecache.AddRange(new List<string>(PrefabsToPrecache));
    ObjectsToAllocateCount += PrefabsToPrecache.Length;

    ElementEnumerator = ElementsToPrecache.GetEnumerator();
    // The list must not change from here on, or MoveNext on the enumerator throws.
    CoroutineCreator.Instance.StartCoroutine(AmortizeAssetRequests());

    SmartObjectPool.GetOrCreateSmartObjectPool("UnitSmart",
      delegate(SmartObjectPool pool)
      {
        // Creating the pool counts as one of the two non-asset callbacks.
        pool.Preallocate(Domain.Roster.NumberOfUnits);
        CheckAllocationState();
      });
  }

  private System.Collections.IEnumerator AmortizeAssetRequests()
  {
    while (true)
    {
      if (IsPrecacherReadyForNext)
      {
        // A false result means the list is exhausted, which ends the coroutine.
        if (!PrecacheAsset())
        {
          yield break;
        }
      }

      yield return null; // Wait until the next Update call.
    }
  }

  private bool PrecacheAsset()
  {
    for (int i = 0; i < MAX_ALLOCATION_PER_ROUTINE; i++)
    {
      // If the list ends midway through a batch, the request already issued still reports through
      // its own callback.
      if (!ElementEnumerator.MoveNext())
      {
        return false;
      }

      IsPrecacherReadyForNext = false;

      string elementName = ElementEnumerator.Current;

      ResourceCache.Instance.PreloadResource(
        elementName,
        delegate(ResourceHandle resHandle, List<object> extraPayload)
        {
          CheckAllocationState();
        },
        null,
        delegate(ResourceError resError, List<object> extraPayload)
        {
          // A failed load still counts, so the total can still be reached.
          Debug.LogError("[MainInitGS] Unable to preload unit prefabs.");
          CheckAllocationState();
        },
        null
      );
    }

    return true;
  }

  private void SetWorldScene()
  {
    WorldSceneSystem.Instance.LoadScene(
      Config.Instance.GetClientMainScreenScene(),
      delegate { CheckAllocationState(); });
  }

  private void CheckAllocationState()
  {
    ObjectsAllocatedCount++;
    SubsetCount++;
    // With a batch size of 2, the second callback resets the count and reopens the gate.
    if (SubsetCount == MAX_ALLOCATION_PER_ROUTINE)
    {
      SubsetCount = 0;
      IsPrecacherReadyForNext = true;
    }

    // For example, 6 of 12 callbacks sets the progress to 0.5.
    LoadingScreenController.Instance.SetProgress(
      ((float)ObjectsAllocatedCount) / ((float)ObjectsToAllocateCount), string.Empty);

    // Only an exact match finishes initialization.
    if (ObjectsAllocatedCount == ObjectsToAllocateCount)
    {
      Profile.EndProfile("PrecacheAssets");
      Initialized = true;

      if (TransitionInfo != null)
      {
        if (TransitionInfo.ContainsKey(RESTORE_FTUE_STATE_KEY))
        {
          FtueRequiredGameStates state = (FtueRequiredGameStates) TransitionInfo[RESTORE_FTUE_STATE_KEY];
          switch (state)
          {
            case FtueRequiredGameStates.MainInitGS:
              // Stays in this state with the loading screen hidden, and leaves the wait message
              // showing.
              LoadingScreenController.Instance.Active = false;
              break;
            case FtueRequiredGameStates.BattleMapGS:
              Transition.ToState<BattleMapGS>(null);
              break;
            case FtueRequiredGameStates.EditFormationScreenGS:
              Transition.ToState<EditFormationScreenGS>(null);
              break;
            case FtueRequiredGameStates.StoreTabsScreenGS:
              var transInfo = new Hashtable();
              // Opens the main screen with a hint to pop up the store.
              transInfo.Add("popupStore", "StoreTabsScreenGS");
              Transition.ToState<MainScreenGS>(transInfo);
              break;
            case FtueRequiredGameStates.RunesScreenGS:
              Transition.ToState<RunesScreenGS>(null);
              break;
            case FtueRequiredGameStates.TrainingScreenGS:
              ClickCatcher.Instance.ClearWaitMessage();
              Transition.ToState<TrainingScreenGS>(null);
              break;
            default:
              ClickCatcher.Instance.ClearWaitMessage();
              Transition.ToState<MainScreenGS>(null);
              break;
          }
        }
        else
        {
          ClickCatcher.Instance.ClearWaitMessage();
          Transition.ToState<MainScreenGS>(null);
        }
      }
      else
      {
        ClickCatcher.Instance.ClearWaitMessage();
        Transition.ToState<MainScreenGS>(null);
      }
    }
  }

  private void ClearLoadingState()
  {
    ObjectsAllocatedCount = SubsetCount = 0;
    // Unused cached resources are released before new preloads begin.
    ResourceCache.Instance.DestroyUnused(0f, 0u);
    ElementsToPrecache.Clear();
    // Drops any enumerator over the list that Clear just emptied.
    ElementEnumerator = default(List<string>.Enumerator);
    IsPrecacherReadyForNext = true;
  }
}
