/*
 * Drives one fortify slot widget that shows either the slot's committed child unit or a pending
 * candidate set through SetChildUnit, along with the stat bonus the slot gives or would give.
 * SetSlotData binds a FortifySlotDO and drops any candidate. SetChildUnit records a candidate
 * whose slotted definition is stored in _childUnitDef, and a non-null _childUnitDef is what counts
 * as an unconfirmed change. Both paths end in UpdateUnitPortrait and UpdateChildStatBonus, which
 * read these shared fields to switch between portrait and background art and to write the bonus
 * label. The static Mode, shared by every slot, decides whether a filled slot shows its remove
 * control.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using iGUI;

public class FortifySlotSmartElements : Elements, ILoggable
{
    public enum FortifyMode
    {
        Fortify,
        Unfortify,
    }

    public enum BonusDeltaMode
    {
        Top,
        Bottom,
        None
    }

    /// <summary>
    /// Opacity of the portrait and tier images while they show a committed unit; a pending
    /// candidate is drawn at full opacity 1.
    /// </summary>
    private const float CONFIRMED_UNIT_OPACTIY = .75f;

    [SerializeField] private iGUIImage _background;
    [SerializeField] private iGUIContainer _dropLocation;
    [SerializeField] private iGUIImage _unitPortrait;
    [SerializeField] private iGUIImage _highlight;
    [SerializeField] private iGUIButton _unitButton;

    [SerializeField] private Texture2D _healthIcon;
    [SerializeField] private Texture2D _powerIcon;
    [SerializeField] private Texture2D _healthBackground;
    [SerializeField] private Texture2D _powerBackground;
    [SerializeField] private Texture2D _healthBackgroundLocked;
    [SerializeField] private Texture2D _powerBackgroundLocked;

    [SerializeField] private iGUIContainer _bonusDeltaContainer;
    [SerializeField] private iGUIContainer _topBonusDeltaContainer;
    [SerializeField] private iGUIContainer _bottomBonusDeltaContainer;
    [SerializeField] private iGUIImage _topBonusDeltaBuffType;
    [SerializeField] private iGUILabel _topBonusDeltaAmount;
    [SerializeField] private iGUIImage _bottomBonusDeltaBuffType;
    [SerializeField] private iGUILabel _bottomBonusDeltaAmount;

	[SerializeField] private iGUIContainer _container;

    [SerializeField] private iGUIContainer _offsetContainer;

    [SerializeField] private iGUIImage _tier;
    [SerializeField] private iGUIContainer _removeContainer;
    [SerializeField] private iGUIButton _removeButton;

    public iGUIImage FortifySlotBackground;

    /// <summary>
    /// Handles for textures loaded into the portrait and tier images. UpdateUnitPortrait releases
    /// and clears them before each reload, so only the current textures stay held.
    /// </summary>
    private List<ResourceHandle>        _resourceHandles = new List<ResourceHandle>();
    private bool                        _allowHighlight;
    /// <summary>
    /// UUID of the pending candidate unit, handed to ClickedDown. It is empty when no candidate is
    /// set, including right after SetSlotData.
    /// </summary>
    private string                      _childUnitUUID;
    /// <summary>
    /// Definition the candidate would have once slotted, from FindUnitDefWhenSlotted. While
    /// non-null it means unconfirmed changes and takes precedence over the slot's committed child
    /// for display and bonus math.
    /// </summary>
    private UnitDefinitionDO            _childUnitDef;
    private FortifySlotDO               _parentSlot;

    /// <summary>
    /// Invoked when the unit button is pressed, with the candidate UUID; the button is enabled only
    /// while SetChildUnit holds a non-null unit.
    /// </summary>
    public Action<string> ClickedDown;


    public Rect DropLocation
    {
        get { return _dropLocation.getAbsoluteRect(); }
    }

    public string CurrentChildUnitId
    {
        get { return _childUnitUUID; }
    }

    public FortifySlotDO CurrentSlot
    {
        get { return _parentSlot; }
    }

	public iGUIContainer Container
	{
	    get
	    {
	        return _container;
	    }
	}

    public iGUIContainer RemoveContainer
    {
        get
        {
            return _removeContainer;
        }
    }

    public iGUIButton RemoveButton
    {
        get
        {
            return _removeButton;
        }
    }

    /// <summary>
    /// A pending candidate wins over the slot's committed child; the result is null when neither
    /// exists or no slot is bound.
    /// </summary>
    public UnitDefinitionDO CurrentChildUnitDef
    {
        get
        {
            if (_childUnitDef != null)
            {
                return _childUnitDef;
            }

            if (_parentSlot != null)
            {
                return _parentSlot.FindChildUnitDef();
            }

            return null;
        }
    }

    /// <summary>
    /// Static, so one value applies to every slot. It is read only when a slot runs RefreshUI or
    /// UpdateUnitPortrait, so a change shows only after those calls.
    /// </summary>
    public static FortifyMode Mode { get; set; }

    #region Interface Methods

    //------------------------------------------
    private void Awake()
    //------------------------------------------
    {
        // Wired in Awake so presses are reported from the start, before any slot data is bound.
        _unitButton.clickDownCallback = UnitClickCallback;
    }

    //------------------------------------------
	public void SetPositionAndSize(Rect positionAndSize)
    //------------------------------------------
	{
		_container.positionAndSize = positionAndSize;
	}

    //------------------------------------------
    public Rect GetPositionAndSize()
    //------------------------------------------
    {
        return _container.positionAndSize;
    }

    //------------------------------------------
	public void SetPositionOffset(Vector2 offset)
    //------------------------------------------
	{
	    // Moves the inner offset container and leaves the rect set on _container by
	    // SetPositionAndSize as it is.
	    _offsetContainer.setX(offset.x);
	    _offsetContainer.setY(offset.y);
	}

    //------------------------------------------
    private void UnitClickCallback(iGUIElement elm)
    //------------------------------------------
    {
        if (ClickedDown != null)
        {
            ClickedDown(_childUnitUUID);
        }
    }

    //------------------------------------------
    public void ToggleBonusDeltaMode(BonusDeltaMode mode)
    //------------------------------------------
    {
        // With None both containers are disabled; Top or Bottom enables exactly one of them.
        _bottomBonusDeltaContainer.setEnabled(mode == BonusDeltaMode.Bottom);
        _topBonusDeltaContainer.setEnabled(mode == BonusDeltaMode.Top);
    }

    //------------------------------------------
    public void ClearSlotData()
    //------------------------------------------
    {
        // With null, the refresh below shows the background, hides the portrait, tier and bonus,
        // and keeps whatever background image was last assigned.
        SetSlotData(null);
    }

    //------------------------------------------
    public void SetSlotData(FortifySlotDO parentSlot)
    //------------------------------------------
    {
        // The stored slot is replaced and the pending candidate is dropped, so the slot shows
        // only what the new data holds.
        _parentSlot = parentSlot;
        _childUnitUUID = string.Empty;
        _childUnitDef = null;
        _unitButton.setEnabled(false);
        if (_parentSlot != null)
        {
            // The bound slot's lock state and type choose the background, and both bonus icons
            // share the same health or power icon.
            _background.image = FindBackgroundImage(parentSlot);
            _topBonusDeltaBuffType.image = _parentSlot.Type == FortifySlotType.Health ? _healthIcon : _powerIcon;
            _bottomBonusDeltaBuffType.image = _topBonusDeltaBuffType.image;
        }

        if (CurrentSlot != null)
        {
            string localizedTooltip = string.Empty;
            // CurrentSlot returns _parentSlot, so this runs under the same condition as the block
            // above; lock state is checked before type when choosing the tooltip.
            if (!CurrentSlot.Locked)
            {
                if (CurrentSlot.Type == FortifySlotType.Health)
                {
                    localizedTooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_HEALTH_SLOT_1");
                }
                else
                {
                    localizedTooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_POWER_SLOT_1");
                }
            }
            else
            {
                localizedTooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_LOCKED_SLOT_1");
            }

            _background.label.tooltip = localizedTooltip;
            // Only the top icon and top amount receive the bonus tooltip; the bottom pair is left
            // unchanged.
            _topBonusDeltaBuffType.label.tooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_SLOT_BONUS_1");
            _topBonusDeltaAmount.label.tooltip = LocalizationManager.Instance.Localize("HOVER_FORTIFY_SLOT_BONUS_1");
        }

        // Both refreshes read _childUnitDef, which was cleared above, so they show the slot's
        // committed state.
        UpdateUnitPortrait();
        UpdateChildStatBonus();
    }

    //------------------------------------------
    private Texture FindBackgroundImage(FortifySlotDO parentSlot)
    //------------------------------------------
    {
        // Lock state wins over type, so a locked health slot gets _healthBackgroundLocked.
        if (parentSlot.Locked)
        {
            return parentSlot.Type == FortifySlotType.Health ? _healthBackgroundLocked : _powerBackgroundLocked;
        }

        return parentSlot.Type == FortifySlotType.Health ? _healthBackground : _powerBackground;
    }

    //------------------------------------------
    public bool HasUnconfirmedChanges
    //------------------------------------------
    {
        get
        {
            // Stays true until SetSlotData runs or SetChildUnit receives null or runs with no slot
            // bound.
            return (_childUnitDef != null);
        }
    }

    //------------------------------------------
    public void SetChildUnit(UnitDO unit)
    //------------------------------------------
    {
        _childUnitUUID = unit != null ? unit.UUID : string.Empty;
        if (unit != null)
        {
            _unitButton.setEnabled(true);

            // With no bound slot, the UUID is stored and the button is enabled, but _childUnitDef
            // stays null, so no unconfirmed change is reported.
            _childUnitDef = _parentSlot != null ? _parentSlot.FindUnitDefWhenSlotted(unit.UnitDef) : null;
        }
        else
        {
            _unitButton.setEnabled(false);
            _childUnitDef = null;
        }

        UpdateUnitPortrait();
        UpdateChildStatBonus();
    }

    //------------------------------------------
    private void UpdateChildStatBonus()
    //------------------------------------------
    {
        // The bonus is hidden when no slot is bound, or when the slot has neither a committed
        // child nor a candidate.
        if (_parentSlot == null || (!_parentSlot.HasChildUnit && !HasUnconfirmedChanges))
        {
            _bonusDeltaContainer.setEnabled(false);
            return;
        }

        _bonusDeltaContainer.setEnabled(true);

        Color color = Color.white;
        string value = String.Empty;

        if (HasUnconfirmedChanges)
        {
            // Compares the bonus total with the candidate against the current total. For example,
            // health 5 and power 0 with the candidate against 2 and 0 now gives +3 in bright
            // green; a negative delta is bright red and zero is white.
            int delta = UnconfirmedBonusSlotHealth + UnconfirmedBonusSlotPower - (BonusSlotPower + BonusSlotHealth);
            color = (delta == 0 ? Color.white : (delta > 0 ? UIUtils.StyleBrightGreen : UIUtils.StyleBrightRed));
            // The format has three sections: 3 gives "+3", -2 gives "-2", and 0 gives "+0".
            value = delta.ToString("+#;-#;+0");
        }
        else
        {
            // Without a candidate, the committed total is shown in white.
            value = (BonusSlotPower + BonusSlotHealth).ToString("+#;-#;+0");
        }

        _topBonusDeltaAmount.label.text = value;
        _topBonusDeltaAmount.labelColor = color;
        _bottomBonusDeltaAmount.label.text = value;
        _bottomBonusDeltaAmount.labelColor = color;
    }

    //------------------------------------------
    public int BonusSlotPower
    //------------------------------------------
    {
        get
        {
            return (_parentSlot != null ? _parentSlot.CalculateCurrentBonusPower() : 0);
        }
    }

    //------------------------------------------
    public int BonusSlotHealth
    //------------------------------------------
    {
        get
        {
            return (_parentSlot != null ? _parentSlot.CalculateCurrentBonusHealth() : 0);
        }
    }

    //------------------------------------------
    public int BonusSlotUnfortifyCost
    //------------------------------------------
    {
        get
        {
            // Rarity 1 reads index 0 of the configured cost list, rarity 2 reads index 1, and so
            // on; the lookup uses the committed child, not the candidate.
            return (_parentSlot != null ? Config.Instance.GetRemoveFortifyGemCostByRarity()[_parentSlot.FindChildUnitDef().Rarity-1] : 0);
        }
    }

    //------------------------------------------
    public int UnconfirmedBonusSlotPower
    //------------------------------------------
    {
        get
        {
            // Zero without a candidate, which is why UpdateChildStatBonus only uses these values
            // while HasUnconfirmedChanges is true.
            return (_parentSlot != null && _childUnitDef != null ? _parentSlot.CalculateBonusPowerWithChild(_childUnitDef) : 0);
        }
    }

    //------------------------------------------
    public int UnconfirmedBonusSlotHealth
    //------------------------------------------
    {
        get
        {
            return (_parentSlot != null && _childUnitDef != null ? _parentSlot.CalculateBonusHealthWithChild(_childUnitDef) : 0);
        }
    }

    //------------------------------------------
	public int CalculateUnconfirmedTierBonusDelta()
    //------------------------------------------
	{
        // Tier bonus with the candidate minus the current one, e.g. 4 with the candidate against 1
        // now gives 3; zero without a slot or candidate. The rarity and faction deltas below
        // follow the same pattern.
        return (_parentSlot != null && _childUnitDef != null ? _parentSlot.CalculateTierBonusWithChild(_childUnitDef) - _parentSlot.CalculateTierBonus() : 0);
	}

    //------------------------------------------
    public int CalculateUnconfirmedRarityBonusDelta()
    //------------------------------------------
    {
        return (_parentSlot != null && _childUnitDef != null ? _parentSlot.CalculateRarityBonusWithChild(_childUnitDef) - _parentSlot.CalculateRarityBonus() : 0);
    }

    //------------------------------------------
    public int CalculateUnconfirmedFactionBonusDelta()
    //------------------------------------------
    {
        return (_parentSlot != null && _childUnitDef != null ? _parentSlot.CalculateFactionBonusWithChild(_childUnitDef) - _parentSlot.CalculateFactionBonus() : 0);
    }

    //------------------------------------------
    public void AllowHighlight(bool allowHighlight)
    //------------------------------------------
    {
        _allowHighlight = allowHighlight;
        // The highlight shows only while allowed and a candidate is pending; UpdateUnitPortrait
        // applies the same rule after each data change.
        _highlight.setEnabled(_allowHighlight && HasUnconfirmedChanges);
    }

    //------------------------------------------
    public void RefreshUI()
    //------------------------------------------
    {
        // Chooses the unit the same way UpdateUnitPortrait does, but only updates the remove
        // control, so a Mode change shows without reloading textures.
        UnitDefinitionDO unitDef = _childUnitDef != null ? _childUnitDef : (_parentSlot != null ? _parentSlot.FindChildUnitDef() : null);

        if (unitDef != null)
        {
            _removeContainer.setEnabled(Mode == FortifyMode.Unfortify);
        }
        else
        {
            _removeContainer.setEnabled(false);
        }
    }
    #endregion

    #region Private Methods

    //------------------------------------------
    private void UpdateUnitPortrait()
    //------------------------------------------
    {
        // Releasing first means the list afterwards holds only the handles for the textures loaded
        // below.
        foreach (ResourceHandle handle in _resourceHandles)
        {
            handle.Release();
        }
        _resourceHandles.Clear();

        // Candidate first, then the slot's committed child.
        UnitDefinitionDO unitDef = _childUnitDef != null ? _childUnitDef : (_parentSlot != null ? _parentSlot.FindChildUnitDef() : null);

        _highlight.setEnabled(_allowHighlight && HasUnconfirmedChanges);

        if (unitDef != null)
        {
            _removeContainer.setEnabled(Mode == FortifyMode.Unfortify);

            _unitPortrait.setEnabled(true);
            _background.setEnabled(false);
            _tier.setEnabled(true);
            _unitPortrait.setOpacity(HasUnconfirmedChanges ? 1f : CONFIRMED_UNIT_OPACTIY);			// Slightly dimmed if this is within the fortify slot
            _tier.setOpacity(HasUnconfirmedChanges ? 1f : CONFIRMED_UNIT_OPACTIY);

            // The tier texture name comes from the definition's promotion level cast to
            // PromoteIconEnum.
            string tierString = ResourceCacheUtil.FormatEnumAsTextureString((PromoteIconEnum)unitDef.PromotionLevel);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(tierString, _tier, _resourceHandles);

            ResourceCacheUtil.LoadTextureIntoIGUIImage(unitDef.ThumbImage, _unitPortrait, _resourceHandles);
            // The frame goes into composite layer 0 of the same image that holds the thumbnail.
            ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unitDef.FrameImage, _unitPortrait, 0, _resourceHandles);
        }
        else
        {
            // An empty slot shows the background art and hides the portrait, tier and remove
            // control.
            _removeContainer.setEnabled(false);
            _tier.setEnabled(false);
            _background.setEnabled(true);
            _unitPortrait.setEnabled(false);
        }
    }

    //------------------------------------------
    public void SetHighlightOpacity(float opacity)
    //------------------------------------------
    {
        // Applies only while the highlight is enabled, so a hidden highlight keeps its earlier
        // opacity.
        if (_highlight.enabled)
        {
            _highlight.setOpacity(opacity);
        }
    }
    #endregion
}
