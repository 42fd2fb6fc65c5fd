/*
 * Drives the reveal of one reward tile: a caller resets it with CommonConfiguration, adds
 * kind-specific data with one of the ConfigureFor methods, and later calls Reveal. Reveal fires
 * the revealed callback and starts two parallel coroutines. One shrinks the hidden image and grows
 * the revealed one. The other spins and scales a starburst chosen by the fanfare tier. Each
 * coroutine removes its entry from a shared list of remaining animation pieces when it is done,
 * and the finished callback fires once that list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class NexusRewardRevealSmartElements : Elements, ILoggable {
    [HideInInspector]
    public iGUIContainer NexusRevealObjectContainer;

    [HideInInspector]
    public iGUIImage NexusRewardImage;
	
    [HideInInspector]
    public iGUIContainer FanfareContainer;

    [HideInInspector]
    public iGUIImage NormalStarburst;

    [HideInInspector]
    public iGUIImage NewlyOwnedStarburst;

    [HideInInspector]
    public iGUIImage ChaserStarburst;

    [HideInInspector]
    public iGUIImage NexusRuneRewardImage;

    [HideInInspector]
    public iGUIButton CardDetailButton;
    /// <summary>
    /// Hidden by CommonConfiguration and enabled again in PerformReveal only when IsCurrency is
    /// set.
    /// </summary>
    public iGUILabel AmountLabel;

    /// <summary>
    /// Card-detail callbacks, one per reward kind; OnDetailCardRequest invokes at most one of them
    /// per click.
    /// </summary>
    private Action<int> _onUnitCardRequested;
    private Action<string> _onRuneCardRequested;
    private Action<string> _onGearCardRequested;

    private const float SCROLL_POSITION_BUTTON_CLICK_THRESHOLD = 10f;
    /// <summary>
    /// Per-tier durations in seconds, plus the rotation amount each starburst unwinds. Normal is
    /// the quickest, and Chaser holds its starburst the longest.
    /// </summary>
    private const float NORMAL_AWARD_TIME_TO_SCALE_HIDDEN_IMAGE_DOWN = 0.3f;
    private const float NORMAL_AWARD_TIME_TO_SCALE_IMAGE_UP = 0.3f;
    private const float NORMAL_AWARD_STARBURST_WAIT_TIME = 0f;
    private const float NORMAL_AWARD_TIME_TO_SCALE_STARBURST_UP = 0.2f;
    private const float NORMAL_AWARD_STARBURST_HOLD_TIME = 0f;
    private const float NORMAL_AWARD_TIME_TO_SCALE_STARBURST_DOWN = 0.4f;
    private const float NORMAL_AWARD_STARBURST_ROTATION_SPEED = 80f;
    private const float NEWLY_OWNED_AWARD_TIME_TO_SCALE_HIDDEN_IMAGE_DOWN = 0.5f;
    private const float NEWLY_OWNED_AWARD_TIME_TO_SCALE_IMAGE_UP = 0.4f;
    private const float NEWLY_OWNED_AWARD_STARBURST_WAIT_TIME = 0.5f;
    private const float NEWLY_OWNED_AWARD_TIME_TO_SCALE_STARBURST_UP = 0.4f;
    private const float NEWLY_OWNED_AWARD_STARBURST_HOLD_TIME = 0.5f;
    private const float NEWLY_OWNED_AWARD_TIME_TO_SCALE_STARBURST_DOWN = 0.4f;
    private const float NEWLY_OWNED_AWARD_STARBURST_ROTATION_SPEED = 100f;

    private const float CHASER_AWARD_TIME_TO_SCALE_HIDDEN_IMAGE_DOWN = 0.6f;
    private const float CHASER_AWARD_TIME_TO_SCALE_IMAGE_UP = 0.2f;
    private const float CHASER_AWARD_STARBURST_WAIT_TIME = 0.6f;
    private const float CHASER_AWARD_TIME_TO_SCALE_STARBURST_UP = 0.25f;
    private const float CHASER_AWARD_STARBURST_HOLD_TIME = 2f;
    private const float CHASER_AWARD_TIME_TO_SCALE_STARBURST_DOWN = 0.4f;
    private const float CHASER_AWARD_STARBURST_ROTATION_SPEED = 140f;

    /// <summary>
    /// Each tier's constants are bundled once here; GetAnimationParameters picks one set by the
    /// stored fanfare and passes it by value into the coroutines.
    /// </summary>
    private readonly AnimationParameters normalAnimationParams = new AnimationParameters(
        NORMAL_AWARD_TIME_TO_SCALE_HIDDEN_IMAGE_DOWN,
        NORMAL_AWARD_TIME_TO_SCALE_IMAGE_UP,
        NORMAL_AWARD_STARBURST_WAIT_TIME,
        NORMAL_AWARD_TIME_TO_SCALE_STARBURST_UP,
        NORMAL_AWARD_STARBURST_HOLD_TIME,
        NORMAL_AWARD_TIME_TO_SCALE_STARBURST_DOWN,
        NORMAL_AWARD_STARBURST_ROTATION_SPEED
        );

    private readonly AnimationParameters newlyOwnedAnimationParams = new AnimationParameters(
        NEWLY_OWNED_AWARD_TIME_TO_SCALE_HIDDEN_IMAGE_DOWN,
        NEWLY_OWNED_AWARD_TIME_TO_SCALE_IMAGE_UP,
        NEWLY_OWNED_AWARD_STARBURST_WAIT_TIME,
        NEWLY_OWNED_AWARD_TIME_TO_SCALE_STARBURST_UP,
        NEWLY_OWNED_AWARD_STARBURST_HOLD_TIME,
        NEWLY_OWNED_AWARD_TIME_TO_SCALE_STARBURST_DOWN,
        NEWLY_OWNED_AWARD_STARBURST_ROTATION_SPEED
        );

    private readonly AnimationParameters chaserAnimationParams = new AnimationParameters(
        CHASER_AWARD_TIME_TO_SCALE_HIDDEN_IMAGE_DOWN,
        CHASER_AWARD_TIME_TO_SCALE_IMAGE_UP,
        CHASER_AWARD_STARBURST_WAIT_TIME,
        CHASER_AWARD_TIME_TO_SCALE_STARBURST_UP,
        CHASER_AWARD_STARBURST_HOLD_TIME,
        CHASER_AWARD_TIME_TO_SCALE_STARBURST_DOWN,
        CHASER_AWARD_STARBURST_ROTATION_SPEED
        );

    public delegate void OnRewardsRevealing(NexusRewardRevealSmartElements elements);

    private OnRewardsRevealing _revealedCallback;
    private OnRewardsRevealing _finishedRevealAnimationCallback;

    private Texture _revealedIconTexture;
    private bool _isUnit;
    /// <summary>
    /// Selects both the starburst image and the timing set used for the reveal.
    /// </summary>
    private RewardReveal.Fanfare _revealFanfare;

    /// <summary>
    /// Pieces still animating in the current reveal; rebuilt by ResetAnimation and emptied by
    /// AnimationPieceCompleted.
    /// </summary>
    private List<AnimationPiece> _remainingAnimationPieces;
    /// <summary>
    /// Indexed by each Fanfare's integer value, so the enum values must run from 0 to Length-1 for
    /// Awake and GetOriginalFanfareScale to stay in range.
    /// </summary>
    private Vector2[] _initialStarburstScales;

    /// <summary>
    /// Tint applied to the revealed icon, for currency rewards only.
    /// </summary>
    private Color _iconTint;

    /// <summary>
    /// Set true by Reveal and cleared only by CommonConfiguration.
    /// </summary>
    public bool IsRevealing { get; private set; }
    public int? RevealUnitCardID { get; private set; }
    public string RevealRuneCardID { get; private set; }
    public string RevealGearCardId { get; private set; }
    public bool IsCurrency { get; private set; }

    /// <summary>
    /// Fills the scale cache before any reveal reads it; a null starburst image falls back to a
    /// scale of one.
    /// </summary>
    private void Awake() {
        //cache the original starburst scales, used as the target scale of the starburst animation
        Array fanfares = Enum.GetValues(typeof(RewardReveal.Fanfare));
        _initialStarburstScales = new Vector2[fanfares.Length];
        foreach (RewardReveal.Fanfare fanfare in fanfares) {
            iGUIImage starburst = GetStarburst(fanfare);
            Vector2 scale = Vector2.one;
            if (starburst != null) {
                scale = starburst.scale;
            }

            _initialStarburstScales[(int)fanfare] = scale;
        }
    }

    /// <summary>
    /// Each member is one concurrent part of the reveal. ResetAnimation adds every member, so a new
    /// member here also makes the finished callback wait for it.
    /// </summary>
    public enum AnimationPiece {
        PortraitFlip,
        StarburstFlourish
    }

    /// <summary>
    /// Durations in seconds for the portrait flip and the starburst phases, plus the total rotation
    /// the starburst unwinds over its lifetime.
    /// </summary>
    private struct AnimationParameters {
        public float ImageScaleDownTime;
        public float ImageScaleUpTime;
        public float StarburstWaitTime;
        public float StarburstScaleUpTime;
        public float StarburstHoldTime;
        public float StarburstScaleDownTime;
        public float StarburstRotationSpeed;

        public AnimationParameters(float imageScaleDown, float imageScaleUp, float starburstWait, 
                                   float starburstScaleUp, float starburstHold, float starburstScaleDown,
                                   float starburstRotationSpeed) {
            ImageScaleDownTime = imageScaleDown;
            ImageScaleUpTime = imageScaleUp; 
            StarburstWaitTime = starburstWait; 
            StarburstScaleUpTime = starburstScaleUp; 
            StarburstHoldTime = starburstHold; 
            StarburstScaleDownTime = starburstScaleDown;
            StarburstRotationSpeed = starburstRotationSpeed;
        }
    }

    #region Detail Card Request

    /// <summary>
    /// Checks the unit id first, then the rune id, then the gear id, and calls only the callback
    /// for the first kind that is set. If that kind has no callback, the click does nothing, even
    /// when another id is also set.
    /// </summary>
    private void OnDetailCardRequest(iGUIElement caller = null) {
        if (RevealUnitCardID != null) {
            if (_onUnitCardRequested != null) {
                _onUnitCardRequested((int)RevealUnitCardID);
            }
        } else if (!string.IsNullOrEmpty(RevealRuneCardID)) {
            if (_onRuneCardRequested != null) {
                _onRuneCardRequested(RevealRuneCardID);
            }
        } else if (!string.IsNullOrEmpty(RevealGearCardId)) {
            if (_onGearCardRequested != null) {
                _onGearCardRequested(RevealGearCardId);
            }
        }
    }

    #endregion

    private Vector2 GetOriginalFanfareScale(RewardReveal.Fanfare fanfare) {
        return _initialStarburstScales[(int)fanfare];
    }

    /// <summary>
    /// Must run before any ConfigureFor method, because it resets IsCurrency and IsRevealing;
    /// running it after ConfigureForCurrency would drop the currency state. Shows the hidden
    /// texture at full scale with a white tint and hides every starburst.
    /// </summary>
    public void CommonConfiguration(OnRewardsRevealing revealedCallback, bool isUnit, Texture hiddenIconTexture, 
                                    Texture revealedIconTexture, RewardReveal.Fanfare revealFanfare, 
                                    OnRewardsRevealing finishedRevealAnimationCallback) {
        NexusRewardImage.enabled = true;
        NexusRewardImage.image = hiddenIconTexture;
        NexusRewardImage.hoverImage = hiddenIconTexture;

        _revealedIconTexture = revealedIconTexture;
        _revealedCallback = revealedCallback;
        _isUnit = isUnit;
        _revealFanfare = revealFanfare;
        _finishedRevealAnimationCallback = finishedRevealAnimationCallback;
        IsCurrency = false;
        IsRevealing = false;
        AmountLabel.enabled = false;

        NexusRuneRewardImage.enabled = false;

        NexusRewardImage.setScale(1f);
        NexusRewardImage.setColor(Color.white);
        NexusRewardImage.hoverColor = Color.white;
        
        NexusRuneRewardImage.setScale(1);

        ResetStarburst(NormalStarburst);
        ResetStarburst(NewlyOwnedStarburst);
        ResetStarburst(ChaserStarburst);
        NexusRevealObjectContainer.refreshRect();
    }

    /// <summary>
    /// A null id leaves RevealUnitCardID null, so detail requests fall through to the rune or gear
    /// ids. The detail button is wired only when a callback is supplied.
    /// </summary>
    public void ConfigureForUnits(int? revealUnitCardID, Action<int> onUnitCardRequested = null) {
        RevealUnitCardID = revealUnitCardID;
        _onUnitCardRequested = onUnitCardRequested;
        NexusRewardImage.SetLayer(0, null); //overwrite the background for gear

        if (onUnitCardRequested != null) {
            CardDetailButton.clickUpCallback = OnDetailCardRequest;
            CardDetailButton.enabled = true;
        }
    }

    public void ConfigureForRunes(string revealRuneCardID, Action<string> onRuneCardRequested = null) {
        RevealRuneCardID = revealRuneCardID;
        _onRuneCardRequested = onRuneCardRequested;

        if (onRuneCardRequested != null) {
            CardDetailButton.clickUpCallback = OnDetailCardRequest;
            CardDetailButton.enabled = true;
        }
    }

    /// <summary>
    /// Layer 0 of the reward image holds the gear frame; the unit and currency paths set it to
    /// null.
    /// </summary>
    public void ConfigureForGear(string revealGearCardID, Texture frameIcon, Action<string> onGearCardRequested = null) {
        RevealGearCardId = revealGearCardID;
        _onGearCardRequested = onGearCardRequested;

        NexusRewardImage.SetLayer(0, frameIcon);

        if (onGearCardRequested != null) {
            CardDetailButton.clickUpCallback = OnDetailCardRequest;
            CardDetailButton.enabled = true;
        }
    }

    /// <summary>
    /// The amount label stays hidden until PerformReveal enables it. The icon tint is stored and
    /// applied only at reveal time, so the hidden image keeps the white tint set by
    /// CommonConfiguration.
    /// </summary>
    public void ConfigureForCurrency(string amount, Color iconTint, Color amountTint) {
        NexusRewardImage.SetLayer(0, null);
        IsCurrency = true;
        _iconTint = iconTint;
        AmountLabel.setColor(amountTint);
        AmountLabel.label.text = amount;
    }

    /// <summary>
    /// Rotation is zeroed so the next RotateStarburst starts from a clean angle; scale is left
    /// alone because the scale-up loop begins at zero.
    /// </summary>
    private void ResetStarburst(iGUIImage starburst) {
        starburst.setRotation(0);
        starburst.enabled = false;
    }

    private iGUIImage GetStarburst() {
        return GetStarburst(_revealFanfare);
    }

    /// <summary>
    /// An unknown fanfare logs a warning and falls back to the normal starburst, matching the
    /// fallback in GetAnimationParameters.
    /// </summary>
    private iGUIImage GetStarburst(RewardReveal.Fanfare fanfare) {
        switch (fanfare) {
            case RewardReveal.Fanfare.Normal:
                return NormalStarburst;
            case RewardReveal.Fanfare.NewlyOwned:
                return NewlyOwnedStarburst;
            case RewardReveal.Fanfare.Chaser:
                return ChaserStarburst;
            default:
                this.LogWarning("Unsupported Fanfare starburst type: " + fanfare);
                return NormalStarburst;
        }
    }

    private AnimationParameters GetAnimationParameters() {
        switch (_revealFanfare) {
            case RewardReveal.Fanfare.Normal:
                return normalAnimationParams;
            case RewardReveal.Fanfare.NewlyOwned:
                return newlyOwnedAnimationParams;
            case RewardReveal.Fanfare.Chaser:
                return chaserAnimationParams;
            default:
                this.LogWarning("Unsupported Fanfare starburst type: " + _revealFanfare);
                return normalAnimationParams;
        }
    }

    /// <summary>
    /// Guarded so repeated taps start only one animation; only CommonConfiguration clears
    /// IsRevealing, so a tile reveals once each time it is configured.
    /// </summary>
    public void Reveal() {
        if (IsRevealing) {
            return;
        }

        IsRevealing = true;

        // The revealed callback fires before any animation runs, so listeners react at tap time
        // rather than when the flip finishes.
        if (_revealedCallback != null) {
            _revealedCallback(this);
        }

        // The remaining-pieces list must be rebuilt before the coroutines start, because their
        // completion calls remove entries from it.
        ResetAnimation();
        StartCoroutine(PerformRevealAnimation(GetAnimationParameters()));
    }

    private void ResetAnimation() {
        _remainingAnimationPieces = new List<AnimationPiece>();
        foreach (AnimationPiece piece in Enum.GetValues(typeof(AnimationPiece))) {
            _remainingAnimationPieces.Add(piece);
        }
    }

    /// <summary>
    /// Pieces can finish in either order. For Chaser, the portrait takes 0.6 + 0.2 = 0.8 s and the
    /// starburst takes 0.6 + 0.25 + 2 + 0.4 = 3.25 s, so the starburst's completion triggers the
    /// callback.
    /// </summary>
    private void AnimationPieceCompleted(AnimationPiece piece) {
        _remainingAnimationPieces.Remove(piece);
        if (_remainingAnimationPieces.Count == 0 && _finishedRevealAnimationCallback != null) {
            _finishedRevealAnimationCallback(this);
        }
    }

    /// <summary>
    /// Starts the starburst in parallel, then shrinks the hidden image, swaps in the revealed
    /// content, and grows the returned image.
    /// </summary>
    private IEnumerator PerformRevealAnimation(AnimationParameters animParams) {
        StartCoroutine(AnimateStarburstForCelebration(animParams, GetStarburst()));

        //scale the portrait down
        float timeRemaining = animParams.ImageScaleDownTime;
        // The shrink is linear: with a 0.3 s duration, 0.15 s left gives a scale of 0.5. A zero
        // duration skips the loop without dividing, and the scale is then forced to 0.
        while (timeRemaining > 0) {
            NexusRewardImage.setScale(timeRemaining / animParams.ImageScaleDownTime);
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        NexusRewardImage.setScale(0);
        if (IsCurrency) {
            AmountLabel.setScale(0);
        }

        //actually perform the reveal
        iGUIImage imageToScaleUp = PerformReveal();

        //scale in the new content
        timeRemaining = animParams.ImageScaleUpTime;
        // Mirrors the shrink: the scale is the elapsed fraction, so it grows from 0 toward 1, and
        // for currency the amount label grows in step.
        while (timeRemaining > 0) {
            imageToScaleUp.setScale(1 - (timeRemaining / animParams.ImageScaleUpTime));
            if (IsCurrency) {
                AmountLabel.setScale(1 - (timeRemaining / animParams.ImageScaleUpTime));
            }
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        // The loop exits once timeRemaining drops to zero or below, before the scale reaches
        // exactly 1, so the final scale is set here.
        imageToScaleUp.setScale(1);
        if (IsCurrency) {
            AmountLabel.setScale(1);
        }

        AnimationPieceCompleted(AnimationPiece.PortraitFlip);
    }

    /// <summary>
    /// Rotation runs as its own coroutine over the whole wait, scale-up, hold and scale-down span,
    /// while this one handles visibility and scale.
    /// </summary>
    private IEnumerator AnimateStarburstForCelebration(AnimationParameters animParams, iGUIImage starburst) {
        StartCoroutine(RotateStarburst(animParams, starburst));
        // The target is the scale cached in Awake, so shrinking to 0 and growing back here does
        // not lose the designed size.
        Vector2 originalScale = GetOriginalFanfareScale(_revealFanfare);

        //delay the animation (gives the rotation necessary to make this look good)
        yield return new WaitForSeconds(animParams.StarburstWaitTime);

        //show the starburst
        starburst.enabled = true;

        //Animate scaling the starburst to normal
        float timeRemaining = animParams.StarburstScaleUpTime;
        while (timeRemaining > 0) {
            // Grows from zero toward the cached scale; for example, with a 0.4 s scale-up and 0.1
            // s left, the scale is 0.75 of the original.
            starburst.setScale(originalScale * (1 - (timeRemaining / animParams.StarburstScaleUpTime)));
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        //play the starburst
        yield return new WaitForSeconds(animParams.StarburstHoldTime);

        //hide the starburst
        timeRemaining = animParams.StarburstScaleDownTime;
        while (timeRemaining > 0) {
            starburst.setScale(originalScale * ((timeRemaining / animParams.StarburstScaleDownTime)));
            timeRemaining -= Time.deltaTime;
            yield return null;
        }

        // Hidden and zeroed, so the next reveal stays invisible until its wait ends.
        starburst.setScale(0);
        starburst.enabled = false;

        AnimationPieceCompleted(AnimationPiece.StarburstFlourish);
    }

    private IEnumerator RotateStarburst(AnimationParameters animParams, iGUIImage starburst) {
        // Covers the starburst's whole lifetime; for Normal that is 0 + 0.2 + 0 + 0.4 = 0.6 s.
        float totalTime = ((animParams.StarburstWaitTime) + (animParams.StarburstScaleUpTime) + animParams.StarburstHoldTime + (animParams.StarburstScaleDownTime));
        float timeRemaining = totalTime;
        while (timeRemaining > 0) {
            // The angle falls linearly from the full rotation value to 0; for NewlyOwned, halfway
            // through its 1.8 s span the angle is 0.9 / 1.8 × 100 = 50.
            starburst.setRotation(((timeRemaining) / totalTime) * animParams.StarburstRotationSpeed); //rotate counter-clockwise.
            timeRemaining -= Time.deltaTime;
            yield return null;
        }
    }

    //returns the image that should be scaled up
    private iGUIImage PerformReveal() {
        // Units and currency reuse the main reward image, and every other reward kind switches to
        // the rune image. The returned image is the one the caller grows from zero.
        if (_isUnit || IsCurrency) {
            NexusRewardImage.enabled = true;
            NexusRuneRewardImage.enabled = false;
            NexusRewardImage.image = _revealedIconTexture;
            NexusRewardImage.hoverImage = _revealedIconTexture;

            // Currency also gets its amount label and stored tint here, after the hidden image has
            // shrunk to zero.
            AmountLabel.enabled = IsCurrency;
            if (IsCurrency) {
                NexusRewardImage.setColor(_iconTint);
                NexusRewardImage.hoverColor = _iconTint;
            }

            return NexusRewardImage;
        } else {
            NexusRewardImage.enabled = false;
            NexusRuneRewardImage.enabled = true;

            NexusRuneRewardImage.image = _revealedIconTexture;
            NexusRuneRewardImage.hoverImage = _revealedIconTexture;

            return NexusRuneRewardImage;
        }
    }
}
