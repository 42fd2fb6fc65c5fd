/*
 * Drives one battle unit: it stores what an ability needs and switches the unit's state machine
 * between idle, ability and return states. PlayAbility saves the battle's callbacks, action index
 * and target list, then picks the entry state from abilityType. Those states reach back through
 * UpdateStats, DisplayBattleMessages, UnitAtStage and UnitActionCompleted, which invoke the saved
 * callbacks with the action index. Start records the starting pose, finds the animator and stage,
 * and makes sure the unit has a collider and a kinematic rigidbody. Clean and StopImmediate reset
 * the unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UnitStats))]
[RequireComponent(typeof(UnitAudio))]
[RequireComponent(typeof(UnitCharacterBase))]
[RequireComponent(typeof(UnitVFXController))]
[RequireComponent(typeof(UnitPointBurstController))]
[RequireComponent(typeof(UnitInteractionHandler))]
public class UnitActionsController : UnitControllerFSM {

	/// <summary>
	/// RandomSingle has no case in PlayAbility and ends in its error branch.
	/// </summary>
	public enum AbilityType{
		Targeted, 
		StageProjectile, 
		StageTargeted, 
		TargetedAOE,
		StageTargetedAOE,
		StageProjectileAOE,
		ConeAOE,
		StageTargetedGround,
		RandomSingle
	};

	public enum UnitStatus {
		Stunned,
		Highlighted
	};
	
	public enum UnitAnimations { Melee, Projectile, Death };
	private UnitStatus unitStatus;
	
	public AbilityType abilityType;
	
	
	/// <summary>
	/// Seconds, counted from entering the return-to-start state, before the unit may go Idle. It is
	/// also the floor for the targeted AOE timeout.
	/// </summary>
	public float MinimunDelayAfterAbility = 0;

	/// <summary>
	/// Duration and amount handed to ShakePosition on the main camera by ShakeIfGiant.
	/// </summary>
	public const float LARGE_UNIT_SHAKE_DURATION = 0.5f;
	public static readonly Vector3 LARGE_UNIT_SHAKE_THRESHOLD = new Vector3(0, 0, 1);
	
	/// <summary>
	/// These four getters call GetComponent on every access. RequireComponent above keeps each of
	/// these components on the same object.
	/// </summary>
	[HideInInspector]
	public UnitVFXController vfxController
	{
		get { return GetComponent<UnitVFXController>(); }
	}

	[HideInInspector]
	public UnitCharacterBase unitCharacterBase
	{
		get { return GetComponent<UnitCharacterBase>(); }
	}

	[HideInInspector]
	public UnitAudio sfxController
	{
		get { return GetComponent<UnitAudio>(); }
	}

	[HideInInspector]
	public UnitInteractionHandler interactionHandler
	{
		get { return GetComponent<UnitInteractionHandler>(); }
	}
	
	/// <summary>
	/// -1 until PlayAbility sets it. It is passed to every battle callback and reset by Clean.
	/// </summary>
	private int actionIndex = -1;
	
	[HideInInspector]
	public GameObject StageGO;
	/// <summary>
	/// Holds the caller's list itself, not a copy, so Clean's Clear also empties the list the
	/// battle passed in.
	/// </summary>
	private List<GameObject> targets;
	[HideInInspector]
	public List<GameObject> Targets {
		get { return targets; }
	}

	/// <summary>
	/// Recorded by InitializeFSM. The return state moves the unit back here and snaps it to this
	/// point.
	/// </summary>
	private Vector3 startingPosition;
	public Vector3 StartingPosition {
		get { return startingPosition; }
	}

	private Quaternion startingOrientation;
	public Quaternion StartingOrientation {
		get { return startingOrientation; }
	}

	private Action<int> battleActionCompleted;
	public Action<int> BattleActionCompleted {
		get {return battleActionCompleted;}
	}
	
	private Action<int> updateTargetStats;
	public Action<int> UpdateTargetStats {
		get { return updateTargetStats; }
	}
	
	private Action<int> displayBattleMessages;
	private Action _unitAtStage;
	
	public float moveSpeed = 1.0f;
	private Animator animator;
	public Animator UnitAnimator {
		get { return animator; }
	}
	private Dictionary<AbilityType, int> animatorStateHashes = new Dictionary<AbilityType, int>();
	public Dictionary<AbilityType, int> AnimatorStateHashes {
		get{ return animatorStateHashes; }
	}
	private const string MECANIM_MELEE_ABILITY = "MeleeAbility";
	private const string MECANIM_PROJECTILE_ABILITY = "ProjectileAbility";
	
	[HideInInspector]
	public bool inCombat;
	/// <summary>
	/// Extra renderers that ToggleUnitMesh shows and hides together with the main mesh.
	/// </summary>
	[SerializeField]
	Renderer[] otherUnitRenderers;
	private Renderer unitRenderer;
	public GameObject UnitMesh {
		get {
			if (unitRenderer == null) {
				return null;
			}
			return unitRenderer.gameObject;
		}
	}
	[HideInInspector]
	public bool criticalAbility;
	
	/// <summary>
	/// Takes the first SkinnedMeshRenderer on this object or its children. UnitMesh returns null
	/// when there is none.
	/// </summary>
	void Awake() {
		unitRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
	}
	
	void Start () {
		InitializeFSM();
		// Target Identification
		if(gameObject.GetComponent<Collider>() == null){
			// Added only when no collider exists. The capsule is centred 0.4 up and 2.5 tall, and
			// Unity's default radius of 0.5 becomes 0.75.
			CapsuleCollider collider = gameObject.AddComponent<CapsuleCollider>();
			collider.center = new Vector3(0f, 0.4f, 0f);
			collider.radius *= 1.5f;
			collider.height = 2.5f;
		}
		if(gameObject.GetComponent<Rigidbody>() == null) {
			gameObject.AddComponent<Rigidbody>();
		}
		// Kinematic, so gravity and collisions do not move the body while its collider stays in
		// place.
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
	}
	
	public override void Update () {
		base.Update();
	}

	/// <summary>
	/// Must run before any state reads UnitAnimator, StartingPosition or StageGO, since all are
	/// assigned here. The Idle transition comes last, after they are set.
	/// </summary>
	public void InitializeFSM() {
		startingPosition = transform.position;
		startingOrientation = transform.rotation;
		animator = GetComponentInChildren<Animator>();
		// Found by name. The stage states move the unit toward this object's position.
		StageGO = GameObject.Find("BattleStage");
		
		// With exactly two layers, the second layer gets full weight so it blends on top of the
		// base layer.
		if(animator.layerCount == 2) {
			animator.SetLayerWeight(1, 1.0f);
		}
		
		Transition(new UCS_Idle());
	}
	
	/// <summary>
	/// Callbacks and targets are stored before the transition, so the new state can use them from
	/// its first step.
	/// </summary>
	public void PlayAbility(Action<int> actionComplete, Action<int> updateStats, Action<int> displayMessages, int aIndex, List<GameObject> targetList, bool criticalHit, Action OnStage = null) {
		displayBattleMessages = displayMessages;
		_unitAtStage = OnStage;
		actionIndex = aIndex;
		battleActionCompleted = actionComplete;
		updateTargetStats = updateStats;
		targets = targetList;
		// Targeted and StageTargeted both start UCS_MoveToStageTargeted, and ConeAOE goes straight
		// to UCS_ConeAbility.
		switch (abilityType) {
		case AbilityType.Targeted:
			Transition(new UCS_MoveToStageTargeted());
			break;
		case AbilityType.TargetedAOE:
			Transition(new UCS_MoveToStageTargetedAOE());
			break;
		case AbilityType.StageProjectile:
			Transition(new UCS_MoveToStageProjectile());
			break;
		case AbilityType.StageProjectileAOE:
			Transition(new UCS_MoveToStageProjectileAOE());
			break;
		case AbilityType.StageTargeted:
			Transition(new UCS_MoveToStageTargeted());
			break;
		case AbilityType.StageTargetedAOE:
			Transition(new UCS_MoveToStageTargetedAOE());
			break;
		case AbilityType.ConeAOE:
			Transition(new UCS_ConeAbility());
			break;
		case AbilityType.StageTargetedGround:
			Transition(new UCS_MoveToStageTargetedGround());
			break;
		// RandomSingle lands here. The error is logged and no transition is made.
		default:
			this.LogError("Trying to use unsupported ability type: " + abilityType);
			break;
		}
	}
	
	/// <summary>
	/// Compares against the full path hash of the melee state, so the bool is only raised when that
	/// state is not already current.
	/// </summary>
	public void PlayUnitAnimation() {
		if(UnitAnimator != null) {
			// only play first attack animation
			if (UnitAnimator.GetCurrentAnimatorStateInfo(0).nameHash != 
				Animator.StringToHash("Base Layer.MeleeAbility")) {
				UnitAnimator.SetBool(MECANIM_MELEE_ABILITY, true);
			}
		}
	}
	
	public void MoveUnitToStartingPositionEndTurn() {
		Transition(new UCS_MoveToStartingPosition());
	}
	
	public void SetStatusState(UnitStatus newStatus, bool state) {
		switch (newStatus) {
			case UnitStatus.Stunned:
				break;
			case UnitStatus.Highlighted:
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Forwards only while a state is active. StopImmediate sets CurrentState to null, so a VFX
	/// callback that arrives afterwards is ignored.
	/// </summary>
	public void UpdateStats() {
		if (CurrentState != null && updateTargetStats != null) {
			updateTargetStats(actionIndex);
		}
	}
	
	/// <summary>
	/// Called from the return-to-start state's Exit, so the battle learns the action is done when
	/// the unit leaves that state.
	/// </summary>
	public void UnitActionCompleted() {
		if (battleActionCompleted != null) {
			battleActionCompleted(actionIndex);
		}
	}
	
	/// <summary>
	/// StopImmediate runs first, so animation and state stop before the callbacks and target list
	/// are dropped.
	/// </summary>
	public void Clean() {
		inCombat = false;
		StopImmediate();
		if(targets != null)
			targets.Clear();
		
		// The starting pose is zeroed here, and InitializeFSM records a new one.
		startingPosition = Vector3.zero;
		startingOrientation = Quaternion.identity;
		actionIndex = -1;
		battleActionCompleted = null;
		updateTargetStats = null;
		displayBattleMessages = null;
		_unitAtStage = null;
		criticalAbility = false;
		vfxController.Cleanup();
	}
	
	/// <summary>
	/// Like UpdateStats, it does nothing when no state is active.
	/// </summary>
	public void DisplayBattleMessages() {
		if (CurrentState != null) {
			displayBattleMessages(actionIndex);
		}
	}
	
	/// <summary>
	/// Optional hook from PlayAbility. UCS_StageProjectileAbility calls it on Enter.
	/// </summary>
	public void UnitAtStage() {
		if(_unitAtStage != null)
			_unitAtStage();
	}
	
	public void ToggleUnitMesh(bool show) {
		unitRenderer.enabled = show;
		foreach(Renderer r in otherUnitRenderers){
			r.enabled = show;
		}
	}

	/// <summary>
	/// Height of the mesh above the base marker: a mesh at y 1.2 and a marker at y 0.2 give 1.0. It
	/// logs and returns 0 when any piece is missing.
	/// </summary>
	public float BaseToCharacterOffset {
		get {
			if (UnitMesh == null || unitCharacterBase == null || unitCharacterBase.UnitBaseLocationMarker == null) {
				this.Log("Can't calcluate base-to-character offset for unit " + gameObject.name + " becasue either the mesh, UCB script, or base location marker is unavailable.");
				return 0;
			}

			return UnitMesh.transform.position.y - unitCharacterBase.UnitBaseLocationMarker.transform.position.y;
		}
	}

	/// <summary>
	/// Clearing both ability bools lets the animator leave any ability state. Setting CurrentState
	/// to null also turns off UpdateStats and DisplayBattleMessages.
	/// </summary>
	public void StopImmediate() {
		UnitAnimator.SetBool(MECANIM_MELEE_ABILITY, false);
		UnitAnimator.SetBool(MECANIM_PROJECTILE_ABILITY, false);
		vfxController.Cleanup();
		CurrentState = null;
	}

	/// <summary>
	/// Only units whose UnitStats report IsGiant shake the main camera.
	/// </summary>
	public void ShakeIfGiant() {
		if (gameObject.GetComponent<UnitStats>().IsGiant) {
			iTweeniGUI.ShakePosition(Camera.main.gameObject, LARGE_UNIT_SHAKE_THRESHOLD, LARGE_UNIT_SHAKE_DURATION);
		}
	}
}
