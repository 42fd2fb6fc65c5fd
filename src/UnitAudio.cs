/*
 * Plays a unit's sound effects through the shared AudioPoolSystem singleton. Each Play method
 * picks one clip name at random from its inspector-set array and passes it along with its paired
 * volume field. The methods keep no state between calls, so they can run in any order, and an
 * empty array makes its method do nothing. UnitInteractionHandler calls PlayUISound on the same
 * object each time it switches on an ability animation.
 */
using System;
using UnityEngine;

public class UnitAudio : MonoBehaviour
{
    /// <summary>
    /// Clips are named by strings handed to the audio pool. Each array or single name is paired
    /// with the Volume field that follows it, which defaults to 1.
    /// </summary>
    public string[] AbilityStartAudioClip;
    public float VolumeAbilityStartAudioClip = 1f;
    public string[] AbilityHitTargetAudioClip;
    public float VolumeAbilityHitTargetAudioClip = 1f;
    public float AbilityHitTargetAudioClipTimeLimit = 0.1f;
    public string[] AbilityStartVocalAudioClip;
    public float VolumeAbilityStartVocalAudioClip = 1f;
    public string AbilityHitCriticalAudioClip;
    public float VolumeAbilityHitCriticalAudioClip = 1f;
    public string[] UnitDeathAudioClip;
    public float VolumeUnitDeathAudioClip = 1f;
    public string UIActionAudioClip;
    public float VolumeUIActionAudioClip = 1f;
    public string[] MoveToCenterAudioClips;
    public float VolumeMoveToCenterAudioClips = 1;
    public string[] MoveBackAudioClips;
    public float VolumeMoveBackAudioClips = 1f;
    public string[] LandInCenterAudioClips;
    public float VolumeLandInCenterAudioClips = 1f;
    public string[] AnimationStartAudioClips;
    public float VolumeAnimationStartAudioClips = 1f;


    [HideInInspector]
    public bool criticalAbility = false;

    private void Start()
    {
    }

    void Update()
    {
    }

    //called via event system
    public void PlayUISound() {
        // Unlike the array-based methods, this passes its single name to the pool without checking
        // that one is set.
        AudioPoolSystem.Instance.PlayUnitSoundEffect(UIActionAudioClip, true, VolumeUIActionAudioClip, false, true);
    }

    public void PlayDeathSound() {
        // The length check is needed because indexing an empty array would throw an
        // IndexOutOfRangeException.
        if (UnitDeathAudioClip.Length > 0) {
            // The int overload of Random.Range excludes its upper bound. With three clips the
            // index is 0, 1 or 2, and each is equally likely.
            string sfxName = this.UnitDeathAudioClip[UnityEngine.Random.Range(0, this.UnitDeathAudioClip.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeUnitDeathAudioClip, false, true);
        }
    }

    public void PlayAbilityVocalSounds() {
        // The vocal clip and the animation-start clip are picked and played independently, so one
        // call can play none, one or both. These two calls pass false as the last argument where
        // the other Play methods pass true.
        if (AbilityStartVocalAudioClip.Length > 0) {
            string sfxName = this.AbilityStartVocalAudioClip[UnityEngine.Random.Range(0, this.AbilityStartVocalAudioClip.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeAbilityStartVocalAudioClip, false, false);
        }
        if (AnimationStartAudioClips.Length > 0) {
            string sfxName = this.AnimationStartAudioClips[UnityEngine.Random.Range(0, this.AnimationStartAudioClips.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeAnimationStartAudioClips, false, false);
        }
    }

    public void PlayAbilityStartSounds()
    {
        
        if (AbilityStartAudioClip.Length > 0)
        {
            string sfxName = this.AbilityStartAudioClip[UnityEngine.Random.Range(0, this.AbilityStartAudioClip.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeAbilityStartAudioClip, false, true);
        }
    }

    public void PlayImpactSound()
    {
        if (AbilityHitTargetAudioClip.Length > 0)
        {
            string sfxName = this.AbilityHitTargetAudioClip[UnityEngine.Random.Range(0, this.AbilityHitTargetAudioClip.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeAbilityHitTargetAudioClip, false, true);
        }

    }
    public void PlayMoveToCenterSound() {
        if (MoveToCenterAudioClips.Length > 0) {
            string sfxName = this.MoveToCenterAudioClips[UnityEngine.Random.Range(0, this.MoveToCenterAudioClips.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeMoveToCenterAudioClips, false, true);
        }

    }
    public void PlayMoveBackSound() {
        if (MoveBackAudioClips.Length > 0) {
            string sfxName = this.MoveBackAudioClips[UnityEngine.Random.Range(0, this.MoveBackAudioClips.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeMoveBackAudioClips, false, true);
        }

    }
    public void PlayLandCenterSound() {
        if (LandInCenterAudioClips.Length > 0) {
            string sfxName = this.LandInCenterAudioClips[UnityEngine.Random.Range(0, this.LandInCenterAudioClips.Length)];
            AudioPoolSystem.Instance.PlayUnitSoundEffect(sfxName, true, VolumeLandInCenterAudioClips, false, true);
        }

    }
}
