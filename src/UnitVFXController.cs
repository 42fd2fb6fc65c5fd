/*
 * Plays a unit's attack visuals as projectiles, as effects placed at each target, or as a cone at
 * the muzzle. Each effect object comes from an injected allocator and goes back through an
 * injected cleanup callback, so SetObjectAllocationMethod and SetCleanupCallback must be set
 * before any play or tracked effect runs. Spawned objects are tracked with their root particle
 * systems in _currentActiveEffects, which Update polls and releases once every tracked system
 * reaches its duration. PlayEffects stores a completion action that InvokePlayBackComplete fires
 * at most once per call, and Awake precomputes the prefab names exposed through GetVFXList and
 * GetEffectsCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitVFXController : MonoBehaviour, ILoggable {
    public enum VFXType {
        Projectile,
        Targeted,
        Cone
    }
    public VFXType Type;
    public string Ability;
    public string Aura;
    /// <summary>
    /// Prefab names passed to the allocator for the aura effects; PlayFactionEffect, PlayColorAura
    /// and PlayBonusAura choose among them.
    /// </summary>
    public static string FACTION_AURA_PREFAB = "vfx.fx_eff_faction_charge_pre";
    public static string RED_FACTION_AURA_PREFAB = "vfx.fx_eff_redfaction_charge_pre";
    public static string BLUE_FACTION_AURA_PREFAB = "vfx.fx_eff_bluefaction_charge_pre";
    public static string BLACK_FACTION_AURA_PREFAB = "vfx.fx_eff_blackfaction_charge_pre";
    public static string GENERIC_AURA_PREFAB = "vfx.fx_eff_initiative_charge_pre";
    public static string BANNER_AURA_PREFAB = "vfx.fx_eventbonus_pre";
    public static string NEXUS_AURA_PREFAB = "vfx.fx_nexusbonus_pre";
    public string MuzzleFlash;
    public string Impact;
    public string Sustained;
    public GameObject Muzzle;
    public float projectileSpeed = 8.0f;
    public float ConeAbilityDelay = 0.0f;

    /// <summary>
    /// Private members..
    /// </summary>
    int _projectilesSpawned = 0;
    /// <summary>
    /// Incremented once per projectile impact and compared with _projectilesSpawned; playback
    /// completes on the impact that makes the two equal.
    /// </summary>
    int _impactCount = 0;
    /// <summary>
    /// Replaced by each PlayEffects call; projectile indices and impact positions index into it.
    /// </summary>
    List<Vector3> _targets = new System.Collections.Generic.List<Vector3>();
    Transform _muzzleTransform = null;
    /// <summary>
    /// The latest muzzle flash; moving it in Update reads _muzzleTransform, which is set only when
    /// Muzzle is assigned at Awake.
    /// </summary>
    Transform _flashTransform = null;
    /// <summary>
    /// Cleared once invoked, so a completion reported twice by different paths reaches the caller
    /// only once.
    /// </summary>
    Action _vFXPlayBackComplete;
    Action _loadCompleteCallback;
    List<string> _vfxList = new List<string>();
    List<ParticleSystem> _targetedEffectList = new List<ParticleSystem>();

    Func<string, GameObject> _getGameObjectInstance;
    Action<GameObject> _cleanupGameObject;
    /// <summary>
    /// Maps each spawned object to the particle systems on its root only, not its children;
    /// Dictionary.Add throws if the allocator hands back an object that is still tracked.
    /// </summary>
    Dictionary<GameObject, List<ParticleSystem>> _currentActiveEffects = new Dictionary<GameObject, List<ParticleSystem>>();
    /// <summary>
    /// Keys are gathered here first because removing from _currentActiveEffects while enumerating
    /// it would throw.
    /// </summary>
    List<GameObject> _effectsToCleanup = new List<GameObject>();

    [HideInInspector]
    public GameObject _critAuraVfx = null;
    public GameObject _critEffect;
    public GameObject _targetedVfx;
    /// <summary>
    /// Makes Update return early while Cleanup is releasing everything.
    /// </summary>
    bool _cleaningUp = false;

    void Awake() {
        if (Muzzle != null) {
            _muzzleTransform = Muzzle.transform;
        }
        // Number of copies of Ability and Impact to list; stage-wide ability types list five, so a
        // Projectile-type StageProjectile unit with all four names set yields 5 Ability, 1
        // MuzzleFlash, 5 Impact and 1 Sustained entry.
        int projScale = 1;
        if (Type == VFXType.Projectile || Type == VFXType.Targeted) {
            UnitActionsController uac = gameObject.GetComponent<UnitActionsController>();
            if (uac != null) {
                UnitActionsController.AbilityType abType = uac.abilityType;
                if (abType == UnitActionsController.AbilityType.StageTargeted ||
                    abType == UnitActionsController.AbilityType.RandomSingle ||
                    abType == UnitActionsController.AbilityType.StageProjectile ||
                    abType == UnitActionsController.AbilityType.StageTargetedGround) {
                    projScale = 5;
                }
            }
        }

        if (!string.IsNullOrEmpty(Ability)) {
            for (int i = 0; i < projScale; i++) {
                _vfxList.Add(Ability);
            }
        }

        if (!string.IsNullOrEmpty(MuzzleFlash)) {
            _vfxList.Add(MuzzleFlash);
        }

        if (!string.IsNullOrEmpty(Impact)) {
            for (int i = 0; i < projScale; i++) {
                _vfxList.Add(Impact);
            }
        }

        if (!string.IsNullOrEmpty(Sustained)) {
            _vfxList.Add(Sustained);
        }
    }

    void Update() {
        if (_cleaningUp) {
            return;
        }

        //keeps flashes following the Monster as it moves.
        if (_flashTransform != null) {
            _flashTransform.position = _muzzleTransform.position;
        }

        //Cleanup logic
        foreach (KeyValuePair<GameObject, List<ParticleSystem>> entry in _currentActiveEffects) {
            bool cleanup = true;
            foreach (ParticleSystem ps in entry.Value) {
                // One system still short of its duration keeps the whole object alive.
                if (ps.time < ps.duration) {
                    cleanup = false;
                    break;
                }
            }
            if (cleanup) {
                _effectsToCleanup.Add(entry.Key);
            }
        }
        foreach (GameObject go in _effectsToCleanup) {
            _cleanupGameObject(go);
            _currentActiveEffects.Remove(go);
        }
        _effectsToCleanup.Clear();
    }

    /// <summary>
    /// Overwrites any completion action still pending from an earlier call; the target list is
    /// stored as given, not copied.
    /// </summary>
    public void PlayEffects(List<Vector3> targetList, Action PlayComplete) {
        _vFXPlayBackComplete = PlayComplete;
        _targets = targetList;
        switch (Type) {
            case VFXType.Projectile:
                PlayProjectile();
                break;
            case VFXType.Targeted:
                PlayTargeted();
                break;
            case VFXType.Cone:
                PlayCone();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Releases every tracked effect without invoking the pending completion action; the flag is
    /// set and cleared within this call.
    /// </summary>
    public void Cleanup() {
        _cleaningUp = true;
        foreach (KeyValuePair<GameObject, List<ParticleSystem>> entry in _currentActiveEffects) {
            _cleanupGameObject(entry.Key);
        }
        _effectsToCleanup.Clear();
        _currentActiveEffects.Clear();
        _cleaningUp = false;
    }

    public void PlayFactionEffect(UnitFaction faction) {
        // Blue, black and red factions each get their own aura, and any other faction falls back
        // to FACTION_AURA_PREFAB.
        GameObject go = GetActiveGameObject(faction == UnitFaction.BLUE ? BLUE_FACTION_AURA_PREFAB :
            faction == UnitFaction.BLACK ? BLACK_FACTION_AURA_PREFAB :
            faction == UnitFaction.RED ? RED_FACTION_AURA_PREFAB :
            FACTION_AURA_PREFAB, gameObject.transform.position);
        if (go == null) {
            AllocateVFXFailed();
            return;
        }
        // Parenting to the unit makes the aura follow it, and Update still releases it once its
        // root systems finish.
        go.transform.parent = gameObject.transform;
        List<ParticleSystem> ps = new List<ParticleSystem>();
        ParticleSystem[] effects = go.GetComponents<ParticleSystem>();
        foreach (ParticleSystem effect in effects) {
            ps.Add(effect);
        }
        _currentActiveEffects.Add(go, ps);
    }

    public void PlayColorAura(Color color) {
        GameObject go = GetActiveGameObject(GENERIC_AURA_PREFAB, gameObject.transform.position);
        if (go == null) {
            AllocateVFXFailed();
            return;
        }
        go.transform.parent = gameObject.transform;
        // The colour also goes to child systems, but only the root systems below are tracked for
        // cleanup.
        ParticleSystem[] effects = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem effect in effects) {
            effect.startColor = color;
        }
        List<ParticleSystem> ps = new List<ParticleSystem>();
        effects = go.GetComponents<ParticleSystem>();
        foreach (ParticleSystem effect in effects) {
            ps.Add(effect);
        }
        _currentActiveEffects.Add(go, ps);
    }

    public void PlayBonusAura(BattleMode battleMode) {
        // PVE_NEXUS battles get the nexus aura; every other mode gets the banner aura.
        GameObject go = GetActiveGameObject(battleMode == BattleMode.PVE_NEXUS ? NEXUS_AURA_PREFAB : BANNER_AURA_PREFAB, 
            gameObject.transform.position);
        if (go == null) {
            AllocateVFXFailed();
            return;
        }
        go.transform.parent = gameObject.transform;
        _currentActiveEffects.Add(go, new List<ParticleSystem>(go.GetComponents<ParticleSystem>()));
    }

    /// <summary>
    /// The object is moved to the unit but not parented, and from here on Update releases it
    /// through the cleanup callback like any spawned effect.
    /// </summary>
    public void PlayExternalEffect(GameObject go) {
        if (go == null) {
            return;
        }
        go.transform.position = gameObject.transform.position;
        List<ParticleSystem> ps = new List<ParticleSystem>();
        ParticleSystem[] effects = go.GetComponents<ParticleSystem>();
        foreach (ParticleSystem effect in effects) {
            ps.Add(effect);
        }
        _currentActiveEffects.Add(go, ps);
    }

    public void SetObjectAllocationMethod(Func<string, GameObject> getEffectMethod) {
        _getGameObjectInstance = getEffectMethod;
    }

    public void SetCleanupCallback(Action<GameObject> cleanupMethod) {
        _cleanupGameObject = cleanupMethod;
    }

    /// <summary>
    /// Counts repeated names, so a stage-wide unit counts each of its five Ability and five Impact
    /// copies.
    /// </summary>
    public int GetEffectsCount() {
        return _vfxList.Count;
    }

    /// <summary>
    /// Returns the live list, so changes made by a caller alter what this controller reports.
    /// </summary>
    public List<string> GetVFXList() {
        return _vfxList;
    }

    /// <summary>
    /// Spawns one projectile per target, each told its index so HandleImpact can find its target.
    /// Completion waits for the last impact. It comes at once when there is no Ability or no
    /// target, or when an allocation fails, which stops the remaining spawns while already fired
    /// projectiles keep flying.
    /// </summary>
    void PlayProjectile() {
        //Player Muzzle Flash
        if (!string.IsNullOrEmpty(MuzzleFlash)) {
            // Needs Muzzle to be set, unlike the Ability spawn below, which falls back to the unit
            // position.
            GameObject obj = GetActiveGameObject(MuzzleFlash, _muzzleTransform.position);
            if (obj == null) {
                AllocateVFXFailed();
                return;
            }
            _flashTransform = obj.transform;
            List<ParticleSystem> ps = new List<ParticleSystem>();
            ParticleSystem[] effects = obj.GetComponents<ParticleSystem>();
            foreach (ParticleSystem effect in effects) {
                ps.Add(effect);
            }
            _currentActiveEffects.Add(obj, ps);
        }

        if (!string.IsNullOrEmpty(Ability)) {
            for (int i = 0; i < _targets.Count; i++) {
                GameObject projectileGO = null;
                Vector3 target = _targets[i];
                if (Muzzle != null) {
                    projectileGO = GetActiveGameObject(Ability, _muzzleTransform.position);
                } else {
                    projectileGO = GetActiveGameObject(Ability, gameObject.transform.position);
                }
                if (projectileGO == null) {
                    AllocateVFXFailed();
                    return;
                }
                ProjectileController2 ProjectileControllerChild = projectileGO.AddComponent<ProjectileController2>();
                ProjectileControllerChild.ImpactCallback = HandleImpact;
                ProjectileControllerChild.Speed = projectileSpeed;
                ProjectileControllerChild.Target = target;
                ProjectileControllerChild.Fire(i);
                _projectilesSpawned++;
            }
            if (_targets.Count == 0) {
                InvokePlayBackComplete();
            }
        } else {
            InvokePlayBackComplete();
        }
    }

    /// <summary>
    /// Places Ability at every target and reports completion right away without waiting for the
    /// effects to play; Update releases them afterwards.
    /// </summary>
    void PlayTargeted() {
        _targetedEffectList.Clear();
        if (!string.IsNullOrEmpty(MuzzleFlash)) {
            GameObject obj = GetActiveGameObject(MuzzleFlash, _muzzleTransform.position);
            if (obj == null) {
                AllocateVFXFailed();
                return;
            }
            _flashTransform = obj.transform;
            _flashTransform.position = _muzzleTransform.position;
            List<ParticleSystem> ps = new List<ParticleSystem>();
            ParticleSystem[] effects = obj.GetComponents<ParticleSystem>();
            foreach (ParticleSystem effect in effects) {
                ps.Add(effect);
            }
            _currentActiveEffects.Add(obj, ps);
        }

        if (!string.IsNullOrEmpty(Ability)) {
            foreach (Vector3 target in _targets) {
                GameObject go = GetActiveGameObject(Ability, target);
                if (go == null) {
                    AllocateVFXFailed();
                    return;
                }
                _targetedEffectList.Add(go.GetComponent<ParticleSystem>());
                List<ParticleSystem> ps = new List<ParticleSystem>();
                ParticleSystem[] effects = go.GetComponents<ParticleSystem>();
                foreach (ParticleSystem effect in effects) {
                    ps.Add(effect);
                }
                _currentActiveEffects.Add(go, ps);
            }
        }
        InvokePlayBackComplete();
    }

    /// <summary>
    /// Needs Muzzle to be set; the cone is not tracked in _currentActiveEffects, so its coroutine
    /// both keeps it on the muzzle and releases it when its root system stops.
    /// </summary>
    void PlayCone() {
        if (string.IsNullOrEmpty(Ability)) {
            InvokePlayBackComplete();
            return;
        }
        GameObject obj = GetActiveGameObject(Ability, _muzzleTransform.position);
        if (obj == null) {
            AllocateVFXFailed();
            return;
        }
        obj.transform.rotation = _muzzleTransform.rotation;

        StartCoroutine(VFXConeCompleteAfterPlay(obj.GetComponent<ParticleSystem>(), obj));
    }

    /// <summary>
    /// Releases the landed projectile, counts the impact, then places Impact and Sustained at that
    /// projectile's target. An index outside _targets, such as the -1 default of Fire, skips both
    /// effects but still counts.
    /// </summary>
    void HandleImpact(int projectileIndex = 0, GameObject projectileGO = null) {
        if (projectileGO != null) {
            _cleanupGameObject(projectileGO);
        }
        ImpactRegistered();
        if (!string.IsNullOrEmpty(Impact) && projectileIndex >= 0 && projectileIndex < _targets.Count) {
            GameObject impactGO = GetActiveGameObject(Impact, _targets[projectileIndex]);
            if (impactGO == null) {
                this.LogWarning("UnitVFXController: impactGO is null");
            } else {
                impactGO.transform.position = _targets[projectileIndex];
                impactGO.transform.rotation = gameObject.transform.rotation;
                // The impact takes the unit's facing, turned a further 90 degrees about the
                // vertical axis.
                impactGO.transform.Rotate(0, 90, 0);
                List<ParticleSystem> ps = new List<ParticleSystem>();
                ParticleSystem[] effects = impactGO.GetComponents<ParticleSystem>();
                foreach (ParticleSystem effect in effects) {
                    ps.Add(effect);
                }
                _currentActiveEffects.Add(impactGO, ps);
            }
        }

        // Play Sustained Effect
        if (!string.IsNullOrEmpty(Sustained) && projectileIndex >= 0 && projectileIndex < _targets.Count) {
            // An index outside the target list or a failed allocation skips the sustained effect.
            GameObject susGo = GetActiveGameObject(Sustained, _targets[projectileIndex]);
            if (susGo == null) {
                this.LogWarning("UnitVFXController: susGo is null");
                return;
            }
            List<ParticleSystem> ps = new List<ParticleSystem>();
            ParticleSystem[] effects = susGo.GetComponents<ParticleSystem>();
            foreach (ParticleSystem effect in effects) {
                ps.Add(effect);
            }
            _currentActiveEffects.Add(susGo, ps);
        }
    }

    /// <summary>
    /// With three projectiles spawned, the third impact brings _impactCount to 3 and completes
    /// playback.
    /// </summary>
    void ImpactRegistered(ParticleSystem impactEffect = null) {
        _impactCount++;
        if (_impactCount == _projectilesSpawned) {
            InvokePlayBackComplete();
        }
    }

    /// <summary>
    /// Waits for the system to stop, releases its object and completes playback once the last entry
    /// in _targetedEffectList is gone.
    /// </summary>
    IEnumerator CleanTargetedAfterPlay(ParticleSystem ps) {
        while (ps.isPlaying) {
            yield return null;
        }
        _targetedEffectList.Remove(ps);
        _cleanupGameObject(ps.gameObject);
        if (_targetedEffectList.Count == 0) {
            InvokePlayBackComplete();
        }
    }

    /// <summary>
    /// Completion is reported before the cone is released; until then the muzzle keeps steering it
    /// each frame.
    /// </summary>
    IEnumerator VFXConeCompleteAfterPlay(ParticleSystem ps, GameObject coneGO) {
        while (ps.isPlaying) {
            coneGO.transform.position = _muzzleTransform.position;
            coneGO.transform.rotation = _muzzleTransform.rotation;
            yield return null;
        }
        InvokePlayBackComplete();
        _cleanupGameObject(ps.gameObject);
    }

    /// <summary>
    /// A null from the allocator is returned untouched and each caller checks for it; otherwise the
    /// object is placed and activated before use.
    /// </summary>
    GameObject GetActiveGameObject(string goName, Vector3 position) {
        GameObject go = _getGameObjectInstance(goName);
        if (go == null) {
            return go;
        }
        go.transform.position = position;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Raises each target position by its mesh bounds' half-height, or by a quarter of the height
    /// for giants, so extents.y 1.2 gives +1.2 or +0.6. Targets without a SkinnedMeshRenderer are
    /// skipped, so indices may not match the input, and each kept target must carry UnitStats.
    /// </summary>
    public static List<Vector3> GetTargetsFixedHeight(List<GameObject> targets) {
        List<Vector3> targetPositions = new List<Vector3>();
        foreach (GameObject go in targets) {
            Vector3 targetLocation = go.transform.position;
            SkinnedMeshRenderer meshRenderer = go.GetComponentInChildren<SkinnedMeshRenderer>();
            if (meshRenderer == null) {
                continue;
            }
            float bodyHeightOffset = 0.0f;
            if (go.GetComponent<UnitStats>().IsGiant) {
                bodyHeightOffset = meshRenderer.bounds.extents.y / 2;
            } else {
                bodyHeightOffset = meshRenderer.bounds.extents.y;
            }
            targetLocation = new Vector3(targetLocation.x, targetLocation.y + bodyHeightOffset, targetLocation.z);
            targetPositions.Add(targetLocation);
        }
        return targetPositions;
    }

    /// <summary>
    /// Reports completion so the caller is not left waiting; tracked effects already spawned stay
    /// in place for Update to release.
    /// </summary>
    void AllocateVFXFailed() {
        this.LogWarning("Unable to allocate cached vfx object.");
        InvokePlayBackComplete();
    }

    void InvokePlayBackComplete() {
        if (_vFXPlayBackComplete != null) {
            _vFXPlayBackComplete();
            _vFXPlayBackComplete = null;
        }
    }
}
