/*
 * Shows the detail panel for one unit: name, level, XP bar, power, health, crit chance, ability,
 * initiative and rarity, plus promotion and faction icons loaded through the resource cache. Two
 * waiters gate display: the view load callback and OnEnter lead to ReadyToShow, which marks the
 * state initialized and applies the stored layout; ReadyToShow plus OnShow then lead to FadeIn,
 * which enables the view and fills it in ShowUnit. When XP data for the unit's earlier state is
 * supplied, OnUpdate steps through each gained level, easing a second XP bar and pulsing the
 * changed labels. OnExit drops animation state, releases icons and runs the close callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Protos;
using UnityEngine;
using iGUI;

public class UnitDetailsPopupGS : GameState
{
   
	/// <summary>
	/// Resolved from the injector on every access rather than cached.
	/// </summary>
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
	public override bool IsModal { get { return false; } }

    public const string XP_ANIMATION_DATA = "XP_ANIMATION_DATA";

    /// <summary>
    /// Snapshot of the unit before an XP gain, passed in TransitionInfo under XP_ANIMATION_DATA;
    /// xpStart and xpEnd are the XP bar range of that earlier level.
    /// </summary>
    public class XpAnimationData
    {
        public int level;
        public int xpStart;
        public int xpEnd;
        public int xp;
        public int health;
        public int power;
    }

    /// <summary>
    /// One displayed stage of the level-up sequence: a level and the stats shown on reaching it.
    /// </summary>
    public class XpAnimationStep
    {
        public int level;
        public int health;
        public int power;
    }

    public const string UNIT_DO_KEY = "UnitDO";

    private readonly View<UnitDetailsPopupElements> _view = new View<UnitDetailsPopupElements>();
    private readonly Waiter _loadWaiter = new Waiter();
    private readonly Waiter _showWaiter = new Waiter();
    private UnitDO _currentUnit;
    private XpAnimationData _previousUnit;

    public Action closeCallback;

    private Easing _xpEasing;
    private Queue<XpAnimationStep> _levelUpAnimationSteps;
    private float _pulseTimer;
    public bool ShouldPulse;
    private ResourceCollection _images;

    public const float ROSTER_ASPECT_RATIO = 0.47f;
    public const float ROSTER_HEIGHT = 0.88f;
    private bool _positionForDragPanelScreen;
    private const float PULSE_ANIMATION_LENGTH = 0.5f;
    private const float PULSE_ANIMATION_SCALE = 1.15f;

    private readonly Vector2 STAT_PULSE_OFFSET = new Vector2(0.89f, 0);

    public UnitDetailsPopupGS()
    {
        Initialized = false;
        // ReadyToShow feeds the second waiter, so FadeIn needs the view callback, OnEnter and
        // OnShow all reported.
        _loadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(ReadyToShow);
        _showWaiter.Wait(ReadyToShow).Wait(OnShow).OnFinished(FadeIn);
    }

    public bool PositionForDragPanelScreen
    {
        set
        {
            _positionForDragPanelScreen = value;
            // Before initialization the value is only stored; ReadyToShow assigns it again so the
            // layout is applied once the view exists.
            if (Initialized)
            {
                var yPos = value ? 1f : 0.5f;
                // In the drag panel layout on a 1920x1080 screen the width becomes 1920 -
                // 1080*0.88*0.47 ≈ 1473.3; otherwise the fixed values 0.55 wide and 0.8 high are
                // used.
                var height = value ? 1f - GlobalUi.Instance.Top.Height/Screen.height : 0.8f;
                var width = 
                    value ? Screen.width - Screen.height*ROSTER_HEIGHT*ROSTER_ASPECT_RATIO : 0.55f;
                //could only allow clicking on the unit details popup when its on the drag panel screen
                
                _view.Elements.HorizontalContainer.setY(yPos);
                _view.Elements.HorizontalContainer.setHeight(height);
                _view.Elements.HorizontalContainer.setWidth(width);
                // The click catcher accepts clicks, and closes the popup, only in the drag panel
                // layout.
                _view.Elements.ClickCatcherElement.ignoreClicks = !value;
                _view.Elements.ClickCatcherElement.enabled = value;
                _view.Elements.ClickCatcherElement.clickCallback = (iGUIEventCallback)OnClose;
            }
               
        }
    }
 
    /// <summary>
    /// The function sets the chance to crit label value. This allows us to update the crit level without having to rebuild the unit panel entirely. If you want to set the chance to crit level when the panel is initializing then do not call this method until after the panel is set up
    /// </summary>
    /// <param name="chanceToCritLevel">The training level of the unit</param>
    /// <param name="playPulseAnimation">Plays a pulse animation on the label, which is ideal for training level-ups because they are drawing attention to the fact that the value changed</param>
    public void SetChanceToCritLevel(int chanceToCritLevel, bool playPulseAnimation)
    {
        // Returns early when the view has no elements, e.g. before Startup's callback has run or
        // after shutdown.
        if (_view == null || _view.Elements == null)
        {
            Debug.LogWarning("Cannot set the chance to crit label because the view isn't ready");
            return;
        }
        // e.g. a training level of 12 shows "12%".
        _view.Elements.CritLabel.label.text = string.Format("{0}%", chanceToCritLevel);

        if (playPulseAnimation)
        {
            PlayPulseAnimation(_view.Elements.CritLabel, STAT_PULSE_OFFSET);
        }
    }

    private void PlayPulseAnimation(iGUILabel label, Vector2 offsetAdjustment)
    {
        // The scale pulse runs first; it logs the inactive case itself, and this method then
        // returns without moving the label.
        PlayPulseAnimation(label);

        if (!label.gameObject.activeInHierarchy) return;

       //Store the original position/size of the metric
        var originalPos = new Rect(label.positionAndSize);

       //Slightly move the metric label to the right -- This is a cosmetic adjustment since we are scaling the elements
        var offsetPos = new Rect(offsetAdjustment.x, offsetAdjustment.y, originalPos.width, originalPos.height);
        // The offset vector is used as the absolute x and y of the target rect, not added to the
        // original position, while width and height are kept; the return tween gets the same 0.5
        // for both its timing arguments.
        label.moveTo(offsetPos, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutCubic);
        //Move it back to its original origin
        label.moveTo(originalPos, PULSE_ANIMATION_LENGTH, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutCubic);
    }

    /// <summary>
    /// Plays a pulse animation for the specified label.
    /// </summary>
    /// <param name="label">Label.</param>
    private void PlayPulseAnimation(iGUILabel label)
    {
        // Both tweens work from the current scale: e.g. 1 grows to 1.15 over 0.5 s, and a second
        // tween, given 0.5 for both its timing arguments, brings it back to 1.
        if (!label.gameObject.activeInHierarchy)
        {
            Debug.LogWarning("Cannot play animation on " + label.name + " because the GameObject isn't active");
            return;
        }

        //Scale the label
        label.scaleTo(label.scale, label.scale * PULSE_ANIMATION_SCALE,
            PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutCubic);

        //Scale the label back
        label.scaleTo(label.scale * PULSE_ANIMATION_SCALE, label.scale,
            PULSE_ANIMATION_LENGTH, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInOutCubic);
    }

    private void ShowUnit()
    {
        // While an earlier icon request is still loading this call returns without redrawing; a
        // finished one is released before new icons are requested.
        if (_images != null)
        {
            if (!_images.IsComplete())
            {
                return;
            }
            _images.ReleaseAll();
        }

        var images = new List<string>();

        if (Domain.CurrentUnitDetail.Units.Count != 0)
        {
            _currentUnit = Domain.CurrentUnitDetail.Units[0];
        }

        // A unit passed in TransitionInfo wins over the first unit of the domain's current detail
        // list.
        if (TransitionInfo != null)
        {
            if (TransitionInfo.Contains(UNIT_DO_KEY))
            {
                _currentUnit = (UnitDO)TransitionInfo[UNIT_DO_KEY];
            }

            if (TransitionInfo.Contains(XP_ANIMATION_DATA))
            {
                _previousUnit = (XpAnimationData)TransitionInfo[XP_ANIMATION_DATA];
            }
        }
        
        string asset = ResourceCacheUtil.FormatEnumAsTextureString((PromoteIconEnum)_currentUnit.UnitDef.PromotionLevel);
        images.Add(asset);

        // An empty asset name means the unit shows no faction icon, so nothing is requested for
        // it.
        var factionAsset = UnitFactionUtil.GetUnitFactionIconAsset(_currentUnit.UnitDef);
        if (factionAsset != string.Empty)
        {
            _view.Elements.FactionImage.setEnabled(true);
            images.Add(factionAsset);
            
        }
        else
        {
            _view.Elements.FactionImage.setEnabled(false);
        }
        

        ShouldPulse = false;
        _pulseTimer = 0.0f;
        _view.Elements.StandardContainer.setEnabled(true);

        UnitDefinitionDO unitDefinition;
        
        // Without a definition the method stops here, so labels keep their previous text and no
        // icons are requested.
        if (!Domain.UnitDefinitions.UnitDefinitions.TryGetValue(_currentUnit.UnitDefinitionId,
            out unitDefinition))
        {
            Debug.LogError("Unit Definition not found for unit definition id: " + _currentUnit.UnitDefinitionId + String.Empty);
            return;
        }

        _view.Elements.UnitTitleLabel.label.text = LocalizationManager.Instance.LocalizeString(unitDefinition.DefaultName);
        // e.g. a max level of 30 shows "/30" beside the current level.
        _view.Elements.MaxLevel.label.text = "/" + unitDefinition.MaxLevel;

        // Titles
        _view.Elements.PromoteTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_COMBINATION");
        _view.Elements.CritTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_CRITICAL");
        SetChanceToCritLevel(_currentUnit.TrainingLevel, false);

        _view.Elements.XPTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_XP");

        // The level-up animation runs only when earlier data exists and its XP differs; the old
        // bar starts from the earlier level's range and value.
        if (_previousUnit != null && _previousUnit.xp != _currentUnit.Xp)
        {
            _view.Elements.CurrentLevel.label.text = _previousUnit.level.ToString();

            _view.Elements.XPBar.min = _previousUnit.xpStart;
            _view.Elements.XPBar.max = _previousUnit.xpEnd;
            SetXpBarValue(_view.Elements.XPBar, _previousUnit.xp);
            
            _view.Elements.XPBar.setEnabled(true);
            _view.Elements.XPBarNew.setEnabled(true);

            _levelUpAnimationSteps = BuildLevelUpAnimationSteps(_previousUnit, _currentUnit);
            // Applies the first step at once, without pulsing, so the labels show the earlier
            // level before OnUpdate continues the sequence.
            UpdateLevelUpAnimation(false);
        }
        else
        {
            // At max level the bar spans 0 to XpEnd instead of starting at XpStart.
            _view.Elements.XPBar.min = _currentUnit.IsMaxLevel() ? 0 : _currentUnit.XpStart;
            _view.Elements.XPBar.max = _currentUnit.XpEnd;
            SetXpBarValue(_view.Elements.XPBar, _currentUnit.Xp);
            _view.Elements.XPBarNew.setEnabled(false);

            _view.Elements.PowerLabel.label.text = _currentUnit.Power.ToString();
            _view.Elements.HPLabel.label.text = _currentUnit.Health.ToString();
            _view.Elements.CurrentLevel.label.text = _currentUnit.Level.ToString();
        }

        _view.Elements.PowerTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_POWER");
        _view.Elements.HealthTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("UNIT_DETAIL_HEALTH");

        // Perk Info
        _view.Elements.AbilityTitle.label.text = LocalizationManager.Instance.LocalizeString(_currentUnit.UnitDef.AbilityNameKey);
        _view.Elements.AbilityDesc.label.text = LocalizationManager.Instance.LocalizeString(_currentUnit.UnitDef.AbilityDescriptionKey);

        // The key is built from the enum name, e.g. FAST gives "INITIATIVE_DESCRIPTION_FAST"; at
        // most one of the three icons is enabled, matching FAST, MEDIUM or SLOW.
        _view.Elements.InitiativeLabel.label.text = LocalizationManager.Instance.LocalizeString("INITIATIVE_DESCRIPTION_" + _currentUnit.UnitDef.Initiative.ToString());
        _view.Elements.InitiativeIconFast.setEnabled(_currentUnit.UnitDef.Initiative == Protos.Initiative.FAST);
        _view.Elements.InitiativeIconNormal.setEnabled(_currentUnit.UnitDef.Initiative == Protos.Initiative.MEDIUM);
        _view.Elements.InitiativeIconSlow.setEnabled(_currentUnit.UnitDef.Initiative == Protos.Initiative.SLOW);

        // Unit Rarity Bar
        var rarity = (RarityEnum)_currentUnit.UnitDef.Rarity;
        // The same rarity number is read both as the enum for colour and header and as the enum
        // whose name is the localization key.
        var locale = (RarityLocalizedNameEnum)_currentUnit.UnitDef.Rarity;

        _view.Elements.UnitRarityLabel.label.text = LocalizationManager.Instance.LocalizeString(locale.ToString());
        _view.Elements.UnitRarityLabel.setColor(RarityUtils.GetColor(rarity));

        SetRarityHeader(rarity);

        _images = ResourceCache.Instance.GetResources(images, (resCollection, payload) =>
        {
            // The load can finish after OnExit has shut the view down; the resources are then
            // released and nothing is drawn.
            if (_view.Elements == null || _view.Root == null)
            {
                Debug.Log("Resource load completed after the view went away; discarding resources.");
                resCollection.ReleaseAll();
                return;
            }

            _images = resCollection;
            ShowUnitAfterIconsLoaded();
        }, null, (resError, payload) =>
        {
            Debug.LogError("[RuneDetailsPopupGS] Could not load icons for screen!");
        }, null, false);
    }

    private Queue<XpAnimationStep> BuildLevelUpAnimationSteps(XpAnimationData previous, UnitDO current)
    {
        if (previous.xp == current.Xp)
        {
            return null;
        }

        var steps = new Queue<XpAnimationStep>();

        float powerDelta = current.Power - previous.power;
        float healthDelta = current.Health - previous.health;
        int levelDelta = current.Level - previous.level;

        // Steps run from the earlier level through the current one, with stats interpolated
        // linearly and rounded: from level 3 (power 100, health 200) to level 5 (power 140, health
        // 260) they are 3/100/200, 4/120/230, 5/140/260. With no level gained there is one step
        // holding the earlier stats, and the i > 0 test keeps levelDelta out of the division.
        for (int i = 0; i <= levelDelta; i++)
        {
            steps.Enqueue(new XpAnimationStep
            {
                level = previous.level + i,
                power = i > 0 ? previous.power + Mathf.RoundToInt(((float)i / (float)levelDelta) * powerDelta) : previous.power,
                health = i > 0 ? previous.health + Mathf.RoundToInt(((float)i / (float)levelDelta) * healthDelta) : previous.health
            });
        }

        return steps;
    }

    private void ShowUnitAfterIconsLoaded()
    {
        ClickCatcher.Instance.ClearWaitMessage();

        _view.Elements.StandardContainer.setOpacity(0.0f);
        _view.Elements.StandardContainer.fadeTo(1.0f, 0.5f, iTweeniGUI.EaseType.linear);

        string asset = ResourceCacheUtil.FormatEnumAsTextureString((PromoteIconEnum)_currentUnit.UnitDef.PromotionLevel);
        // Icons are looked up by the same asset names ShowUnit requested.
        _view.Elements.PromoteIcon.image = (Texture2D)_images.GetFirst(asset).Get();

        //Set Faction Image
        var factionAsset = UnitFactionUtil.GetUnitFactionIconAsset(_currentUnit.UnitDef);

        object factionImage = (Texture2D)_images.GetFirst(factionAsset).Get();
        // The faction image is replaced only when a texture came back.
        if (factionImage != null)
        {
            _view.Elements.FactionImage.image = (Texture2D)factionImage;
        }
    }

    /// <summary>
    /// Gets the element for FTUE for highlighting the specified element in the popup
    /// </summary>
    /// <param name="elementType">Element type.</param>
    public override iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.UnitDetails_UnitPanelButton:
                return _view.Elements.StandardContainer;
            default:
                return null;
        }
    }

    /// <summary>
    /// Triggers the button events for interactable elements. This allows us to move the FTUE forward interacting with these parts of the popup
    /// </summary>
    /// <returns><c>true</c>, if button event was triggered, <c>false</c> otherwise.</returns>
    /// <param name="elementType">Element type.</param>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.UnitDetails_UnitPanelButton:
                OnClose();
                break;
        }

        // Reports success for every element type, though only the unit panel button acts.
        return true;
    }

    private void SetXpBarValue(iGUIProgressBar bar, float val)
    {
        bar.value = val;
        // An empty bar is hidden: a value of 0 with min 0 disables it.
        bar.setEnabled(bar.value > bar.min);
    }

    private void SetRarityHeader(RarityEnum rarity)
    {
        _view.Elements.CommonHeader.enabled = rarity == RarityEnum.Common;
        _view.Elements.EpicHeader.enabled = rarity == RarityEnum.Epic;
        _view.Elements.LegendaryHeader.enabled = rarity == RarityEnum.Legendary;
        _view.Elements.RareHeader.enabled = rarity == RarityEnum.Rare;
        _view.Elements.UncommonHeader.enabled = rarity == RarityEnum.Uncommon;
    }

    public override void OnUpdate()
    {
        if (ShouldPulse)
        {
            // The timer grows 6 radians per second, so the scale swings between 0.975 and 1.025
            // about once every 1.05 s.
            _pulseTimer += Time.deltaTime * 6.0f;

            float scale = Mathf.Sin(_pulseTimer) * 0.025f + 1.0f;

            var vec = Vector2.one * scale;

            _view.Elements.HorizontalContainer.setScale(vec);
        }

        // Runs every frame whether or not pulsing is on; it returns at once when no easing is
        // running and no step is queued.
        UpdateLevelUpAnimation(true);
    }

    private void UpdateLevelUpAnimation(bool allowStatPulseAnimation)
    {
        // While an easing is running, each frame only advances it by the frame time and moves the
        // new XP bar; the next step waits until it finishes.
        if (_xpEasing != null && !_xpEasing.Finished())
        {
            SetXpBarValue(_view.Elements.XPBarNew, _xpEasing.Ease(Time.deltaTime));
            return;
        }

        if (_levelUpAnimationSteps == null || _levelUpAnimationSteps.Count == 0)
        {
            _xpEasing = null;
            return;
        }

        var currStep = _levelUpAnimationSteps.Dequeue();
        // Intermediate levels ease across the new bar's whole current range; the last step eases
        // from the current level's XpStart to the unit's XP and sets the bar to that level's
        // range.
        if (_levelUpAnimationSteps.Count > 0)
        {
            _xpEasing = new Easing(2, _view.Elements.XPBarNew.min, _view.Elements.XPBarNew.max);
        }
        else
        {
            _xpEasing = new Easing(2, _currentUnit.XpStart, _currentUnit.Xp);
            _view.Elements.XPBarNew.min = _currentUnit.XpStart;
            _view.Elements.XPBarNew.max = _currentUnit.XpEnd;
        }
        // From the first step on, the old bar is hidden and only the new bar is drawn.
        _view.Elements.XPBar.setEnabled(false);

        _view.Elements.CurrentLevel.label.text = currStep.level.ToString();
        _view.Elements.HPLabel.label.text = currStep.health.ToString();
        _view.Elements.PowerLabel.label.text = currStep.power.ToString();

        if (allowStatPulseAnimation)
        {
            PlayPulseAnimation(_view.Elements.CurrentLevel);
            PlayPulseAnimation(_view.Elements.HPLabel, STAT_PULSE_OFFSET);
            PlayPulseAnimation(_view.Elements.PowerLabel, STAT_PULSE_OFFSET);
        }                
    }

    private void ViewReady()
    {
        // The container stays transparent until ShowUnitAfterIconsLoaded fades it in.
        _view.Elements.StandardContainer.setOpacity(0.0f);
        _view.Root.depth = -1000;

        _loadWaiter.Called(ViewReady);
    }

    public override void OnEnter()
    {
        _view.Startup("UnitDetailsPopupV", ViewReady);

        _loadWaiter.Called(OnEnter);
    }

    private void ReadyToShow()
    {
        // Re-arms the load waiter for the next enter; Initialized must be set before the layout
        // property is assigned, or the setter skips the layout.
        _loadWaiter.Wait(ViewReady).Wait(OnEnter).OnFinished(ReadyToShow);
        Initialized = true;
        PositionForDragPanelScreen = _positionForDragPanelScreen;
        _showWaiter.Called(ReadyToShow);
    }

    public override void OnShow()
    {
        _showWaiter.Called(OnShow);
    }

    private void FadeIn()
    {
        // Re-arms the show waiter so the next ReadyToShow and OnShow pair fades in again.
        _showWaiter.Wait(ReadyToShow).Wait(OnShow).OnFinished(FadeIn);

        _view.Enabled = true;

        ShowUnit();
    }

    public override void OnExit()
    {
        _xpEasing = null;
        _levelUpAnimationSteps = null;
        _previousUnit = null;

        if (_images != null)
        {
            _images.ReleaseAll();
            _images = null;
        }

        if (closeCallback != null)
        {
            // Cleared after the call, so one assignment runs at most once.
            closeCallback();
            closeCallback = null;
        }

        // Detached so the click catcher no longer closes this popup after exit; the next
        // ReadyToShow sets it again.
        _view.Elements.ClickCatcherElement.clickCallback = null;

        //reset initalized so that the UI is positioned correctly
        Initialized = false;
        
        _view.Enabled = false;
        _view.Shutdown();
    }

    public override void OnShutdown()
    {
        _view.Shutdown();
    }

    private void OnClose(iGUIElement element = null)
    {
        // Closing is ignored while the FTUE overrides input.
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }

        PopupManager.Instance.Hide();
    }
}
