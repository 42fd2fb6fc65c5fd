/*
 * Lets the player drag units between a roster tray and grid markers in the 3D scene, and shows a
 * details popup when a roster unit is tapped. Unit prefabs are loaded through ResourceCache and
 * kept by UUID in unitPrefabs. Two lookups record which drag objects are listed in the tray and
 * which are placed on markers. A press on a tray icon (UnitItemClickedDown) or on a placed unit
 * (SquadUnitClickedDown) sets draggingUnitPrefab. OnUpdate then follows the pointer each frame,
 * choosing between a tap, a floating icon over the tray, or moving the 3D prefab on a drag plane,
 * and on release hands off to callbacks that subclasses replace. Construction is asynchronous, so
 * the dragging root and icon exist only after the smart objects load.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUnitDragPanelScreen : GameState, ILoggable
{
    /// <summary>
    /// Resolved from the Injector on every access rather than cached.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
    /// <summary>
    /// Key under which TransitionInfo may carry a List&lt;ResourceHandle&gt; of already loaded unit
    /// prefabs for OnEnter to adopt.
    /// </summary>
    public const string UNIT_RESOURCE_HANDLES_INFO_KEY = "UNIT_RESOURCE_HANDLES";

    public const string ERROR_FAILED_UNIT_LOAD_TITLE_LOC_STRING = "ERROR_FAILED_UNIT_LOAD_TITLE";
    public const string ERROR_FAILED_UNIT_LOAD_MESSAGE_LOC_STRING = "ERROR_FAILED_UNIT_LOAD_MESSAGE";

    /// <summary>
    /// Seconds. A release earlier than this, measured by tapTime, can count as a tap.
    /// </summary>
    protected const float TAP_THRESHOLD = 0.21f;
    private const string NEW_ROSTER_UNIT_ROOT = @"ui.NewRosterUnitRoot";
    private const string COMBAT_UNIT_SMART = @"ui.CombatUnitSmart";
    /// <summary>
    /// Screen-space distance from the press start, on either axis, that turns a press into a drag
    /// in OnUpdate.
    /// </summary>
    protected float DRAG_THRESHOLD;
    protected static readonly Vector3 SHAKE_VECTOR = new Vector3(0.25f, 0.25f, 0.25f);
    /// <summary>
    /// Parking spot for loaded prefabs that are not on a marker, keeping them out of the camera's
    /// view.
    /// </summary>
    protected static readonly Vector3 OFF_SCREEN_WORLD_POSITION = new Vector3(1000f, 1000f, 1000f); // offscreen

    protected GridComponent gridPositionComponent;

    protected iGUI.iGUIScrollView rosterTrayScrollView;

    /// <summary>
    /// Each entry owns one handle. It is released when the unit leaves the world, when a dragged
    /// unit ends unplaced, or in OnExit.
    /// </summary>
    protected readonly Dictionary<string, ResourceHandle> unitPrefabs = new Dictionary<string, ResourceHandle>(); // ALL loaded UNIT prefabs, created lazily.

    /// <summary>
    /// Thumbnail handles added by SetBaseElementData; all are released and the list cleared in
    /// OnExit.
    /// </summary>
    protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    protected HeroesScreensNavSmartElements _navBar;
    protected Object                        unitSmartPrefab;

    private                 Object dragUnitSmartPrefab;

    /// <summary>
    /// OnEnter resets this to false. While it is false, OnExit releases every unit handle instead
    /// of leaving them alive.
    /// </summary>
    protected bool shouldPassUnitsToNextScreen;
    protected bool draggingEnabled = true;

    /// <summary>
    /// Set only once the smart objects finish loading; hosts the floating drag icon.
    /// </summary>
    protected iGUI.iGUIRoot   draggingRoot;
    /// <summary>
    /// Non-null while a press or drag is active; OnUpdate does all drag handling only while it is
    /// set.
    /// </summary>
    protected GameObject draggingUnitPrefab;

    /// <summary>
    /// Holds every unit shown in the tray; a uuid can be present in both lookups.
    /// </summary>
    protected readonly Dictionary<string, UnitDragObject> uuidRosterLookup = new Dictionary<string, UnitDragObject>(); // the bookkeeping for what units are in roster
    /// <summary>
    /// The subset of units currently placed on markers.
    /// </summary>
    protected readonly Dictionary<string, UnitDragObject> uuidWorldLookup = new Dictionary<string, UnitDragObject>();  // the bookkeeping for what units are in world and in use
    
    /// <summary>
    /// True when the 3D prefab followed the pointer on the last frame. It makes the pickup sound
    /// play once and gates the place sound on release.
    /// </summary>
    protected bool wasDraggingPrefabLast;
    /// <summary>
    /// Checked on release to suppress the place sound; cleared on each frame the prefab follows the
    /// pointer.
    /// </summary>
    protected bool _unitPlaceError;

    /// <summary>
    /// Screen pixels. Zero means no press recorded yet, which UnitItemClickedDown checks for touch
    /// input.
    /// </summary>
    protected Vector3 startInputPosition = Vector3.zero;
    protected Vector3 lastInputPosition = Vector3.zero;

    protected CombatUnitSmartElements draggingRosterUnitElements;
    protected iGUI.iGUIElement draggingRosterUnitIcon;

    protected iGUI.iGUIContainer rosterContainer;

    /// <summary>
    /// Seconds since the press, accumulated per frame while draggingUnitPrefab is set.
    /// </summary>
    protected float tapTime = 0f;
    protected float horizontalMovement = 0f;
    protected float verticalMovement = 0f;

    protected bool isPanelVisible = true;
    /// <summary>
    /// False when the pressed roster unit already has a prefab; the unit then cannot be moved and a
    /// release can only be a tap.
    /// </summary>
    protected bool shouldBeDragging = false;
    /// <summary>
    /// Latches true once movement reaches DRAG_THRESHOLD and stays so until ResetDraggingFlags.
    /// </summary>
    protected bool hasDragExceededThreshold = false;
    /// <summary>
    /// Set when the floating icon first appears in a drag. Later frames then keep the icon shown
    /// even outside the acceptable area, and the scale tween runs once.
    /// </summary>
    protected bool hasAlreadyShownIcon = false;

    protected bool isDraggingLocked = false;
    /// <summary>
    /// While true, OnUpdate keeps the roster scroll view locked.
    /// </summary>
    protected bool                  _isScrollingLocked;

    /// <summary>
    /// No-op defaults so every invoke works without null checks; subclasses assign real handlers.
    /// </summary>
    protected System.Action<string> unitTapCallback                = new System.Action<string>          (a => {});
    protected System.Action<bool>   updateUnitDataCallback         = new System.Action<bool>          (a => {});
    protected System.Action<bool>   panelToggledCallback           = new System.Action<bool>          (a => {});
    protected System.Action         releaseUnitInRosterCallback    = new System.Action                (()=> {});
    protected System.Action         releaseUnitInWorldCallback     = new System.Action                (()=> {});

    /// <summary>
    /// Roster unit whose details popup is open; its Selected highlight follows the popup.
    /// </summary>
    private UnitDragObject activatedUnit;
    
    // Smart object specific contexts
    protected SmartObjectPool   _smartObjectPool;
    private   ResourceCollection _smartObjects;

    protected bool unitDetailsActive;

    /// <summary>
    /// Requests both smart object prefabs. The rest of construction runs in the success callback,
    /// so draggingRoot and the drag icon stay null until then. On failure only an error is logged.
    /// </summary>
    public BaseUnitDragPanelScreen()
    {
        this._smartObjects = ResourceCache.Instance.GetResources(new List<string> { NEW_ROSTER_UNIT_ROOT, COMBAT_UNIT_SMART },
            (resCollection, payload) =>
            {
                _smartObjects = resCollection;
                this.ContinueConstruction(_smartObjects.GetFirst(NEW_ROSTER_UNIT_ROOT).Get() as GameObject, _smartObjects.GetFirst(COMBAT_UNIT_SMART).Get() as GameObject);
            },
            null,
            (resError, payload) =>
            {
                Debug.LogError("Could not load smart objects for BaseUnitDragPanelScreen!");
            });
    }

    /// <summary>
    /// The root must hold its iGUIRoot before DragSmartObjectObtained pushes the icon into it.
    /// </summary>
    private void ContinueConstruction(GameObject rootGO, GameObject dragSmartObject)
    {
        rootGO.name = "GUIDraggingRoot";
        this.draggingRoot = rootGO.GetComponent<iGUI.iGUIRoot>();
        
        this.DragSmartObjectObtained(dragSmartObject);
    }
    
    /// <summary>
    /// Creates a single drag icon inside the dragging root. It is reused for every drag through
    /// SetData and starts hidden.
    /// </summary>
    private void DragSmartObjectObtained(Object prefab)
    {
        this.dragUnitSmartPrefab = prefab;
        this.draggingRosterUnitElements = SmartObjectUtil.PushListItem<CombatUnitSmartElements>(this.draggingRoot, this.dragUnitSmartPrefab);
        this.draggingRosterUnitIcon = this.draggingRosterUnitElements.gameObject.GetComponent<iGUI.iGUIElement>();

        this.draggingRosterUnitIcon.setEnabled(false);
    }

    /// <summary>
    /// Adopts handles passed by the previous screen: each unit's press handler is pointed at this
    /// screen and the handle is stored under its UnitStats uuid. Dictionary.Add throws on a
    /// repeated uuid, so each handle must carry a distinct one.
    /// </summary>
    public override void OnEnter()
    {
        this.shouldPassUnitsToNextScreen = false;

        List<ResourceHandle> existingUnits = (TransitionInfo != null && TransitionInfo.ContainsKey(UNIT_RESOURCE_HANDLES_INFO_KEY)) ? (List<ResourceHandle>) TransitionInfo[UNIT_RESOURCE_HANDLES_INFO_KEY] : null;

        if (existingUnits != null)
        {
            foreach (ResourceHandle unitHandle in existingUnits)
            {
                var unitGO = unitHandle.Get() as GameObject;
                string uuid = unitGO.GetComponent<UnitStats>().uuid;
                unitGO.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = this.SquadUnitClickedDown;

                this.unitPrefabs.Add(uuid, unitHandle);
            }
        }
    }

    /// <summary>
    /// Disables the drag root and, unless units are being passed on, unhooks and releases every
    /// unit handle. It then releases thumbnails and empties all bookkeeping.
    /// </summary>
    public override void OnExit()
    {
        if (this.draggingRoot != null)
        {
            this.draggingRoot.enabled = false;
        }

        if (!this.shouldPassUnitsToNextScreen && this.unitPrefabs != null)
        {
            foreach (ResourceHandle unitHandle in this.unitPrefabs.Values)
            {
                // Clearing the uuid and press handler stops the released object from routing
                // presses back to this screen.
                var unitGO = unitHandle.Get() as GameObject;
                unitGO.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = null;
                unitGO.GetComponent<UnitStats>().uuid = null;
                unitHandle.Release();
            }
        }

        if (this._textureHandles != null)
        {
            foreach( ResourceHandle texHandle in this._textureHandles )
            {
                texHandle.Release();
            }
            this._textureHandles.Clear();
        }

        // Emptied in both cases, so this screen keeps no unit references after exit.
        if (this.unitPrefabs != null)
        {
            this.unitPrefabs.Clear();
        }
        this.ClearLists();
    }

    /// <summary>
    /// Returns the tray's UI elements to the pool, skipping entries that never got Elements, then
    /// empties both lookups.
    /// </summary>
    protected void ClearLists()
    {
        foreach (UnitDragObject unit in this.uuidRosterLookup.Values)
        {
            if (unit.Elements == null)
            {
                continue;
            }

            this._smartObjectPool.CleanElement(unit.Elements.gameObject, false);
        }

        this.uuidWorldLookup.Clear();
        this.uuidRosterLookup.Clear();
    }

    public override void OnShow()
    {
        PopupManager.Instance.Hide(true);
    }

    /// <summary>
    /// Requires construction to have finished, since draggingRoot is dereferenced here.
    /// </summary>
    public override void OnShutdown() 
    {
        this.draggingRoot.removeAll();

        this.draggingRosterUnitIcon = null;

        UnityEngine.Object.Destroy(this.draggingRoot.gameObject);
    }

    /// <summary>
    /// Does nothing while the FTUE overrides input. Otherwise it deselects the previous unit and
    /// looks the uuid up in the roster only; a missing uuid logs an error and opens no popup. For a
    /// found unit it makes that unit the sole entry in CurrentUnitDetail, opens the details popup
    /// and highlights the unit.
    /// </summary>
    protected void DisplayUnitPanel(string unitUUID)
    {
        if (FTUEManager.getInstance().IsFtueOverridingInput()) { return; }

        AudioPoolSystem.Instance.PlayUnitDetailsSound();

        if (activatedUnit != null)
        {
            activatedUnit.Elements.Selected = false;
        }
        activatedUnit = null;

        try
        {
            activatedUnit = this.uuidRosterLookup[unitUUID];
        }
        catch (System.Collections.Generic.KeyNotFoundException)
        {
            Debug.LogError("Couldn't find unit in lists.");
        }

        if (activatedUnit != null)
        {
            Domain.CurrentUnitDetail.Units.Clear();
            Domain.CurrentUnitDetail.Units.Add(activatedUnit.Domain);

            ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible); // Ghetto hack to prevent tween clicking.

            UnitDetailsPopupGS popup = PopupManager.Instance.Show<UnitDetailsPopupGS>() as UnitDetailsPopupGS;
            popup.closeCallback = this.OnClearUnitDetails;
            popup.PositionForDragPanelScreen = true;

            unitDetailsActive = true;

            activatedUnit.Elements.Selected = true;
        }
    }

    /// <summary>
    /// Runs as the popup's close callback and removes the highlight set in DisplayUnitPanel.
    /// </summary>
    private void OnClearUnitDetails()
    {
        unitDetailsActive = false;
        activatedUnit.Elements.Selected = false;
    }

    /// <summary>
    /// Each frame during a press, it reads the pointer and either resolves the release or advances
    /// the drag. Every frame it also recomputes the scroll lock.
    /// </summary>
    public override void OnUpdate()
    {
        if (this.draggingUnitPrefab != null)
        {
            if (Camera.main != null)
            {
                bool isDragging = false;

                // Despite its name, this is true when the pointer x lies right of the tray's right
                // edge, i.e. outside the tray; that branch moves the 3D unit.
                bool overRoster = this.lastInputPosition.x > this.rosterContainer.rect.xMax;
                // Screen.height minus y turns bottom-origin input into top-origin distance. It is
                // true when the pointer is within the GlobalUi Top element's height from the top
                // of the screen.
                bool overBottomNav = Screen.height - lastInputPosition.y <= GlobalUi.Instance.Top.AbsoluteHeight;

                // True when the press began inside the tray's horizontal extent.
                bool startPositionInRoster = this.startInputPosition.x < this.rosterContainer.rect.xMax;

                // None iOS Support
                if (Input.touchCount > 0)
                {
                    // Touch takes priority over the mouse. isDragging stays false once the finger
                    // lifts or cancels or the button is up, which triggers the release path on
                    // this same frame.
                    Touch touch = Input.GetTouch (0);
                    if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    {
                        this.lastInputPosition = touch.position;
                        isDragging = true;
                    }
                }
                else if (Input.GetMouseButton (0))
                {
                    this.lastInputPosition = Input.mousePosition;
                    isDragging = true;
                }

                // Read before CleanDraggingUnitReferences nulls draggingUnitPrefab.
                string uuid = this.draggingUnitPrefab.GetComponent<UnitStats>().uuid;

                if (!isDragging)
                {
                    // A tap needs a release before TAP_THRESHOLD that started in the tray and ends
                    // inside it. For example, a release after 0.15 s back in the tray opens
                    // details, while one after 0.25 s does not. SquadUnitClickedDown presets
                    // tapTime to exactly the threshold, so presses on placed units never tap.
                    if (this.tapTime < TAP_THRESHOLD && startPositionInRoster && !overRoster)   // Triggers selection
                    {
                        this.unitTapCallback.Invoke(uuid);
                        this.DisplayUnitPanel(uuid);
                        this.tapTime = 0f;
                    }
                    else if (this.shouldBeDragging) // Triggers placement
                    {
                        // Over the top bar, the callback is chosen by where the press started;
                        // elsewhere, by whether the pointer is outside the tray (world) or inside
                        // it (roster).
                        if (overBottomNav)
                        {
                            if (startPositionInRoster)
                            {
                                this.releaseUnitInRosterCallback.Invoke();
                            }
                            else
                            {
                                this.releaseUnitInWorldCallback.Invoke();
                            }
                        }
                        else
                        {
                            if (overRoster)
                            {
                                this.releaseUnitInWorldCallback.Invoke();
                            }
                            else
                            {
                                this.releaseUnitInRosterCallback.Invoke();
                            }
                        }
                        this.tapTime = 0f;
                    }

                    // This cleanup runs on every release, including one that was neither a tap nor
                    // a movable drag.
                    this.startInputPosition = Vector3.zero;
                    this.lastInputPosition = Vector3.zero;
                    // Also releases the prefab's handle when the unit did not end up in the world
                    // lookup.
                    this.CleanDraggingUnitReferences(uuid);
                    
                    this._isScrollingLocked = false;
                    this._navBar.InteractionEnabled = true;
                    this.updateUnitDataCallback.Invoke(false);

                    // The place sound plays only if the 3D prefab, not the icon, was following the
                    // pointer at release.
                    if ( this.wasDraggingPrefabLast && !this._unitPlaceError )
                    {
                        AudioPoolSystem.Instance.PlayUnitPlace();
                    }
                }
                else
                {
                    // Movement is measured per axis from the press start, not frame to frame.
                    horizontalMovement = Mathf.Abs(startInputPosition.x - lastInputPosition.x);
                    verticalMovement =  Mathf.Abs(startInputPosition.y - lastInputPosition.y);
                    
                    this._navBar.InteractionEnabled = false;

                    // Once the threshold is crossed, the drag stays a drag even if the pointer
                    // moves back.
                    hasDragExceededThreshold = hasDragExceededThreshold || horizontalMovement >= DRAG_THRESHOLD || verticalMovement >= DRAG_THRESHOLD;

                    if (this.shouldBeDragging && hasDragExceededThreshold)
                    {
                        if (overRoster)
                        {
                            UnitActionsController uac = this.draggingUnitPrefab.GetComponentInChildren<UnitActionsController>();
                            // Matches the first drop point's rotation so the dragged unit faces
                            // like placed units; the list must hold at least one marker.
                            uac.transform.rotation = this.gridPositionComponent.dropPointObjectList[0].transform.rotation;

                            uac.unitCharacterBase.OrientBaseToZAxis();

                            // On the first frame the prefab follows the pointer, it closes popups
                            // and plays the pickup sound.
                            if (!this.wasDraggingPrefabLast)
                            {
                                PopupManager.Instance.Hide(true);
                                AudioPoolSystem.Instance.PlayUnitPickup();

                                // If the icon was shown, scrolling is already locked; otherwise it
                                // is locked here.
                                if (!this.hasAlreadyShownIcon)
                                {
                                    this._isScrollingLocked = true;
                                }
                            }
                            
                            this.wasDraggingPrefabLast = true;
                            this._unitPlaceError = false;

                            if (this.draggingRosterUnitIcon != null)
                            {
                                this.draggingRosterUnitIcon.setEnabled(false);
                            }

                            // A mask with only the UnitDragPlane layer, so the raycast hits
                            // nothing but the drag plane.
                            int layerMask = 1 << LayerMask.NameToLayer("UnitDragPlane");
                            Ray cameraRay = Camera.main.ScreenPointToRay(this.lastInputPosition);
                            Vector3 onScreenPoint = Camera.main.ScreenToViewportPoint(this.lastInputPosition);
                            // Viewport coordinates outside 0..1 mean the pointer has left the
                            // camera view, e.g. x = 1.05 past the right edge. The drag then ends
                            // as a world release at once.
                            if (onScreenPoint.x < 0.0f || onScreenPoint.x > 1.0f || onScreenPoint.y < 0.0f || onScreenPoint.y > 1.0f)
                            {
                                this.releaseUnitInWorldCallback.Invoke();
                                this.CleanDraggingUnitReferences(uuid);
                                this._isScrollingLocked = false;
                                this._navBar.InteractionEnabled = true;
                                this.updateUnitDataCallback.Invoke(false);
                            }
                            else
                            {
                                RaycastHit hitInfo;
                                if (Physics.Raycast(cameraRay, out hitInfo, Mathf.Infinity, layerMask))
                                {
                                    // Raised by BaseToCharacterOffset so the unit's base, not its
                                    // pivot, rests on the plane.
                                    this.draggingUnitPrefab.transform.position = new Vector3(hitInfo.point.x, hitInfo.point.y + uac.BaseToCharacterOffset, hitInfo.point.z);
                                }
                            }
                        }
                        else
                        {
                            if (this.draggingRosterUnitIcon != null)
                            {
                                if (IsDragInAcceptableArea() || this.hasAlreadyShownIcon)
                                {
                                    // Centres the icon on the pointer; Screen.height minus y
                                    // converts to the GUI's top-origin coordinates.
                                    this.draggingRosterUnitIcon.setPosition(new Vector2(this.lastInputPosition.x - (this.draggingRosterUnitIcon.rect.width / 2f), Screen.height - this.lastInputPosition.y - (this.draggingRosterUnitIcon.rect.height / 2f)));
                                    this.draggingRosterUnitIcon.setEnabled(true);

                                    if (!this.hasAlreadyShownIcon)
                                    {
                                        this._isScrollingLocked = true;
                                        this.draggingRosterUnitIcon.scaleTo(1.9f, .75f, iTweeniGUI.EaseType.easeOutElastic);
                                        this.hasAlreadyShownIcon = true;
                                    }
                                }
                            }   

                            // An unplaced unit's prefab is parked offscreen, and the flag is
                            // cleared so leaving the tray again replays the pickup. A placed unit
                            // stays on its marker.
                            if (!this.uuidWorldLookup.ContainsKey(uuid))
                            {
                                this.draggingUnitPrefab.transform.position = OFF_SCREEN_WORLD_POSITION;
                                this.wasDraggingPrefabLast = false;
                            }
                        }
                    }
                }
            }
            // Also runs on the release frame after draggingUnitPrefab was cleared; the next press
            // resets it through ResetDraggingFlags.
            this.tapTime += Time.deltaTime;
        }

        // Scrolling is also locked while any message or modal popup is showing.
        if ( this._isScrollingLocked || MessageManager.Instance.IsMessageShowing() || PopupManager.Instance.IsModal)
        {
            this.rosterTrayScrollView.isLocked = true;
        }
        else
        {
            this.rosterTrayScrollView.isLocked = false;
        }
    }

    /// <summary>
    /// Presses that start outside the tray always qualify. Otherwise the pointer must lie inside
    /// the triangle formed by the start point and both ends of the tray's right edge. For start
    /// (100,300) and an edge at x=200 from y=0 to y=600, point (150,310) is inside, while (105,500)
    /// is outside because at x=105 the triangle spans only y 285..315.
    /// </summary>
    private bool IsDragInAcceptableArea()
    {
        if (!this.rosterContainer.rect.Contains(this.startInputPosition))
        {
            return true;
        }

        Vector3 trayTopPoint = new Vector3(this.rosterContainer.rect.xMax, this.rosterContainer.rect.yMin);
        Vector3 trayBottomPoint = new Vector3(this.rosterContainer.rect.xMax, this.rosterContainer.rect.yMax);

        return this.IsOnSameSide(this.lastInputPosition, this.startInputPosition, trayTopPoint, trayBottomPoint) &&
               this.IsOnSameSide(this.lastInputPosition, trayTopPoint, this.startInputPosition, trayBottomPoint) &&
               this.IsOnSameSide(this.lastInputPosition, trayBottomPoint, trayTopPoint, this.startInputPosition);
    }

    /// <summary>
    /// With z = 0 both cross products point along z, so a non-negative dot means p1 and p2 are on
    /// the same side of line a–b. A point lying on the line also counts.
    /// </summary>
    private bool IsOnSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
    {
        return Vector3.Dot(Vector3.Cross(b - a, p1 - a), Vector3.Cross(b - a, p2 - a)) >= 0;
    }

    /// <summary>
    /// Filters tray units by giant type and by rarity, where 0 means any rarity. The first match is
    /// always taken, and later matches replace it only when their InSquadImage is disabled. The
    /// result is the last such match, else the first match, or null if nothing matches.
    /// </summary>
    public override iGUI.iGUIElement GetUnitButtonForFtue(int rarity, DragArrowStartItemTypes type)
    {
        iGUI.iGUIElement retVal = null;
        foreach (UnitDragObject rosterUnitData in this.uuidRosterLookup.Values)
        {
            bool include = true;

            if (type == DragArrowStartItemTypes.GiantUnit && !rosterUnitData.Definition.Giant)
                include = false;

            if (rosterUnitData.Definition.Rarity != rarity && rarity != 0)
                include = false;

            if (include)
            {
                if (!rosterUnitData.Elements.InSquadImage.enabled || retVal == null)
                {
                    retVal = rosterUnitData.Elements.UnitButton;
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Prefers the world entry over the roster entry for the dragged uuid. It returns null when
    /// nothing is dragged or the uuid is in neither lookup.
    /// </summary>
    protected UnitDragObject GetRelevantDragUnit()
    {
        UnitDragObject uDO = null;

        if (draggingUnitPrefab == null)
        {
            return uDO;
        }

        string uuid = this.draggingUnitPrefab.GetComponent<UnitStats>().uuid;
        if (!uuidWorldLookup.TryGetValue(uuid, out uDO))
        {
            uuidRosterLookup.TryGetValue(uuid, out uDO);
        }
        return uDO;
    }
    
    /// <summary>
    /// Placed units keep their handle; only a unit absent from the world lookup has its prefab
    /// released. It then ends the drag state and hides the icon.
    /// </summary>
    private void CleanDraggingUnitReferences(string uuid)
    {
        if (!this.uuidWorldLookup.ContainsKey(uuid) && this.unitPrefabs.ContainsKey(uuid))
        {
            ResourceHandle oldHandle = this.unitPrefabs[uuid];
            oldHandle.Release();
            this.unitPrefabs.Remove(uuid);
        }
        this.draggingUnitPrefab = null;
        this.draggingRosterUnitIcon.enabled = false;
    }

    public delegate void UnitLoadedCallback(GameObject unit, ResourceHandle handle);

    /// <summary>
    /// A handle already loaded for the UUID is returned synchronously. Otherwise the prefab loads
    /// asynchronously, and on arrival it is registered, wired for presses, stamped with the uuid,
    /// given its base and faction prefab names, and parked offscreen facing -x. A load failure
    /// shows a localized message whose confirmation quits the application.
    /// </summary>
    protected virtual void RequestNewUnitPrefab(UnitDO unitDO, UnitLoadedCallback completedCallback)
    {
        string unitUUID = unitDO.UUID;
        string prefabName = unitDO.UnitDef.UnitPrefab;
        string basePrefabName = unitDO.UnitDef.BasePrefab;
        string factionPrefabName = unitDO.UnitDef.FactionPrefab;

        if (this.unitPrefabs.ContainsKey(unitUUID))
        {
            ResourceHandle uh = this.unitPrefabs[unitUUID];
            completedCallback(uh.Get() as GameObject, uh);
            return;
        }

        var callbackOnFinish = completedCallback;
        ResourceCache.Instance.GetResource(new ResourceName(prefabName), 
        (handle, payload) =>
        {
            GameObject unitGO = handle.Get() as GameObject;

            // Another request for the same UUID may have finished first. The duplicate handle is
            // then released and the already stored one is passed on, so each UUID keeps one
            // handle.
            if (this.unitPrefabs.ContainsKey(unitUUID))
            {
                Debug.LogWarning("Releasing dupe handle for unit " + unitGO.name);
                handle.Release();

                ResourceHandle existing = unitPrefabs[unitUUID];
                callbackOnFinish(existing.Get() as GameObject, existing);
                return;
            }
            
            this.unitPrefabs.Add(unitUUID, handle);
            UnitActionsController uac = unitGO.GetComponentInChildren<UnitActionsController>();
            uac.interactionHandler.UnitPressed = this.SquadUnitClickedDown;
            
            UnitStats unitStatsComponent = unitGO.GetComponent<UnitStats>();
            unitStatsComponent.uuid = unitUUID;

            unitGO.GetComponent<UnitCharacterBase>().SetUnitBasePrefabName(basePrefabName);
            unitGO.GetComponent<UnitCharacterBase>().SetFactionPrefabName(factionPrefabName);

            unitGO.transform.position = OFF_SCREEN_WORLD_POSITION;
            unitGO.gameObject.transform.forward = Vector3.left;

            callbackOnFinish(unitGO, handle);
        },
        null,//progress
        (error, payload) =>
        {
            this.LogError("Error loading units " + error);
            MessageManager.Instance.ShowMessage(
                LocalizationManager.Instance.LocalizeString(ERROR_FAILED_UNIT_LOAD_TITLE_LOC_STRING),
                LocalizationManager.Instance.LocalizeString(ERROR_FAILED_UNIT_LOAD_MESSAGE_LOC_STRING),
                () => 
                {   
                    Application.Quit();
                });
        });
    }


    /// <summary>
    /// Handles a press on a placed 3D unit. It ignores units outside the world lookup, presses
    /// before the drag icon exists, disabled dragging, an active drag, and FTUE control.
    /// </summary>
    protected void SquadUnitClickedDown(GameObject unit)
    {
        string unitUuid = unit.GetComponent<UnitStats>().uuid;

        if (!this.uuidWorldLookup.ContainsKey(unitUuid) || this.draggingRosterUnitElements == null)
        {
            Debug.LogWarning("[BaseUnitDragPanelScreen] Invalid unit being requested");
            return;
        }

        if (!this.draggingEnabled)
        {
            Debug.Log("[BaseUnitDragPanelScreen] Blocked because dragging isn't enabled.");
            return;
        }

        if (this.draggingUnitPrefab != null)
        {
            Debug.Log("[BaseUnitDragPanelScreen] Blocked because I still think I'm dragging " + this.draggingUnitPrefab.name);
            return;
        }

        if (FTUEManager.getInstance().IsFtueOverridingInput()) 
        {
            Debug.Log("[BaseUnitDragPanelScreen] Blocked because FTUE is in charge");
            return; 
        }

        // The drag starts from the unit's own screen position rather than the pointer, so movement
        // is measured from where the unit sits.
        lastInputPosition = startInputPosition = Camera.main.WorldToScreenPoint(unit.transform.position);
        this.draggingUnitPrefab = unit;
        this.draggingRosterUnitElements.SetData(uuidWorldLookup[unit.GetComponent<UnitStats>().uuid].Domain);
        this.draggingRosterUnitIcon.setEnabled(false);
        this.ResetDraggingFlags();
        this.shouldBeDragging = true;
        // Together with the latched threshold, this makes the next frame treat the press as a
        // drag, never a tap.
        this.tapTime = BaseUnitDragPanelScreen.TAP_THRESHOLD; // Edge case premature trigger.
        this.hasDragExceededThreshold = true;

        this.updateUnitDataCallback.Invoke(true);

        AudioPoolSystem.Instance.PlayUnitPickup();
    }

    /// <summary>
    /// isInUse marks the unit as placed, which drives both SquadElement and InWorld.
    /// </summary>
    protected void SetBaseElementData(UnitDragObject unit, bool isInUse = false)
    {
        unit.Elements.UnitId = unit.Domain.UUID;
        unit.Elements.SquadElement = isInUse;
        unit.Elements.OnClickDown = this.UnitItemClickedDown;
        unit.Elements.InWorld = isInUse;

        // The thumbnail handle is appended to _textureHandles so OnExit can release it.
        ResourceCacheUtil.LoadTextureIntoIGUIImage(unit.Definition.ThumbImage, unit.Elements.UnitImage, _textureHandles);
        unit.Elements.InSquadImage.enabled = false;
    }

    /// <summary>
    /// Handles a press on a tray icon. It is ignored while dragging is locked; during an active
    /// drag only the data callback runs.
    /// </summary>
    protected void UnitItemClickedDown(string uuid)
    {
        if (isDraggingLocked)
        {
            return;
        }

        if (this.draggingUnitPrefab == null)
        {
            UnitDragObject unitDragObject = null;
            if (!this.uuidRosterLookup.TryGetValue(uuid, out unitDragObject))
            {
                Debug.Log("Unable to find unit with id: " +  uuid + " in roster.");
                return;
            }

            // A touch start is recorded only if none is stored yet, while a held mouse button
            // always overwrites it.
            if (Input.touchCount > 0 && startInputPosition == Vector3.zero)
            {
                startInputPosition = Input.GetTouch(0).position;
            }
            else if (Input.GetMouseButton(0))
            {
                startInputPosition = Input.mousePosition;
            }

            // A unit with no prefab and no placement loads one asynchronously. OnUpdate stays idle
            // until the callback sets draggingUnitPrefab, which happens after ResetDraggingFlags
            // below.
            if (!this.uuidWorldLookup.ContainsKey(uuid) && !this.unitPrefabs.ContainsKey(unitDragObject.Domain.UUID))
            {
                this.shouldBeDragging = true;
                this.draggingRosterUnitElements.SetData(unitDragObject.Domain);
                {
                    this.RequestNewUnitPrefab(unitDragObject.Domain, (unitGO, handle) =>
                        {
                            this.draggingUnitPrefab = unitGO;
                        });
                }
            }
            else if (this.unitPrefabs.ContainsKey(unitDragObject.Domain.UUID))
            {
                this.shouldBeDragging = false;
                this.draggingUnitPrefab = this.unitPrefabs[unitDragObject.Domain.UUID].Get() as GameObject;
            }
            else
            {
                Debug.LogError("[BaseUnitDragPanelScreen] Selected unit thinks it is currently displayed in the world but there is no relelvant prefab available. Bookkeeping is most likely off.");
            }

            this.ResetDraggingFlags();
        }

        this.updateUnitDataCallback.Invoke(false);
    }

    protected void ShowRosterPanel(bool value)
    {
        this.rosterContainer.enabled = value;
    }

    /// <summary>
    /// Slides the tray to x = -0.45 when hiding or back to 0 when showing, over 0.25 s, and reports
    /// the new visibility to panelToggledCallback.
    /// </summary>
    protected void ToggleRosterPanel()
    {
        Rect targetRect = this.rosterContainer.positionAndSize;
        if (this.isPanelVisible)
        {
            targetRect.x = -0.45f;
        }
        else
        {
            targetRect.x = 0;
        }

        this.isPanelVisible = !this.isPanelVisible;
        this.panelToggledCallback(this.isPanelVisible);

        this.rosterContainer.moveTo(targetRect, 0.25f);   
    }

    /// <summary>
    /// Finds the first placed unit with this UUID; nothing happens when none matches.
    /// </summary>
    protected void RemoveUnitFromMarker(string uuid)
    {
        foreach (UnitDragObject unitData in this.uuidWorldLookup.Values)
        {
            if (unitData.Domain.UUID.Equals(uuid))
            {
                this.RemoveUnitFromMarker(unitData);
                break;
            }
        }
    }

    /// <summary>
    /// Attaches the UI elements and fills them in, marking the unit in-world if the world lookup
    /// has its key. The same elements are also given to the stored world and roster objects with
    /// that key, which may be separate instances.
    /// </summary>
    protected void PrepareUnitDragObject(UnitSmartElements unitElements, UnitDragObject udo)
    {
        udo.Elements = unitElements;
        string key = udo.Domain.UUID;

        bool isInWorld = this.uuidWorldLookup.ContainsKey(key);
        this.SetBaseElementData(udo, isInWorld);
        this.SetSpecificElementData(udo);

        UnitDragObject uudo;
        // Update World
        if (this.uuidWorldLookup.TryGetValue(key, out uudo))
        {
            uudo.Elements = unitElements;
        }

        // Update Roster
        if (this.uuidRosterLookup.TryGetValue(key, out uudo))
        {
            uudo.Elements = unitElements;
        }
    }

    /// <summary>
    /// Hook for subclasses, called from PrepareUnitDragObject after the base data is set.
    /// </summary>
    protected virtual void SetSpecificElementData( UnitDragObject unit )
    {
    }

    /// <summary>
    /// Undoes SnapUnitToMarker: it removes the unit from the world lookup, unhooks and clears its
    /// prefab, drops it from unitPrefabs, and releases the handle. The indexer requires a handle to
    /// exist for the uuid. With updateItem false, the drag object's flags and UI are left
    /// unchanged.
    /// </summary>
    protected void RemoveUnitFromMarker(UnitDragObject unit, bool updateItem = true)
    {
        if (unit == null)
        {
            return;
        }

        var unitHandle = this.unitPrefabs[unit.Domain.UUID];

        if (unitHandle == null)
        {
            return;
        }

        GameObject unitGO = unitHandle.Get() as GameObject;

        if (updateItem)
        {
            unit.isInUse = false;
            unit.Elements.InWorld = false;
            unit.Elements.ValidForView = true;
        }

        this.uuidWorldLookup.Remove(unit.Domain.UUID);
        unitGO.GetComponent<UnitActionsController>().interactionHandler.UnitPressed = null;
        unitGO.GetComponent<UnitStats>().uuid = null;
        this.unitPrefabs.Remove(unit.Domain.UUID);

        unitHandle.Release();
    }

    /// <summary>
    /// Uses the loaded prefab when one exists and otherwise loads it; a missing key shows up as the
    /// caught KeyNotFoundException.
    /// </summary>
    protected void SnapUnitToMarker(UnitDragObject unit, GameObject marker)
    {
        var unitDragObjectLocal = unit;
        var markerGOLocal = marker;
        try
        {
            GameObject unitGO = this.unitPrefabs[unit.Domain.UUID].Get() as GameObject;
            this.SnapUnitToMarkerUnitLoadedCallback(unitGO, unitDragObjectLocal, markerGOLocal);
        }
        catch (System.Collections.Generic.KeyNotFoundException)
        {
            RequestNewUnitPrefab(unit.Domain, (newUnitGO, handle) =>
                {
                    this.SnapUnitToMarkerUnitLoadedCallback(newUnitGO, unitDragObjectLocal, markerGOLocal);
                });
        }
    }

    /// <summary>
    /// Marks the unit placed and adds it to the world lookup only once. The prefab is parented to
    /// the marker at zero local offset with the marker's rotation, and its press handler is wired
    /// for dragging back out.
    /// </summary>
    private void SnapUnitToMarkerUnitLoadedCallback(GameObject unitPrefab, UnitDragObject unit, GameObject marker)
    {
        UnitDragObject unitDragObjectLocal = unit;
        unitDragObjectLocal.isInUse = true;
        unitDragObjectLocal.Elements.InWorld = true;

        if (!this.uuidWorldLookup.ContainsKey(unit.Domain.UUID))
        {
            this.uuidWorldLookup.Add(unit.Domain.UUID, unit);
        }

        unitPrefab.transform.parent = marker.transform;
        unitPrefab.transform.localPosition = Vector3.zero;
        unitPrefab.transform.rotation = marker.transform.rotation;

        UnitActionsController uac = unitPrefab.GetComponentInChildren<UnitActionsController>();
        uac.interactionHandler.UnitPressed = SquadUnitClickedDown;
        uac.unitCharacterBase.OrientBaseToZAxis();

        uac.interactionHandler.PlayMeleeAnimation(null);    // Hacky way to force the idles to propagate
    }

    /// <summary>
    /// Giants go to the combat grid's dedicated giant position when that grid type is present.
    /// Other units take the first marker with no UnitActionsController under it, or the first
    /// marker when all are taken, so the list must not be empty.
    /// </summary>
    public virtual GameObject GetEmptyGridLocation( bool isGiant )
    {
        CombatGridComponent combatGridComponent = this.gridPositionComponent as CombatGridComponent;
        if (isGiant && combatGridComponent != null)
        {
            return combatGridComponent.PlayerGiantPosition.gameObject;
        }

        foreach (GameObject markerGO in this.gridPositionComponent.dropPointObjectList)
        {
            UnitActionsController uac = markerGO.GetComponentInChildren<UnitActionsController>();
            if (uac == null)
            {
                return markerGO;
            }
        }

        return this.gridPositionComponent.dropPointObjectList[0];
    }

    /// <summary>
    /// Returns null for an empty marker list. With strict less-than, a tie keeps the marker listed
    /// earlier.
    /// </summary>
    protected GameObject FindClosestUnitMarker(Vector3 unitPosition)
    {
        float shortestDistance = 0;
        GameObject closestPoint = null;
        foreach (GameObject markerGO in this.gridPositionComponent.dropPointObjectList)
        {
            Vector3 scenePosition = markerGO.transform.position;
            float distance = Vector3.Distance(unitPosition, scenePosition);

            if (closestPoint == null || distance < shortestDistance)
            {
                shortestDistance = distance;
                closestPoint = markerGO;
            }
        }

        return closestPoint;
    }

    /// <summary>
    /// When the definition id is unknown, TryGetValue leaves unitDef null, so Definition ends up
    /// null.
    /// </summary>
    protected UnitDragObject CreateUnit(UnitDO unitDo)
    {
        UnitDragObject newUdo = new UnitDragObject();
        newUdo.Domain = unitDo;
        UnitDefinitionDO unitDef;
        if (!Domain.UnitDefinitions.UnitDefinitions.TryGetValue(newUdo.Domain.UnitDefinitionId, out unitDef))
        {
        }
        newUdo.Definition = unitDef;
        return newUdo;
    }

    /// <summary>
    /// Linear scan that returns the first UUID match, or null.
    /// </summary>
    protected UnitDO FindUnitDoByUuid(List<UnitDO> list, string uuid)
    {
        foreach (UnitDO unitDO in list)
        {
            if (unitDO.UUID == uuid)
            {
                return unitDO;
            }
        }
        return null;
    }

    /// <summary>
    /// Clears per-press movement and timing state. shouldBeDragging and the input positions are
    /// left for callers to set.
    /// </summary>
    protected void ResetDraggingFlags()
    {
        this.horizontalMovement = 0f;
        this.verticalMovement = 0f;
        this.tapTime = 0f;
        this.hasAlreadyShownIcon = false;
        this.hasDragExceededThreshold = false;
        this.wasDraggingPrefabLast = false;
    }
}
