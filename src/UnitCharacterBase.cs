/*
 * Loads a unit's base prefab and faction-icon prefab by name from ResourceCache without blocking,
 * then places and orients them. The base goes under UnitBaseLocationMarker, and the icon goes
 * under the marker that the base's CharacterBaseData provides. Each setter stores a name, clears
 * that part's requested flag and calls RequestResources, which issues a load only for a part whose
 * flag is clear. Each load callback swaps in the new handle, releases the old one, tries to place
 * the icon and runs the caller's one-shot callback. The parts may arrive in either order, so the
 * icon is placed by whichever load completes the pair. CleanResources releases both handles and
 * forgets the names and callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitCharacterBase : MonoBehaviour
{
    [HideInInspector]
    ResourceHandle _unitBaseResourceHandle = null;

    [HideInInspector]
    ResourceHandle _unitFactionIconResourceHandle = null;

    [HideInInspector]
    string _unitBasePrefabName = null;

    string _unitFactionPrefabName = null;

    public GameObject UnitBaseLocationMarker;


    /// <summary>
    /// Taken from the loaded base. It supplies the icon's marker, so LocateFactionIcon does nothing
    /// until the base has loaded.
    /// </summary>
    CharacterBaseData _charBaseData;
    /// <summary>
    /// Set when OrientBaseToZAxis runs before a named part has loaded. Update polls it and repeats
    /// the orientation once UnitBase exists.
    /// </summary>
    bool _orientAfterPartsLoad = false;

    /// <summary>
    /// These flags mean a request has been issued, not that it has finished. Without them,
    /// RequestResources, which runs from Start and from every setter, would ask twice for the same
    /// name.
    /// </summary>
    bool _initializedBase = false;
    bool _initializedFaction = false;

    /// <summary>
    /// One-shot callbacks. Each runs once after the next successful load of its part and is then
    /// cleared.
    /// </summary>
    Action _baseLoadedCallback = null;
    Action _factionLoadedCallback = null;

    public GameObject UnitBase
    {
        get
        {
            if (_unitBaseResourceHandle == null)
            {
                return null;
            }
            // The as cast yields null if the cached resource is not a GameObject.
            return _unitBaseResourceHandle.Get() as GameObject;
        }
    }

    public GameObject UnitFactionIcon
    {
        get
        {
            if (_unitFactionIconResourceHandle == null)
            {
                return null;
            }
            return _unitFactionIconResourceHandle.Get() as GameObject;
        }
    }

    void Start()
    {
        // This check only logs. RequestResources still runs, logs again if a base name is set, and
        // skips loading the base.
        if (UnitBaseLocationMarker == null)
        {
            Debug.LogError("No base location marker was specified for unit " + gameObject.name);
        }

        RequestResources();
    }

    public string GetFactionPrefabName()
    {
        return _unitFactionPrefabName;
    }

    /// <summary>
    /// Replaces any pending faction callback. The old icon handle stays in place until the new load
    /// callback releases it.
    /// </summary>
    public void SetFactionPrefabName(string name, Action factionLoadedCallback = null)
    {
        _unitFactionPrefabName = name;
        _initializedFaction = false;
        _factionLoadedCallback = factionLoadedCallback;
        RequestResources();
    }

    public void SetUnitBasePrefabName(string name, Action baseLoadedCallback = null)
    {
        _unitBasePrefabName = name;
        _initializedBase = false;
        _baseLoadedCallback = baseLoadedCallback;
        RequestResources();
    }

    void Update()
    {
        // The flag is cleared before the call, so the retry runs once unless OrientBaseToZAxis
        // sets the flag again.
        if (_orientAfterPartsLoad && UnitBase != null)
        {
            _orientAfterPartsLoad = false;
            OrientBaseToZAxis();
        }
    }

    public void OrientFigureToCamera(Camera camera = null)
    {
        if (UnitBase != null)
        {
            // Camera.main is read before the camera argument is checked, so a main camera must
            // exist whenever a base is loaded, even when a camera is passed.
            Vector3 targetLocation = UnityEngine.Camera.main.transform.position;
            if (camera != null)
            {
                targetLocation = camera.transform.position;
            }

            // Flattening the target to this object's own height makes LookAt turn only about the
            // vertical axis. This rotates the whole object, not just the base.
            targetLocation.y = gameObject.transform.position.y;
            gameObject.transform.LookAt(targetLocation);
        }
    }

    public void OrientBaseToTarget(Vector3 lookTarget)
    {
        if (UnitBase != null)
        {
            // The target is flattened to the base's height so the base turns about the vertical
            // axis only.
            lookTarget.y = UnitBase.transform.position.y;
            UnitBase.transform.LookAt(lookTarget);
        }
    }

    public void OrientBaseToCamera(Camera camera = null)
    {
        Vector3 targetLocation;
        if (camera == null)
        {
            targetLocation = UnityEngine.Camera.main.transform.position;
        }
        else
        {
            targetLocation = camera.transform.position;
        }

      
        OrientBaseToTarget(targetLocation);
    }

    public void OrientBaseToZAxis()
    {
        if (UnitBase != null)
        {
            // LookRotation(up, forward) turns the base's local z axis to world up and its y axis
            // to world forward. The icon instead gets LookRotation(forward, up), which equals the
            // identity rotation.
            UnitBase.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);
        }
        else if (!string.IsNullOrEmpty(_unitBasePrefabName))
        {
            // The orientation is deferred only when a name is set, so a unit with no base never
            // leaves the flag raised.
            _orientAfterPartsLoad = true;
        }

        if (UnitFactionIcon != null)
        {
            UnitFactionIcon.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        }
        else if (!string.IsNullOrEmpty(_unitFactionPrefabName))
        {
            _orientAfterPartsLoad = true;
        }
    }

    // Orient both base and faction icon to generally face forwards (z-axis)
    public void OrientBaseForward()
    {
        if (UnitBase != null)
        {
            // These are the same rotations as OrientBaseToZAxis, applied relative to the parent
            // markers and never deferred. Both load callbacks call this as each part arrives.
            UnitBase.transform.localRotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);
        }

        if (UnitFactionIcon != null)
        {
            UnitFactionIcon.transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        }
    }

    /// <summary>
    /// The names are cleared too, so a later RequestResources, such as the one in Start, loads
    /// nothing until a setter supplies a name again.
    /// </summary>
    public void CleanResources()
    {
        if (_unitBaseResourceHandle != null)
        {
            _unitBaseResourceHandle.Release();
            _unitBaseResourceHandle = null;
            _charBaseData = null;
            _initializedBase = false;
        }
        
        if (_unitFactionIconResourceHandle != null)
        {
            _unitFactionIconResourceHandle.Release();
            _unitFactionIconResourceHandle = null;
            _initializedFaction = false;
        }

        _unitBasePrefabName = null;
        _unitFactionPrefabName = null;
        _baseLoadedCallback = null;
        _factionLoadedCallback = null;
    }

    public void RequestResources()
    {
        // The flag is set before the load request, so calls made while that load is in flight do
        // not issue a second request.
        if (!_initializedBase && !string.IsNullOrEmpty(_unitBasePrefabName))
        {
            _initializedBase = true;

            // Without a marker to parent under, the base is not requested at all. The flag stays
            // set, so the load is not retried until a setter clears it.
            if (UnitBaseLocationMarker == null)
            {
                Debug.LogError("A base name was specified but no location marker was set. " + gameObject.name);
            }
            else
            {
                // The cache key is "prefab." plus the name. For example, a base named Knight
                // requests "prefab.Knight".
                ResourceCache.Instance.GetResource("prefab." + _unitBasePrefabName,
                    (ResourceHandle handle, List<object> extraPayload) =>
                    {
                        // The previous base is released only when the new handle arrives. The
                        // release is skipped if the cache hands back the same handle, so the
                        // handle being kept is never released.
                        if (_unitBaseResourceHandle != null && _unitBaseResourceHandle != handle)
                        {
                            _unitBaseResourceHandle.Release();
                        }
                        _unitBaseResourceHandle = handle;
                        // This is read before placement so that LocateFactionIcon, called next,
                        // can find the icon marker. If the icon loaded first, it gets placed at
                        // this point.
                        _charBaseData = UnitBase.GetComponent<CharacterBaseData>();

                        // Zero local position and unit local scale put the base exactly on the
                        // marker, at the marker's scale.
                        UnitBase.transform.parent = UnitBaseLocationMarker.transform;
                        UnitBase.transform.localPosition = Vector3.zero;
                        UnitBase.transform.localScale = Vector3.one;

                        LocateFactionIcon();
                        OrientBaseForward();

                        if (_baseLoadedCallback != null)
                        {
                            _baseLoadedCallback();
                            _baseLoadedCallback = null;
                        }
                    },
                    null,
                    (ResourceError error, List<object> extraPayload) =>
                    {
                        Debug.LogError("Error loading base handle from resource cache: " + error);
                    },
                    null,
                    true);
            }
        }

        // With no faction name, the flag is simply marked done. SetFactionPrefabName clears it
        // again when a name is given later.
        if (string.IsNullOrEmpty(_unitFactionPrefabName))
        {
            _initializedFaction = true;
        }
        else if (!_initializedFaction)
        {
            _initializedFaction = true;
            ResourceCache.Instance.GetResource("prefab." + _unitFactionPrefabName,
                (ResourceHandle handle, List<object> extraPayload) =>
                {
                    if (_unitFactionIconResourceHandle != null && _unitFactionIconResourceHandle != handle)
                    {
                        _unitFactionIconResourceHandle.Release();
                    }
                    _unitFactionIconResourceHandle = handle;

                    // The icon is placed only if the base and its CharacterBaseData already exist.
                    // Otherwise the base's load callback places it later.
                    LocateFactionIcon();
                    OrientBaseForward();

                    if (_factionLoadedCallback != null)
                    {
                        _factionLoadedCallback();
                        _factionLoadedCallback = null;
                    }
                },
                null,
                (ResourceError error, List<object> extraPayload) =>
                {
                    Debug.LogError("Error loading faction icon handle from resource cache: " + error);
                },
                null,
                true);
        }
    }

    public void LocateFactionIcon()
    {
        if (UnitFactionIcon != null && UnitBase != null && _charBaseData != null)
        {
            // The marker comes from the loaded base prefab, so each base decides where its icon
            // sits.
            GameObject baseIconLocation = _charBaseData.UnitFactionIconLocationMarker;

            if (baseIconLocation != null)
            {

                UnitFactionIcon.transform.parent = baseIconLocation.transform;
                UnitFactionIcon.transform.localPosition = Vector3.zero;
                // The icon is scaled to 0.95 in the marker's local space, slightly smaller than
                // the marker itself.
                UnitFactionIcon.transform.localScale = Vector3.one*0.95f;
            }
        }
    }
}
