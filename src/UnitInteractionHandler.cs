/*
 * Turns presses and swipes on a unit into Animator changes. A press runs the UnitPressed callback,
 * which the Set...PressCallback methods point at a melee request or an alternating
 * melee/projectile request. Requests are only recorded at first. Update later sets the matching
 * Animator bool, playing the UI sound from UnitAudio, and on a later frame, once the base-layer
 * state matches, switches the bool off again. When swipe rotation is enabled, Update also spins
 * the object about its local y axis by horizontal drag and tweens it back to zero rotation once
 * input stops.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class UnitInteractionHandler : MonoBehaviour
{

    Action<GameObject> unitPressedCallback;
    Animator _unitAnimator;

    enum AnimationType
    {
        NONE,
        MELEE,
        PROJECTILE
    };

    /// <summary>
    /// Only one pending request and one pending clear are kept. A second request made before Update
    /// runs replaces the first.
    /// </summary>
    AnimationType _clearAnimationFlagNextTick = AnimationType.NONE;
    AnimationType _animationRequestFlag = AnimationType.NONE;

    int meleeAbilityHash;
    int projectileAbilityHash;

    Material _unitMat;

    /// <summary>
    /// Flipped by each accepted toggle press. It starts false, so the first toggle asks for
    /// projectile.
    /// </summary>
    bool _animationToggle = false;

    /// <summary>
    /// Screen positions in pixels: the current input and the point where the drag began.
    /// </summary>
    Vector3 _lastInputPosition = Vector3.zero;
    Vector3 _startInputPosition = Vector3.zero;
    bool _swipeRotationEnabled = false;
    bool _isSwiping = false;

    public Action<GameObject> UnitPressed
    {
        get
        {
            return unitPressedCallback;
        }
        set
        {
            unitPressedCallback = value;
        }
    }

    public bool SwipeRotationEnabled
    {
        get
        {
            return _swipeRotationEnabled;
        }
        set
        {
            // Setting the property to either value snaps the object back to its unrotated pose.
            gameObject.transform.localRotation = Quaternion.identity;
            _swipeRotationEnabled = value;
        }
    }

    public void HandlePress()
    {
        if (unitPressedCallback != null)
        {
            unitPressedCallback(gameObject);
        }
    }
    
    void Start()
    {
        _unitAnimator = GetComponent<Animator>();
        // Full-path hashes compared with nameHash on layer 0, so the animator states must carry
        // exactly these names.
        meleeAbilityHash = Animator.StringToHash("Base Layer.MeleeAbility");
        projectileAbilityHash = Animator.StringToHash("Base Layer.ProjectileAbility");
    }

    void TriggerAnimation(AnimationType animationType, bool on)
    {
        switch(animationType)
        {
            case AnimationType.MELEE:
                _unitAnimator.SetBool("MeleeAbility", on);
                break;
            case AnimationType.PROJECTILE:
            // NONE would fall through to the projectile parameter, but every caller checks for
            // NONE or passes MELEE or PROJECTILE.
            default:
                _unitAnimator.SetBool("ProjectileAbility", on);
                break;
        }
    }

    bool AnimationIsOn(AnimationType animationType)
    {
        switch (animationType)
        {
            case AnimationType.MELEE:
                return _unitAnimator.GetBool("MeleeAbility");
            case AnimationType.PROJECTILE:
            default:
                return _unitAnimator.GetBool("ProjectileAbility");
        }
    }

    bool AnimationIsPlaying(AnimationType animationType)
    {
        switch (animationType)
        {
            case AnimationType.MELEE:
                AnimatorStateInfo info = _unitAnimator.GetCurrentAnimatorStateInfo(0);
                return info.nameHash == meleeAbilityHash;
            case AnimationType.PROJECTILE:
            default:
                return _unitAnimator.GetCurrentAnimatorStateInfo(0).nameHash == projectileAbilityHash;
        }
    
    }

    void Update()
    {

        // A request waits while its own state is still playing. After that, the bool is set only
        // if it is not already on, so the UI sound plays once per trigger.
        if(_animationRequestFlag != AnimationType.NONE && !AnimationIsPlaying(_animationRequestFlag))
        {
            if (!AnimationIsOn(_animationRequestFlag))
            {
                GetComponent<UnitAudio>().PlayUISound();
                TriggerAnimation(_animationRequestFlag, true);
            }
            // Passing the type to the clear step lets the bool be switched off after the state is
            // reached, instead of being left on.
            _clearAnimationFlagNextTick = _animationRequestFlag;

            _animationRequestFlag = AnimationType.NONE;
        }
        else if(_clearAnimationFlagNextTick != AnimationType.NONE && AnimationIsPlaying(_clearAnimationFlagNextTick))
        {
            TriggerAnimation(_clearAnimationFlagNextTick, false);
            _clearAnimationFlagNextTick = AnimationType.NONE;
        }

        if(_swipeRotationEnabled)
        {
            bool isInput = false;
            // Touch takes precedence over the mouse, and only the first touch is read.
            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                _lastInputPosition = t.position;
                isInput = true;
            }
            else if (Input.GetMouseButton(0))
            {
                _lastInputPosition = Input.mousePosition;
                isInput = true;
            }

            if(isInput && _isSwiping)
            {
                // The rotation is the drag distance as a fraction of screen width, so a full-width
                // drag turns 360 degrees. For example, on a 1000-pixel screen a 250-pixel drag to
                // the right gives 0.25, negated to -90 degrees. The angle is measured from the
                // drag origin, not accumulated.
                float inputAmount = Math.Abs(_startInputPosition.x - _lastInputPosition.x)/(float)Screen.width;

                if(_lastInputPosition.x > _startInputPosition.x)
                {
                    inputAmount *= -1;
                }

                gameObject.transform.localRotation = Quaternion.Euler(0, 360 * inputAmount, 0);
            }
            else if(isInput)
            {
                // On the first input frame, any running return tween is stopped so it no longer
                // drives the rotation, and the drag origin is recorded.
                iTweeniGUI.Stop(gameObject);
                _startInputPosition = _lastInputPosition;
                _isSwiping = true;
            }
            else if(_isSwiping)
            {
                _isSwiping = false;
                // Releasing input tweens the local rotation back to zero over 1.5 seconds.
                Hashtable inputArgs = new Hashtable();
                inputArgs.Add("rotation", Vector3.zero);
                inputArgs.Add("islocal", true);
                inputArgs.Add("time", 1.5f);
                iTweeniGUI.RotateTo(gameObject, inputArgs);
            }
        }
        else if(_isSwiping) // Reset swipe if we tween out
        {
            _isSwiping = false;
            _lastInputPosition = Vector3.zero;
        }
    }

    public void SetMeleePressCallback()
    {
        UnitPressed = PlayMeleeAnimation;
    }

    public void PlayMeleeAnimation(GameObject unit = null)
    {
        _animationRequestFlag = AnimationType.MELEE;
    }

    public void PlayProjectileAnimation(GameObject unit = null)
    {
        _animationRequestFlag = AnimationType.PROJECTILE;
    }
    public void SetTogglePressCallback()
    {
        UnitPressed = PlayToggleAnimation;
    }

    void PlayToggleAnimation(GameObject unit = null)
    {
        // Presses are ignored while either ability bool is on or either state is playing. Such
        // presses neither queue a request nor flip the toggle.
        if (this.AnimationIsOn(AnimationType.MELEE) || this.AnimationIsOn(AnimationType.PROJECTILE) || this.AnimationIsPlaying(AnimationType.MELEE) || this.AnimationIsPlaying(AnimationType.PROJECTILE))
        {
            return;
        }
        // The toggle flips on each accepted press, so presses alternate projectile, melee,
        // projectile and so on.
        _animationRequestFlag = _animationToggle ? AnimationType.MELEE : AnimationType.PROJECTILE;
        _animationToggle = !_animationToggle;
    }
}
