/*
 * Drives a tome slot's UI through locked, unlocked and ascended looks, choosing which images and
 * buttons show from a single state field and playing a coroutine animation for each of the two
 * flourish states. Assigning a new value to TomeState stores it and calls Refresh. Refresh toggles
 * visibility and, for a flourish state, builds starburst keyframe tables and starts one coroutine,
 * first stopping any earlier one held in m_animRoutine. The unlock flourish ends by setting
 * UNLOCKED. The ascend flourish sets ASCENDED partway through its sparkle burst and keeps running
 * to finish cleanup. Initialize wires ClickHandler to OnClicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TomeSlotSmartElements
    : AnimatedGearSlotElements
{
    public const string TOME_SLOT_SMART_PREFAB = "ui.TomeSlotSmart";
    /// <summary>
    /// Used both as how far the locked tome shrinks (1.0 - 0.15 = 0.85, the scale LOCKED sets) and
    /// as the length in seconds of several ascend keyframes.
    /// </summary>
    public const float BUTTON_LOCKED_SCALE_DELTA = 0.15f;

    /// <summary>
    /// LOCKED, UNLOCKED and ASCENDED are resting looks; the two FLOURISH states start animations
    /// that later move the slot to a resting state.
    /// </summary>
    public enum State {
        TOME_STATE_LOCKED,
        TOME_STATE_UNLOCKED,
        TOME_STATE_ASCENDED,
        TOME_STATE_UNLOCK_FLOURISH,
        TOME_STATE_ASCENDED_FLOURISH,
        TOME_STATE_UNSET = 5
    }

    [SerializeField] private iGUI.iGUIButton ClickHandler;
    [SerializeField] private iGUI.iGUIImage TomeLocked;
    [SerializeField] private iGUI.iGUIImage TomeUnlocked;
    [SerializeField] private iGUI.iGUIImage TomeRevealed;
    [SerializeField] private iGUI.iGUIButton AddGearButton;
    [SerializeField] private iGUI.iGUIContainer GearIconContainer;
    [SerializeField] private iGUI.iGUIImage GearIcon;
    /// <summary>
    /// Indices 0 and 1 carry the two burst animations, and index 0 is reused for the sparkle burst,
    /// so at least two images are needed.
    /// </summary>
    [SerializeField] private iGUI.iGUIImage[] Starbursts;
    [SerializeField] private iGUI.iGUIImage HighlightedFrame;

    private iGUI.iGUIContainer m_slotContainer;

    /// <summary>
    /// Holds the one running flourish so Refresh can stop it before starting another; it is not set
    /// to null when a coroutine finishes.
    /// </summary>
    private Coroutine m_animRoutine;

    private struct AscendAnimParams
    {
        public AnimatedGearSlotElements.BurstAnimation[] Animations;
        public float TomeRevealTime;
        public AnimatedGearSlotElements.BurstAnimation SparkleBurst;
        public int SparkleCount;
        public float SparkleTime;
    }

    private struct UnlockAnimParams
    {
        public AnimatedGearSlotElements.BurstAnimation[] Animations;
        public float ButtonScaleDelta;
        public float ButtonScaleTime;
    }

    /// <summary>
    /// Starting at UNSET means the first assignment of any real state passes the equality check in
    /// the setter and runs Refresh.
    /// </summary>
    private State m_tomeState = State.TOME_STATE_UNSET;

    private void Awake()
    {
    }   

    public override void Initialize(Action initializedCallback)
    {
        this.Inject();

        m_slotContainer = this.gameObject.GetComponent<iGUI.iGUIContainer>();

        ClickHandler.clickUpCallback = OnClicked;
        initializedCallback();
    }

    public iGUI.iGUIContainer SlotContainer { get { return m_slotContainer; } }
    
    public State TomeState
    {
        get
        {
            return m_tomeState;
        }
        set
        {
            // Reassigning the current state returns here, so setting a flourish state again while
            // it plays does not restart it.
            if (m_tomeState == value)
                return;

            m_tomeState = value;
            this.Refresh();
        }
    }

    public override bool Highlighted
    {
        get
        {
            return HighlightedFrame.enabled;
        }
        set
        {
            // The frame can only show in ASCENDED; setting true in any other state leaves it off,
            // and the getter then reads false.
            HighlightedFrame.enabled = value && m_tomeState == State.TOME_STATE_ASCENDED;
        }
    }

    public override void Shutdown()
    {
    }

    public override bool IsTapInBounds(Vector2 mousePos)
    {
        // Only ClickHandler's rect counts as the slot's tap area.
        return ClickHandler.rect.Contains(mousePos);
    }

    protected void OnClicked(iGUI.iGUIElement element = null)
    {
        // Forwards this slot's index to the click callback when one is set; the clicked element is
        // ignored.
        if (m_onSlotClicked != null)
            m_onSlotClicked(m_slotIndex);
    }

    protected override void Refresh()
    {
        // The locked image stays on during UNLOCK_FLOURISH because the coroutine scales it up
        // before swapping to the unlocked image.
        TomeLocked.enabled = m_tomeState == State.TOME_STATE_LOCKED ||
                             m_tomeState == State.TOME_STATE_UNLOCK_FLOURISH;
        TomeUnlocked.enabled = m_tomeState == State.TOME_STATE_UNLOCKED;

        // Starbursts are kept in both ascended states because the ascend flourish sets ASCENDED
        // while its sparkle burst still animates on Starbursts[0].
        if (m_tomeState != State.TOME_STATE_ASCENDED &&
            m_tomeState != State.TOME_STATE_ASCENDED_FLOURISH)
            HideStarbursts();

        if (m_tomeState == State.TOME_STATE_LOCKED)
        {
            // 0.85 equals 1.0 minus BUTTON_LOCKED_SCALE_DELTA, the scale the unlock flourish
            // starts growing from.
            TomeLocked.setScale(0.85f);
        }
        else if (m_tomeState == State.TOME_STATE_UNLOCKED ||
                 m_tomeState == State.TOME_STATE_ASCENDED)
        {
            TomeUnlocked.setScale(1.0f);
        }

        if (m_tomeState == State.TOME_STATE_ASCENDED)
        {
            // With a gear id, the icon replaces the add button and revealed tome; without one,
            // read-only slots show the revealed tome and editable slots show the add button.
            if (!string.IsNullOrEmpty(m_gearId))
            {
                GearIconContainer.enabled = true;
                AddGearButton.enabled = false;
                TomeRevealed.enabled = false;

                var gearDef = _domain.GearDefinitions.GetGearDefinition(m_gearId);
                // An unknown gear id leaves the icon container on with its old textures; nothing
                // below can match in ASCENDED, so returning skips only the loads.
                if (gearDef == null)
                    return;

                // The rarity frame goes into composite layer 0 of GearIcon, and the portrait goes
                // into the image itself under the icon name plus "_Portrait".
                ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(RarityUtils.GetGearRarityFrame(gearDef.Rarity), GearIcon, 0);
                ResourceCacheUtil.LoadTextureIntoIGUIImage(gearDef.Icon + "_Portrait", GearIcon);
            }
            else
            {
                GearIconContainer.enabled = false;
                AddGearButton.enabled = !m_readOnly;
                TomeRevealed.enabled = m_readOnly;
            }
        }
        else
        {
            // Every non-ascended state forces the highlight off as well as the gear and add-button
            // elements.
            HighlightedFrame.enabled = false;
            GearIconContainer.enabled = false;
            AddGearButton.enabled = false;
            TomeRevealed.enabled = false;
        }

        if (m_tomeState == State.TOME_STATE_UNLOCK_FLOURISH)
        {
            // Each unlock burst holds for 0.5 s, then shrinks and fades to zero over 1.0 s, 1.5 s
            // in all.
            var act0 = new AnimatedGearSlotElements.BurstAnimation.Keyframe[] {
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.65f, EndOpacity = 0.55f,
                    RotationSpeed = 160.0f,
                    StartScale = 2.0f, EndScale = 2.0f,
                    Duration = 0.5f
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.65f, EndOpacity = 0.0f,
                    RotationSpeed = 160.0f,
                    StartScale = 2.0f, EndScale = 0.0f,
                    Duration = 1.0f
                }
            };
            var act1 = new AnimatedGearSlotElements.BurstAnimation.Keyframe[] {
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    // 340 - 360 = -20, so this burst turns slowly the opposite way to the other
                    // one's 160.
                    StartOpacity = 0.95f, EndOpacity = 0.95f,
                    RotationSpeed = 340.0f - 360.0f,
                    StartScale = 1.8f, EndScale = 1.8f,
                    Duration = 0.5f
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.95f, EndOpacity = 0.0f,
                    RotationSpeed = 340.0f - 360.0f,
                    StartScale = 1.8f, EndScale = 0.0f,
                    Duration = 1.0f
                }
            };
            var anims = new AnimatedGearSlotElements.BurstAnimation[] {
                new AnimatedGearSlotElements.BurstAnimation { Keyframes = act0, Image = Starbursts[1] },
                new AnimatedGearSlotElements.BurstAnimation { Keyframes = act1, Image = Starbursts[0] }
            };

            // The locked tome grows back to full size over 0.25 s before the bursts begin.
            var unlockParams = new UnlockAnimParams {
                Animations = anims,
                ButtonScaleTime = 0.25f,
                ButtonScaleDelta = BUTTON_LOCKED_SCALE_DELTA
            };

            if (m_animRoutine != null)
                StopCoroutine(m_animRoutine);

            m_animRoutine = StartCoroutine(PerformUnlockFlourish(unlockParams));
        }
        else if (m_tomeState == State.TOME_STATE_ASCENDED_FLOURISH)
        {
            // Each ascend burst grows from nothing over 0.15 s, holds for 1.25 s, then shrinks for
            // 0.5 s: 1.9 s in all. The coroutine swaps the unlocked image for the revealed one
            // once an animation's CurrentFrame leaves 0.
            var act0 = new AnimatedGearSlotElements.BurstAnimation.Keyframe[] {
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.0f, EndOpacity = 0.95f,
                    RotationSpeed = 0.0f,
                    StartScale = 0.0f, EndScale = 1.8f,
                    Duration = BUTTON_LOCKED_SCALE_DELTA
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.95f, EndOpacity = 0.95f,
                    RotationSpeed = 340.0f - 360.0f,
                    StartScale = 1.8f, EndScale = 1.8f,
                    Duration = 1.25f
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.95f, EndOpacity = 0.0f,
                    RotationSpeed = 340.0f - 360.0f,
                    StartScale = 1.8f, EndScale = 0.0f,
                    Duration = 0.5f
                }
            };
            var act1 = new AnimatedGearSlotElements.BurstAnimation.Keyframe[] {
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.0f, EndOpacity = 0.65f,
                    RotationSpeed = 0.0f,
                    StartScale = 0.0f, EndScale = 2.0f,
                    Duration = BUTTON_LOCKED_SCALE_DELTA
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.65f, EndOpacity = 0.65f,
                    RotationSpeed = 160.0f,
                    StartScale = 2.0f, EndScale = 2.0f,
                    Duration = 1.25f
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.65f, EndOpacity = 0.0f,
                    RotationSpeed = 160.0f,
                    StartScale = 2.0f, EndScale = 0.0f,
                    Duration = 0.5f
                }
            };

            // The sparkle burst lasts 0.15 + 0.25 + 0.15 = 0.55 s and ends at scale 0.5 rather
            // than 0.
            var sparkleAnim = new AnimatedGearSlotElements.BurstAnimation.Keyframe[] {
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.0f, EndOpacity = 0.85f,
                    RotationSpeed = 100.0f,
                    StartScale = 0.0f, EndScale = 1.8f,
                    Duration = BUTTON_LOCKED_SCALE_DELTA
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.85f, EndOpacity = 0.85f,
                    RotationSpeed = 100.0f,
                    StartScale = 1.8f, EndScale = 1.8f,
                    Duration = 0.25f
                },
                new AnimatedGearSlotElements.BurstAnimation.Keyframe {
                    StartOpacity = 0.85f, EndOpacity = 0.0f,
                    RotationSpeed = 100.0f,
                    StartScale = 1.8f, EndScale = 0.5f,
                    Duration = BUTTON_LOCKED_SCALE_DELTA
                }
            };

            var anims = new AnimatedGearSlotElements.BurstAnimation[] {
                new AnimatedGearSlotElements.BurstAnimation { Keyframes = act0, Image = Starbursts[1] },
                new AnimatedGearSlotElements.BurstAnimation { Keyframes = act1, Image = Starbursts[0] }
            };

            // SparkleTime is both the lifetime passed to CreateSparkles and the window the
            // coroutine waits out before cleanup. TomeRevealTime is the pause after the main
            // bursts.
            var ascendParams = new AscendAnimParams {
                Animations = anims,
                TomeRevealTime = 1.15f,
                SparkleBurst = new AnimatedGearSlotElements.BurstAnimation {
                    Keyframes = sparkleAnim,
                    Image = Starbursts[0]
                },
                SparkleCount = 50,
                SparkleTime = 8.0f
            };

            if (m_animRoutine != null)
                StopCoroutine(m_animRoutine);

            m_animRoutine = StartCoroutine(PerformAscendFlourish(ascendParams));
        }
    }

    private IEnumerator PerformUnlockFlourish(UnlockAnimParams animParams)
    {
        AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UIUnlockTomeSlot);

        var scaleUpTimeRemaining = animParams.ButtonScaleTime;
        while (scaleUpTimeRemaining > 0.0f)
        {
            // Scale = 1 - 0.15 * (remaining / 0.25). At the start this is 0.85, halfway 0.925, and
            // it nears 1.0 as the time runs down.
            TomeLocked.setScale(1.0f - animParams.ButtonScaleDelta * (scaleUpTimeRemaining / animParams.ButtonScaleTime));
            scaleUpTimeRemaining -= Time.deltaTime;
            yield return null;
        }

        // The last loop step can leave remaining below zero before scale reaches 1, so full size
        // is set exactly here.
        TomeLocked.setScale(1.0f);
        TomeLocked.enabled = false;
        TomeUnlocked.enabled = true;

        foreach (var animation in animParams.Animations)
            animation.Begin();

        // Fixed starting angles are applied after Begin: 360 - 335 = 25 degrees for Starbursts[0]
        // and 0 for Starbursts[1].
        Starbursts[0].rotation = 360.0f - 335.0f;
        Starbursts[1].rotation = 0.0f - 0.0f;

        var isComplete = false;
        while (!isComplete)
        {
            isComplete = true;
            foreach (var animation in animParams.Animations)
                isComplete &= animation.Update();

            yield return null;
        }

        HideStarbursts();

        // Moving to UNLOCKED reruns Refresh, which shows the unlocked image at scale 1.0.
        TomeState = State.TOME_STATE_UNLOCKED;
    }

    private IEnumerator PerformAscendFlourish(AscendAnimParams animParams)
    {

        AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UIUseTome);

        // The unlocked tome stays visible until the first burst moves past its grow-in frame.
        TomeUnlocked.enabled = true;
        TomeRevealed.enabled = false;

        InitializeSparkleSystem();

        foreach (var animation in animParams.Animations)
            animation.Begin();

        var isComplete = false;
        // checkForSwitch limits the image swap to a single time, on the first animation found past
        // frame 0.
        var checkForSwitch = true;
        while (!isComplete)
        {
            isComplete = true;
            foreach (var animation in animParams.Animations)
            {
                isComplete &= animation.Update();

                if (checkForSwitch && animation.CurrentFrame != 0)
                {
                    checkForSwitch = false;
                    TomeUnlocked.enabled = false;
                    TomeRevealed.enabled = true;
                }
            }
            yield return null;
        }

        var timeRemaining = animParams.TomeRevealTime;
        while (timeRemaining > 0.0f)
        {
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        // The countdown starts before the sparkle burst and keeps running through it, so the later
        // wait covers only the rest. If the burst takes 0.55 s, about 7.45 s of the 8 s remain.
        timeRemaining = animParams.SparkleTime;
        
        CreateSparkles(animParams.SparkleCount, animParams.SparkleTime);
        yield return null;

        var animation2 = animParams.SparkleBurst;
        animation2.Begin();
        isComplete = false;
        checkForSwitch = true;
        while (!isComplete)
        {
            isComplete = animation2.Update();

            timeRemaining -= Time.deltaTime;

            if (checkForSwitch && animation2.CurrentFrame != 0)
            {
                checkForSwitch = false;
                // Refresh for ASCENDED shows the gear icon or add button without stopping this
                // coroutine or hiding the starbursts, so the burst plays on.
                TomeState = State.TOME_STATE_ASCENDED;
            }

            yield return null;
        }


        while (timeRemaining > 0.0f)
        {
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        // Cleanup waits for the full sparkle window. Starbursts are hidden here because Refresh
        // never hides them in ASCENDED.
        CleanupSparkleSystem();
        HideStarbursts();
    }

    private void HideStarbursts()
    {
        foreach (var starBurst in Starbursts)
            starBurst.enabled = false;
    }
}
