using UnityEngine;
using System.Collections.Generic;
using System;
using iGUI;

/// <summary>
/// Unit overlay that follows a unit on screen and uses references already present on the SmartElements.
/// </summary>
public class UnitOverlaySmartElements : Elements {

	/// <summary>
	/// Ordered from empty to full health; FindHealthValueColor picks an entry by rounding the
	/// percentage across the array's indices.
	/// </summary>
	private static readonly Color[] HEALTH_COLORS = new Color[] {
		new Color(1,0,0), new Color(1,0.5f,0), new Color(1,1,0), new Color(0.8784314f,255,0), new Color(0,1,0)};

	// UI members
	[HideInInspector] public iGUIContainer pvpOverlayDetailsContainer;
	[HideInInspector] public iGUILabel levelLabel;
	[SerializeField] iGUIButton _nameplateButton;
	[HideInInspector] public iGUILabel nameLabel;
	[HideInInspector] public iGUIImage topLeftFactionBorderImage;
	[HideInInspector] public iGUIImage topRightFactionBorderImage;
	[HideInInspector] public iGUIImage bottomLeftFactionBorderImage;
	[HideInInspector] public iGUIImage bottomRightFactionBorderImage;
	[HideInInspector] public iGUILabel unitPowerLabel;
	[HideInInspector] public iGUILabel unitHealthLabel;

	[Inject] LocalizationManager _lm;

	private iGUIContainer _parentContainer;

	// non-UI
	private GameObject _target;
	public UnitDO Unit {get;private set;}

	public void OnPreDisplay() {
		UpdateScreenLocation();
	}

	private void LateUpdate() {
		UpdateScreenLocation();
	}

	private void Awake() {
		this.Inject();
	}

	/// <summary>
	/// Unit is assigned first because SetBattleData falls back to it when battleData is null.
	/// </summary>
	public void SetData(UnitDO unit, UnitBattleDataDO battleData, GameObject unitPrefab, iGUIContainer parentContainer, iGUIEventCallback nameplateCallback) {
		Unit = unit;

		_parentContainer = parentContainer;
		_parentContainer.refreshRect();
		_target = unitPrefab;
		levelLabel.label.text = unit.Level.ToString();
		nameLabel.label.text = _lm.Localize(unit.UnitDef.DefaultName);

		SetBattleData(battleData);

		// if there is no faction, the border images needn't be enabled
		topLeftFactionBorderImage.enabled = topRightFactionBorderImage.enabled = bottomLeftFactionBorderImage.enabled = bottomRightFactionBorderImage.enabled 
			= !unit.UnitDef.Faction.isNone();

		// Single, quad and two-colour factions are handled in ColorFactionBorderImages; borders
		// stay disabled with no faction.
		if (!unit.UnitDef.Faction.isNone()) {
			ColorFactionBorderImages(unit.UnitDef.Faction);
		}

		if (_nameplateButton != null) {
			_nameplateButton.clickUpCallback = nameplateCallback;
		}

		UpdateScreenLocation();
		pvpOverlayDetailsContainer.setEnabled(true);
	}

	public void SetBattleData(UnitBattleDataDO battleData) {
		if (battleData != null) {
			unitHealthLabel.label.text = battleData.Health.ToString();
			// allies stay white; opponents are colored by their remaining health percentage
			unitHealthLabel.labelColor = battleData.Ally ? Color.white :FindHealthValueColor(battleData.PercentHealth);
			// pvp (ally/opponent) details
			unitPowerLabel.label.text = battleData.Power.ToString();
		} else {
			// just use the unit's default power and max health
			unitHealthLabel.label.text = Unit.Health.ToString();
			unitHealthLabel.labelColor = Color.white;
			unitPowerLabel.label.text = Unit.Power.ToString();
		}
	}

	/** based on the unit factions, color the border images for this guy */
	private void ColorFactionBorderImages(UnitFactionDO faction) {
		// get all of our faction sections
		List<UnitFaction> factions = faction.AsList();
		// An empty list hides all four corners even though SetData enabled them.
		if (factions.Count == 0) {
			topLeftFactionBorderImage.enabled = topRightFactionBorderImage.enabled = bottomLeftFactionBorderImage.enabled = bottomRightFactionBorderImage.enabled = false;
		} else if (factions.Count == 1) {
			// all four border sides share the same faction color
			ColorFactionBorderImage(topLeftFactionBorderImage, factions[0]);
			ColorFactionBorderImage(topRightFactionBorderImage, factions[0]);
			ColorFactionBorderImage(bottomLeftFactionBorderImage, factions[0]);
			ColorFactionBorderImage(bottomRightFactionBorderImage, factions[0]);
		} else if (factions.Count == 4) {
			// we have a quad faction unit, so assign them
			ColorFactionBorderImage(topLeftFactionBorderImage, factions[0]);
			ColorFactionBorderImage(topRightFactionBorderImage, factions[1]);
			ColorFactionBorderImage(bottomLeftFactionBorderImage, factions[2]);
			ColorFactionBorderImage(bottomRightFactionBorderImage, factions[3]);
		} else {
			// first color found goes on the left corners, the second on the right corners
			bool rightCornersNeedColoring = false;
			// Only the four listed factions are used; the first match colours the left corners,
			// the second the right corners, and the loop then stops. With a single match the right
			// corners keep their previous colour.
			foreach (UnitFaction f in factions) {
				if ( f.Equals(UnitFaction.BLACK)
					|| f.Equals(UnitFaction.BLUE)
					|| f.Equals(UnitFaction.RED)
					|| f.Equals(UnitFaction.WHITE)) {

					ColorFactionBorderImage(rightCornersNeedColoring ? topRightFactionBorderImage : topLeftFactionBorderImage, f);
					ColorFactionBorderImage(rightCornersNeedColoring ? bottomRightFactionBorderImage : bottomLeftFactionBorderImage, f);
					if (rightCornersNeedColoring) {
						return;
					}
					rightCornersNeedColoring = true;
				}
			}
		}
	}

	private void ColorFactionBorderImage(iGUIImage image, UnitFaction faction) {
		image.setBackgroundColor(FactionColorLookup.For(faction));
	}

	private void UpdateScreenLocation() {
		// Skips positioning while the parent is disabled, so the nameplate keeps its last
		// position.
		if (_target != null && _parentContainer.enabled) {
			Vector3 screenPos = Camera.main.WorldToScreenPoint(_target.transform.position);
			// Screen space has y growing upward while the GUI root grows downward, so y is flipped
			// against the root height.
			screenPos.y = iGUIRoot.instance.containerRect.height - screenPos.y;
			Vector2 screenCoord = new Vector2(
				Mathf.Clamp(screenPos.x, 0, iGUIRoot.instance.containerRect.width),
				Mathf.Clamp(screenPos.y, 0, iGUIRoot.instance.containerRect.height));

			//set drawers position 
			screenCoord.y -= pvpOverlayDetailsContainer.rect.height*1.5f;

			screenCoord.x -= pvpOverlayDetailsContainer.rect.width/2;
			// The 2.1 lower bound keeps the plate from touching the top and left edges; only the
			// lower edge is kept in bounds this way, so the plate can still run past the right or
			// bottom edge.
			screenCoord.y = Mathf.Clamp(screenCoord.y, 2.1f, iGUIRoot.instance.containerRect.height);

			screenCoord.x = Mathf.Clamp(screenCoord.x, 2.1f, iGUIRoot.instance.containerRect.width);

			// Must do this or the Nameplates jump around at screen transition.
			screenCoord.x -= iGUIRoot.instance.containerRect.x;
			screenCoord.y += iGUIRoot.instance.containerRect.y;

			pvpOverlayDetailsContainer.setPosition(new Vector2(screenCoord.x, screenCoord.y));
		}
	}

	private Color FindHealthValueColor(float percentHealth) {
		percentHealth = Mathf.Clamp(percentHealth, 0, 1);
		// Full health returns white rather than the last array entry. With five colours, 0.6 maps
		// to index round(2.4) = 2.
		if (percentHealth < 1) {
			int index = Mathf.RoundToInt(percentHealth * (HEALTH_COLORS.Length - 1));
			index = Mathf.Clamp(index, 0, HEALTH_COLORS.Length - 1);
			return HEALTH_COLORS[index];
		}
		return Color.white;
	}
}
