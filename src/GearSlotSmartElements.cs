/*
 * Drives one gear slot widget, showing either a normal slot or a prestige slot and, inside either,
 * an empty placeholder, an add-gear button or the equipped gear's framed portrait. Setting
 * PrestigeSlot or PrestigeState calls Refresh, which toggles the containers to match. For a
 * prestige slot in the unlock flourish state, Refresh starts a coroutine that animates two
 * starbursts and then sets the state to unlocked, which refreshes the slot again. Initialize must
 * run before use because it wires the click handler's callbacks. A click reports the slot index
 * only when press and release lie within a small drag distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using iGUI;

public class GearSlotSmartElements : AnimatedGearSlotElements
{
    public const string GEAR_SLOT_SMART_PREFAB = "ui.GearSlotSmart";
    #region Editor Data
    [SerializeField] private iGUIButton ClickHandler;
    [SerializeField] private iGUIImage GearIcon;
    [SerializeField] private iGUIImage GearSlot_EmptySlot;
    [SerializeField] private iGUIButton GearSlot_AddGearButton;
    [SerializeField] private iGUIImage HighlightFrame;
    [SerializeField] private iGUIContainer GearSlot_Container;
    [SerializeField] private iGUIContainer PrestigeGearSlot_Container;
    [SerializeField] private iGUIImage[] Starbursts;
    [SerializeField] private iGUIImage PrestigeSlot_IconFrame;
    [SerializeField] private iGUIImage PrestigeSlot_EmptySlot;
    [SerializeField] private iGUIImage PrestigeSlot_LockedFrame;
    [SerializeField] private iGUIButton PrestigeSlot_AddGearButton;
    #endregion
    /// <summary>
    /// Values 0 to 2 are explicit, so the implicit PRESTIGE_STATE_UNSET becomes 3.
    /// </summary>
    public enum State
    {
        PRESTIGE_STATE_LOCKED = 0,
        PRESTIGE_STATE_UNLOCKED = 1,
        PRESTIGE_STATE_UNLOCK_FLOURISH = 2,

        PRESTIGE_STATE_UNSET, // Until assigned - invalid state for deliberate use
    }
    /// <summary>
    /// For a prestige slot in this initial state, Refresh turns off both the locked frame and the
    /// add button, shows no gear and starts no flourish.
    /// </summary>
    private State m_state = State.PRESTIGE_STATE_UNSET;

    private iGUIContainer m_slotContainer = null;
    private bool m_prestigeSlot = false;
    /// <summary>
    /// Holds the running flourish so a later Refresh can stop it before starting another.
    /// </summary>
    private Coroutine m_animRoutine = null;

    // Unity animation params for unlock flourish
    private struct UnlockAnimParams
    {
        public BurstAnimation[] Animations;
    }

    public iGUIContainer SlotContainer
    {
        get
        {
            return m_slotContainer;
        }
    }

    public State PrestigeState
    {
        get
        {
            return m_state;
        }
        // Any assignment refreshes, even to the same value, so assigning UNLOCK_FLOURISH again
        // restarts the starburst animation from the beginning.
        set
        {
            m_state = value;
            Refresh();
        }
    }

    public override bool Highlighted
    {
        get
        {
            return HighlightFrame.enabled;
        }
        set
        {
            HighlightFrame.enabled = value;
        }
    }

    public bool PrestigeSlot
    {
        get
        {
            return m_prestigeSlot;
        }
        // Also refreshes, so making this true while the state is UNLOCK_FLOURISH starts, or
        // restarts, the flourish.
        set 
        { 
            m_prestigeSlot = value;
            Refresh();
        }
    }

    private void Awake()
    {

    }

    // Initialization
    public override void Initialize(Action initializedCallback)
    {
        InjectorExtensions.Inject(this);

        // The slot's own container on this GameObject, exposed through SlotContainer.
        m_slotContainer = this.gameObject.GetComponent<iGUIContainer>();

        ClickHandler.clickDownCallback = this.OnClickedDown;
        ClickHandler.clickUpCallback = this.OnClickedUp;
        ClickHandler.mouseOverCallback = this.OnMouseOver;
        ClickHandler.mouseOutCallback = this.OnMouseOut;

        HighlightFrame.enabled = false;
      
        // The callback runs synchronously at the end, once the click callbacks are wired and the
        // highlight is hidden.
        initializedCallback();
    }

    public override void Shutdown()
    {
    }

    /// <summary>
    /// The hit test uses the click handler's rect, not the whole slot container.
    /// </summary>
    public override bool IsTapInBounds(Vector2 mousePos) 
    {
        return ClickHandler.rect.Contains(mousePos);
    }

    // Helpers
    protected override void Refresh()
    {
        // Exactly one of the two containers is enabled, chosen by m_prestigeSlot.
        GearSlot_Container.enabled = !m_prestigeSlot;
        PrestigeGearSlot_Container.enabled = m_prestigeSlot;

        // The locked frame stays visible through the flourish state; the coroutine hides it itself
        // when the flourish begins.
        PrestigeSlot_LockedFrame.enabled = (m_state == State.PRESTIGE_STATE_LOCKED || m_state == State.PRESTIGE_STATE_UNLOCK_FLOURISH);
        PrestigeSlot_AddGearButton.enabled = !m_readOnly && (m_state == State.PRESTIGE_STATE_UNLOCKED);

        // Gear contents are only updated for normal slots or unlocked prestige slots; a locked,
        // flourishing or unset prestige slot leaves the icon images as they were.
        if( !m_prestigeSlot || m_state == State.PRESTIGE_STATE_UNLOCKED )
        {
            // With no gear, an editable slot shows the add button and a read-only slot shows the
            // empty placeholders instead.
            if (string.IsNullOrEmpty(m_gearId))
            {
                GearIcon.enabled = false;
                GearSlot_AddGearButton.enabled = !m_readOnly;
                GearSlot_EmptySlot.enabled = m_readOnly;
                PrestigeSlot_EmptySlot.enabled = m_readOnly;
                return;
            }
            else
            {
                GearSlot_AddGearButton.enabled = false;
                GearSlot_EmptySlot.enabled = false;
                PrestigeSlot_EmptySlot.enabled = false;

                GearIcon.enabled = true;
                PrestigeSlot_IconFrame.enabled = true;

                var gearDef = _domain.GearDefinitions.GetGearDefinition(m_gearId);
                // An unknown gear id leaves the icon enabled with no texture loaded by this call.
                if( gearDef == null )
                {
                    return;
                }

                // The rarity frame goes into composite layer 0 of the icon, and the portrait
                // texture name is the definition's Icon plus "_Portrait".
                ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(RarityUtils.GetGearRarityFrame(gearDef.Rarity), this.GearIcon, 0);
                ResourceCacheUtil.LoadTextureIntoIGUIImage(gearDef.Icon + "_Portrait", this.GearIcon);
            }
        }

        if( m_prestigeSlot && m_state == State.PRESTIGE_STATE_UNLOCK_FLOURISH )
        {
            // Outer burst: for 0.5 it fades from 0.65 to 0.55 at scale 2, then over 1 it fades
            // from 0.65 to 0 while shrinking from 2 to 0, spinning at 160 throughout.
            BurstAnimation.Keyframe[] outerKeyframes = new BurstAnimation.Keyframe[]
                {
                    //start => end
                    new BurstAnimation.Keyframe { StartOpacity = 0.65f, EndOpacity = 0.55f, RotationSpeed = 160f, StartScale = 2f, EndScale = 2f, Duration = 0.5f }, 
                    new BurstAnimation.Keyframe { StartOpacity = 0.65f, EndOpacity = 0f, RotationSpeed = 160f, StartScale = 2f, EndScale = 0f, Duration = 1f }
                };

            // Inner burst holds 0.95 opacity at scale 1.8 for 0.5, then fades and shrinks to 0
            // over 1, turning the other way at -20.
            BurstAnimation.Keyframe[] innerKeyframes = new BurstAnimation.Keyframe[]
                {
                    new BurstAnimation.Keyframe { StartOpacity = 0.95f, EndOpacity = 0.95f, RotationSpeed = -20f, StartScale = 1.8f, EndScale = 1.8f, Duration = 0.5f }, 
                    new BurstAnimation.Keyframe { StartOpacity = 0.95f, EndOpacity = 0f, RotationSpeed = -20f, StartScale = 1.8f, EndScale = 0f, Duration = 1f }
                };

            // Outer keyframes drive Starbursts[1] and inner ones drive Starbursts[0], so the array
            // needs at least two images.
            BurstAnimation[] keyframes = new BurstAnimation[]
                {
                    new BurstAnimation { Keyframes = outerKeyframes, Image = Starbursts[1] },
                    new BurstAnimation { Keyframes = innerKeyframes, Image = Starbursts[0] }
                };

            UnlockAnimParams animParams = new UnlockAnimParams
                {
                    Animations = keyframes
                };

            // Stopping the previous routine keeps two flourishes from driving the same starbursts
            // at once.
            if( m_animRoutine != null )
            {
                StopCoroutine(m_animRoutine);
            }

            m_animRoutine = StartCoroutine(PerformUnlockFlourish(animParams));
        }
    }

    protected void OnClickedDown(iGUIElement element = null)
    {
        // The press position is recorded only when a click handler exists, matching the check made
        // on release.
        if (m_onSlotClicked != null)
        {
            clickPosition = Input.mousePosition;
        }
    }

    protected void OnClickedUp(iGUIElement element = null)
    {
        // Fires only if the release lies within 10 of the press: a press at (100,200) released at
        // (106,208) is exactly 10 away and counts, while (107,208) is about 10.6 away and is
        // treated as a drag.
        if(m_onSlotClicked != null &&  Vector2.Distance(clickPosition, Input.mousePosition) <= dragThreshold)
        {
            m_onSlotClicked(m_slotIndex);
        }
    }

    protected void OnMouseOver(iGUIElement element = null)
    {
        if (m_onSlotMouseOver != null)
        {
            m_onSlotMouseOver(m_slotIndex);
        }
    }

    protected void OnMouseOut(iGUIElement element = null)
    {
        if (m_onSlotMouseOut != null)
        {
            m_onSlotMouseOut(m_slotIndex);
        }
    }

    private Vector2 clickPosition;
    private const float dragThreshold = 10f;

    private IEnumerator PerformUnlockFlourish(UnlockAnimParams animParams)
    {
        // The unlock sound plays, and the locked frame and add button switch over at once, before
        // the bursts finish.
        AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UIUnlockTomeSlot, false);
        PrestigeSlot_LockedFrame.enabled = false;
        PrestigeSlot_AddGearButton.enabled = true;

        // Begin anims
        foreach( var anim in animParams.Animations )
        {
            anim.Begin();
        }

        // Here's a fun attempt to start the starbursts off in different positions
        Starbursts[0].rotation = 25f;
        Starbursts[1].rotation = 0f;

        bool isComplete = false;
        while(!isComplete)
        {
            // Every animation's Update runs each frame, because &= on bools does not
            // short-circuit; the loop ends on the first frame in which all of them report done.
            isComplete = true;
            foreach( var anim in animParams.Animations )
            {
                isComplete &= anim.Update();
            }

            yield return null;
        }

        HideStarbursts();
        // Going through the property refreshes the slot in its unlocked state, so it shows the
        // gear or the add button.
        PrestigeState = State.PRESTIGE_STATE_UNLOCKED;
    }

    private void HideStarbursts()
    {
        foreach( var starburst in Starbursts )
        {
            starburst.enabled = false;
        }
    }
}
