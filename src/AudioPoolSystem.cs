/*
 * Plays all game audio from one component: two looping music sources that crossfade, one looping
 * ambient source, and a fixed pool of twenty sources for one-shot and looping effects. Callers set
 * DesiredMusicMode through the Start...Music and PlayCombat... methods. Update notices when that
 * differs from CurrentMusicMode, picks a clip, swaps to the other music source and then ramps the
 * two volumes frame by frame. Every effect goes through PlaySoundEffect, which finds an idle pool
 * source. Mute flags are stored in LocalPrefs and applied in Start, and on mobile and web players
 * a coroutine silences the listener while the device reports other audio playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioPoolSystem : MonoBehaviour, ILifecycleAware, ILoggable
{
	/// <summary>
	/// Name handed to the Injector when Instance has to fetch the pooled component.
	/// </summary>
	public const string AUDIO_POOL_PREFAB_NAME = "prefab.audio_pool";

	/// <summary>
	/// Used to delay the callback in PlaySoundEffectAndExecuteAction; when it is not injected, one
	/// is fetched from the Injector at call time.
	/// </summary>
	[Inject]
	private CoroutineCreator _coroutineCreator;

	/// <summary>
	/// Set only while LoadOptionsFromLocalPrefs runs, so the toggles it triggers do not write the
	/// same values straight back.
	/// </summary>
	private bool isLoadingPrefs;

	private bool MuteMusic;

	private bool MuteSFX;

	/// <summary>
	/// The mode callers ask for. Each frame, Update compares it with CurrentMusicMode; on a
	/// mismatch it starts the matching clip and copies the mode across. Setting CurrentMusicMode to
	/// Invalid forces that restart even when the desired mode is unchanged.
	/// </summary>
	public AudioPoolSystem.MusicMode DesiredMusicMode;

	public AudioPoolSystem.MusicMode CurrentMusicMode;

	/// <summary>
	/// Whichever of the two music sources is fading in, while the other fades out; Update swaps it
	/// on each mode change.
	/// </summary>
	public AudioSource CurrentMusicSource;

	public AudioSource MusicAudioSource1;

	public AudioSource MusicAudioSource2;

	public AudioSource AmbientAudioSource;

	public AudioClip[] combatMusicClips = new AudioClip[2];

	/// <summary>
	/// Seconds left before CurrentMusicSource.Play is called; only UI music sets it, to five
	/// seconds.
	/// </summary>
	private float _currentMusicPlayDelay;

	public AudioClip preCombatMusicClip;

	public AudioClip[] UiMusicClips;

	/// <summary>
	/// Last UI track chosen, so the next UI mode picks a different one when more than one exists.
	/// </summary>
	private AudioClip _prevUIAudioClip;

	public AudioClip tavernAmbientClip;

	public AudioClip uIButtonClickClip;

	public AudioClip uIBigButtonClickClip;

	public AudioClip combatDefeatClip;

	public AudioClip combatVictoryClip;

	public AudioClip tavernTransitionClip;

	public AudioClip toCombatTransitionClip;

	public AudioClip toPreCombatTransitionClip;

	public AudioClip epicPackOpenClip;

	public AudioClip epicPackOpenExplosionClip;

	public AudioClip unitPlaceFailClip;

	public AudioClip[] uiCoinSounds;

	public AudioClip[] uiCoinBurstSounds;

	public AudioClip[] uiGemBurstSounds;

	public AudioClip uiClosePopup;

	public AudioClip uiHomeButton;

	public AudioClip uiError;

	public AudioClip pveMapOpen;

	public AudioClip pveNodeSelected;

	public AudioClip PveNodeTrans;

	public AudioClip unitDetailsSelected;

	public AudioClip battleInfoOpen;

	public AudioClip battleInfoClose;

	public AudioClip PackOpeningShuffleClip;

	public AudioClip PackOpeningSequenceClip;

	public AudioClip PackOpeningAmbientClip;

	public AudioClip[] levelUpClips = new AudioClip[4];

	public AudioClip StoreOpenClip;

	public AudioClip StaminaRefreshClip;

	public AudioClip NewMapClip;

	public AudioClip QuestCompletedClip;

	public AudioClip UIHelpClip;

	public AudioClip UIInfoClip;

	public AudioClip UITabClip;

	public AudioClip UICombineClip;

	public AudioClip RunePickupClip;

	public AudioClip RunePlaceClip;

	public AudioClip EventBonusClip;

	public AudioClip FactionBonusClip;

	public AudioClip CombatSpeedClip;

	public AudioClip RuneBonusClip;

	public AudioClip RuneActivationClip;

	public AudioClip MissionClaimedClip;

	public AudioClip PVPEventRewardClip;

	public AudioClip CombatInitDown;

	public AudioClip CombatPowerDown;

	public AudioClip CombatPowerUp;

	public AudioClip CombatStun;

	public AudioClip CombatCurse;

	public AudioClip CombatCritical;

	public AudioClip CombatHeal;

	public AudioClip CombatCriticalCharge;

	public AudioClip UITallyBonus;

	public AudioClip UITallyWin;

	public AudioClip UITallyLoss;

	public AudioClip UITallyGem;

	public AudioClip UITallyWinFirst;

	public AudioClip UITallyWin1;

	public AudioClip UITallyWin2;

	public AudioClip UITallyWinLast;

	public AudioClip UITallyLossFirst;

	public AudioClip UITallyLoss1;

	public AudioClip UITallyLoss2;

	public AudioClip UITallyLossLast;

	public AudioClip PackOpeningLevelUpCommon;

	public AudioClip PackOpeningLevelUpUncommon;

	public AudioClip PackOpeningLevelUpRare;

	public AudioClip PackOpeningLevelUpEpic;

	public AudioClip PackOpeningLevelUpLegendary;

	public AudioClip PackOpeningLevelUpMythic;

	public AudioClip CombineCrit_1_5;

	public AudioClip CombineCrit_6_10;

	public AudioClip CombineCrit_11_15;

	public AudioClip CombineCrit_16_20;

	public AudioClip ConsumeTier2;

	public AudioClip ConsumeTier3;

	public AudioClip ConsumeTier4;

	public AudioClip LevelUp_1_10;

	public AudioClip LevelUp_11_20;

	public AudioClip LevelUp_21_30;

	public AudioClip LevelUp_40;

	public AudioClip FortifyDropUnit;

	public AudioClip[] FortifyDropUnitInPowerSlot = new AudioClip[0];

	public AudioClip[] FortifyDropUnitInHealthSlot = new AudioClip[0];

	public AudioClip FortifyTallyLoop;

	public AudioClip FortifyTallyEnd;

	public AudioClip UISellGear;

	public AudioClip UIEquipGear;

	public AudioClip UIUnlockTomeSlot;

	public AudioClip UIUseTome;

	/// <summary>
	/// Clips that PlayUnitSoundEffect looks up by clip name; Start copies them into
	/// UnitAudioPoolClipsDictionary.
	/// </summary>
	public AudioClip[] UnitAudioPoolClips;

	/// <summary>
	/// When set, the next fade-in step jumps straight to full incoming and silent outgoing volume
	/// instead of ramping.
	/// </summary>
	private bool musicFadeImmediate;

	/// <summary>
	/// Seconds of music ducking left, set to a clip's length by PlaySoundEffect with fadeMusic;
	/// while it is above zero, Update lowers the incoming music.
	/// </summary>
	private float tempMusicFadeTimer;

	/// <summary>
	/// Fade levels from 0 to 1 for the incoming and outgoing music sources, before SetMusicVolume
	/// scales or mutes them.
	/// </summary>
	private float musicFadeInValue;

	private float musicFadeOutValue;

	/// <summary>
	/// Multiplies the per-second fade rate: at 1 a full crossfade takes about one second, at 2
	/// about half a second.
	/// </summary>
	public float musicFadeScale = 1f;

	/// <summary>
	/// Effect sources created in Start. A clip plays only if one of these is idle, so at most
	/// twenty effects sound at once.
	/// </summary>
	private AudioSource[] sFXAudioSourcePool = new AudioSource[fXPoolSize];

	private Dictionary<string, AudioClip> UnitAudioPoolClipsDictionary = new Dictionary<string, AudioClip>();

	private float projectileImpactTimer;

	private const int fXPoolSize = 20;

	private static AudioPoolSystem _instance;

	/// <summary>
	/// Index of the last burst clip played, or -1 before any; lets PlayRandomNonRepeatingSound
	/// avoid back-to-back repeats.
	/// </summary>
	private int _lastCoinBurstSoundIndex = -1;

	private int _lastGemBurstSoundIndex = -1;

	/// <summary>
	/// Returns the cached component, fetching it from the Injector under AUDIO_POOL_PREFAB_NAME on
	/// first use and caching the result.
	/// </summary>
	public static AudioPoolSystem Instance
	{
		get
		{
			return _instance ?? (_instance = Injector.Instance.Get<AudioPoolSystem>(null, AUDIO_POOL_PREFAB_NAME));
		}
	}

	/// <summary>
	/// Checks the cache without triggering the Injector fetch that Instance would perform.
	/// </summary>
	public static bool HasInstance
	{
		get
		{
			return _instance != null;
		}
	}

	/// <summary>
	/// Polling starts only on non-editor iPhone, Android or web-player runs; elsewhere the listener
	/// volume is driven by focus alone.
	/// </summary>
	private void OnEnable()
	{
		if (NeedsToPollForOtherAudio())
		{
			StartCoroutine("PollForOtherAudioSources");
		}
	}

	/// <summary>
	/// Uses the same string name that StartCoroutine was given in OnEnable, which is how a
	/// string-started coroutine is stopped.
	/// </summary>
	private void OnDisable()
	{
		StopCoroutine("PollForOtherAudioSources");
	}

	public event Action OtherAudioStarted;

	public event Action OtherAudioStopped;

	/// <summary>
	/// Every 0.3 seconds while focused, rechecks other audio and raises OtherAudioStarted or
	/// OtherAudioStopped only when the state changed since the last check. Unfocused ticks skip the
	/// check and keep the last state.
	/// </summary>
	private IEnumerator PollForOtherAudioSources()
	{
		// This initial check also sets listener volume, so the first poll compares against the
		// state at enable time.
		bool wasPlayingOtherAudio = CheckForOtherAudioSources();
		while(true)
		{
			yield return new WaitForSeconds(0.3f);
			if(_isFocused)
			{
				bool isPlayingOtherAudio = CheckForOtherAudioSources();
				if(wasPlayingOtherAudio && !isPlayingOtherAudio && this.OtherAudioStopped != null)
				{
					this.OtherAudioStopped.Invoke();
				}
				else if(!wasPlayingOtherAudio && isPlayingOtherAudio && this.OtherAudioStarted != null)
				{
					this.OtherAudioStarted.Invoke();
				}
				wasPlayingOtherAudio = isPlayingOtherAudio;
			}
		}
	}

	/// <summary>
	/// Single handler slot: SetSfxMusicChangeHandler replaces rather than adds, and the handler
	/// receives (MuteSFX, MuteMusic) after either toggle.
	/// </summary>
	private event Action<bool, bool> _sfxMusicChanged;

	public void SetSfxMusicChangeHandler(Action<bool, bool> handler)
	{
		_sfxMusicChanged = handler;
	}

	/// <summary>
	/// While focused, silences the whole listener when other audio plays and restores full volume
	/// when it stops; when unfocused, it only reports.
	/// </summary>
	private bool CheckForOtherAudioSources()
	{
		bool isPlayingOtherAudio = OtherAudioIsPlaying();
		if(_isFocused)
		{
			AudioListener.volume = isPlayingOtherAudio ? 0f : 1f;
		}
		return isPlayingOtherAudio;
	}

	private bool NeedsToPollForOtherAudio()
	{
		return !Application.isEditor && (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.isWebPlayer);
	}

	/// <summary>
	/// On Android, asks the current activity through Java interop; elsewhere returns false. The Java
	/// method is called on every use, including from GetMuteMusic and GetMuteSFX.
	/// </summary>
	public bool OtherAudioIsPlaying()
	{
		if(Application.platform != RuntimePlatform.Android)
		{
			return false;
		}
		// Both Java handles are disposed by the using blocks once the bool has been read.
		using(AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject androidJavaObject = androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return androidJavaObject.Call<bool>("isMusicActiveAtStart", new object[0]);
			}
		}
	}

	/// <summary>
	/// Losing focus mutes the listener on every platform except the OSX web player. Regaining focus
	/// either rechecks other audio or restores full volume.
	/// </summary>
	private void OnApplicationFocus(bool isFocused)
	{
		// Read by the poll coroutine so it stops touching listener volume while the app is in the
		// background.
		_isFocused = isFocused;
		Log.Info("OnApplicationFocus: " + isFocused, null);
		if(isFocused)
		{
			if(NeedsToPollForOtherAudio())
			{
				CheckForOtherAudioSources();
			}
			else
			{
				AudioListener.volume = 1f;
			}
		}
		else if(Application.platform != RuntimePlatform.OSXWebPlayer)
		{
			AudioListener.volume = 0f;
		}
	}

	/// <summary>
	/// Starts true so polling works before the first focus callback arrives.
	/// </summary>
	private bool _isFocused = true;

	/// <summary>
	/// Clears the static cache first, so the next Instance access goes back to the Injector instead
	/// of returning this component.
	/// </summary>
	public void Reset()
	{
		_instance = null;
		InstantiatorExtensions.DestroyAll(this);
	}

	/// <summary>
	/// Builds every AudioSource at runtime. PlaySoundEffect therefore needs Start to have run,
	/// since the pool entries are null until then.
	/// </summary>
	private void Start()
	{
		for(int i = 0; i < fXPoolSize; i++)
		{
			sFXAudioSourcePool[i] = base.gameObject.AddComponent<AudioSource>();
			sFXAudioSourcePool[i].clip = null;
		}
		MusicAudioSource1 = base.gameObject.AddComponent<AudioSource>();
		MusicAudioSource1.loop = true;
		MusicAudioSource1.volume = 0f;
		MusicAudioSource2 = base.gameObject.AddComponent<AudioSource>();
		MusicAudioSource2.loop = true;
		MusicAudioSource2.volume = 0f;
		AmbientAudioSource = base.gameObject.AddComponent<AudioSource>();
		AmbientAudioSource.loop = true;
		AmbientAudioSource.volume = 1f;
		// Music source 1 starts as current, so the first mode change in Update moves to source 2.
		CurrentMusicSource = MusicAudioSource1;
		// Sets UI as the desired mode without the transition sound; the first Update then picks a
		// UI track.
		StartUIMusic(false);
		// Runs after the sources exist because a stored mute calls SetMusicVolume or stops the
		// ambient source. Example: a stored MuteMusic of 1 flips MuteMusic to true and zeroes both
		// music volumes, and saving is skipped because isLoadingPrefs is set.
		LoadOptionsFromLocalPrefs();
		foreach(AudioClip audioClip in UnitAudioPoolClips)
		{
			if(audioClip == null)
			{
				this.LogError("Missing audio clip in UnitAudioPoolClips");
			}
			else
			{
				// Keyed by clip name. Dictionary.Add throws on a repeated key, so each clip in
				// UnitAudioPoolClips needs a distinct name.
				UnitAudioPoolClipsDictionary.Add(audioClip.name, audioClip);
			}
		}
		// Reading Instance fills the static cache, via the Injector if it is still empty.
		AudioPoolSystem instance = Instance;
	}

	/// <summary>
	/// Each frame, counts down the delayed music start. It then either steps the current crossfade
	/// or, if the desired mode changed, starts the new mode's clip on the other music source.
	/// </summary>
	private void Update()
	{
		if(_currentMusicPlayDelay > 0f)
		{
			_currentMusicPlayDelay -= Time.deltaTime;
			if(_currentMusicPlayDelay <= 0f)
			{
				// Fires once, on the frame the delay crosses zero; the source was already given
				// its clip and loop flag.
				CurrentMusicSource.Play();
			}
		}
		if(projectileImpactTimer > 0f)
		{
			projectileImpactTimer -= Time.deltaTime;
		}
		// Ducking branch: while tempMusicFadeTimer runs, the incoming level falls by one per
		// second down to 0.2 and the outgoing source is held at 0. Example: from level 1, a 0.5 s
		// clip leaves the level at about 0.5, and it then climbs back at musicFadeScale per
		// second.
		if(DesiredMusicMode == CurrentMusicMode)
		{
			if(tempMusicFadeTimer > 0f)
			{
				tempMusicFadeTimer -= Time.deltaTime;
				if(tempMusicFadeTimer < 0f)
				{
					tempMusicFadeTimer = 0f;
				}
				musicFadeInValue -= Time.deltaTime;
				if(musicFadeInValue <= 0.2f)
				{
					musicFadeInValue = 0.2f;
				}
				SetMusicVolume(musicFadeInValue, 0f);
			}
			else if(musicFadeInValue < 1f)
			{
				musicFadeInValue += Time.deltaTime * musicFadeScale;
				if(musicFadeInValue > 1f)
				{
					musicFadeInValue = 1f;
				}
				musicFadeOutValue -= Time.deltaTime * musicFadeScale;
				if(musicFadeOutValue < 0f)
				{
					musicFadeOutValue = 0f;
				}
				// Applies on the first frame after a mode change, overriding that frame's step
				// with full incoming and silent outgoing levels.
				if(musicFadeImmediate)
				{
					musicFadeImmediate = false;
					musicFadeInValue = 1f;
					musicFadeOutValue = 0f;
				}
				SetMusicVolume(musicFadeInValue, musicFadeOutValue);
			}
		}
		else
		{
			// Mode change: resets the fade so the incoming source starts from silence and the
			// outgoing one from full, then chooses the clip.
			float playDelay = 0f;
			musicFadeInValue = 0f;
			musicFadeOutValue = 1f;
			AudioClip newClip = null;
			bool loop = true;
			CurrentMusicMode = DesiredMusicMode;
			if(CurrentMusicMode == AudioPoolSystem.MusicMode.UI)
			{
				AudioClip uiClip = null;
				// Redraws until the pick is non-null and differs from the previous UI track; with
				// a single clip it accepts that clip, even as a repeat.
				while(uiClip == null || uiClip == _prevUIAudioClip)
				{
					uiClip = UiMusicClips[global::UnityEngine.Random.Range(0, UiMusicClips.Length)];
					if(UiMusicClips.Length == 1)
					{
						break;
					}
				}
				// UI music waits five seconds; the countdown at the top of Update calls Play after
				// that.
				playDelay = 5f;
				newClip = uiClip;
				_prevUIAudioClip = uiClip;
				if(tavernAmbientClip != null)
				{
					AmbientAudioSource.clip = tavernAmbientClip;
					AmbientAudioSource.Play();
				}
				else
				{
					Log.Warning("Warning: tavernAmbientClip == null", null);
				}
			}
			else if(CurrentMusicMode == AudioPoolSystem.MusicMode.PreCombat)
			{
				newClip = preCombatMusicClip;
			}
			else if(CurrentMusicMode == AudioPoolSystem.MusicMode.PackOpening)
			{
				// Pack opening has no music: both music clips are cleared and only the ambient
				// loop plays, so the null-clip warning below is logged for this mode.
				newClip = null;
				MusicAudioSource1.clip = null;
				MusicAudioSource2.clip = null;
				if(PackOpeningAmbientClip != null)
				{
					AmbientAudioSource.clip = PackOpeningAmbientClip;
					AmbientAudioSource.Play();
				}
				else
				{
					Log.Warning("Warning: PackOpeningAmbientClip == null", null);
				}
			}
			else if(CurrentMusicMode == AudioPoolSystem.MusicMode.Victory)
			{
				// Victory and defeat stings play once, and SetMusicVolume gates them on the SFX
				// mute instead of the music mute.
				newClip = combatVictoryClip;
				loop = false;
			}
			else if(CurrentMusicMode == AudioPoolSystem.MusicMode.Defeat)
			{
				newClip = combatDefeatClip;
				loop = false;
			}
			else
			{
				// Combat is handled here, as is any other mode not listed above; it picks one of
				// combatMusicClips at random.
				newClip = combatMusicClips[global::UnityEngine.Random.Range(0, combatMusicClips.Length)];
			}
			// Swapping sources lets the old clip keep playing on the other source while it fades
			// out.
			if(CurrentMusicSource == MusicAudioSource1)
			{
				CurrentMusicSource = MusicAudioSource2;
			}
			else
			{
				CurrentMusicSource = MusicAudioSource1;
			}
			// A null clip leaves the newly current source untouched, though its volume still
			// follows the fade steps on later frames.
			if(newClip != null)
			{
				SetAmbientVolume(1f);
				CurrentMusicSource.clip = newClip;
				CurrentMusicSource.loop = loop;
				if(playDelay > 0f)
				{
					_currentMusicPlayDelay = playDelay;
				}
				else
				{
					// Clears any leftover UI delay so a pending countdown cannot call Play on this
					// source later.
					_currentMusicPlayDelay = 0f;
					CurrentMusicSource.Play();
				}
			}
			else
			{
				Log.Warning("Warning: newClip == null; CurrentMusicMode == " + CurrentMusicMode, null);
			}
		}
	}

	/// <summary>
	/// Replaces the ambient loop; a null clip leaves the current one playing.
	/// </summary>
	public void StartAmbientSound(AudioClip ambientClip)
	{
		if(ambientClip != null)
		{
			AmbientAudioSource.clip = ambientClip;
			AmbientAudioSource.Play();
		}
	}

	/// <summary>
	/// Ambient plays at half the given level, or zero when effects are muted. Example: 1 gives 0.5.
	/// </summary>
	public void SetAmbientVolume(float volume)
	{
		if(MuteSFX)
		{
			volume = 0f;
		}
		AmbientAudioSource.volume = volume / 2f;
	}

	/// <summary>
	/// Reports muted while other audio is playing, even if the stored flag is false.
	/// </summary>
	public bool GetMuteMusic()
	{
		return OtherAudioIsPlaying() || MuteMusic;
	}

	/// <summary>
	/// Muting zeroes both music sources at once. Unmuting sets CurrentMusicMode to Invalid, so
	/// Update restarts the desired mode's clip with a fresh crossfade rather than restoring the old
	/// volumes.
	/// </summary>
	public void ToggleMusicMute()
	{
		MuteMusic = !MuteMusic;
		if(MuteMusic)
		{
			SetMusicVolume(0f, 0f);
		}
		else
		{
			CurrentMusicMode = AudioPoolSystem.MusicMode.Invalid;
		}
		SaveOptionsToLocalPrefs();
		if(this._sfxMusicChanged != null)
		{
			this._sfxMusicChanged.Invoke(MuteSFX, MuteMusic);
		}
	}

	/// <summary>
	/// Toggles only when the state differs, so repeat calls do not save or notify again.
	/// </summary>
	public void SetMusicMute(bool mute)
	{
		if(MuteMusic != mute)
		{
			ToggleMusicMute();
		}
	}

	public bool GetMuteSFX()
	{
		return OtherAudioIsPlaying() || MuteSFX;
	}

	/// <summary>
	/// Muting stops the ambient loop outright. Unmuting restarts, at half volume, whatever clip the
	/// ambient source last held.
	/// </summary>
	public void ToggleSFXMute()
	{
		MuteSFX = !MuteSFX;
		if(MuteSFX)
		{
			SetAmbientVolume(0f);
			AmbientAudioSource.Stop();
		}
		else
		{
			SetAmbientVolume(1f);
			AmbientAudioSource.Play();
		}
		SaveOptionsToLocalPrefs();
		if(this._sfxMusicChanged != null)
		{
			this._sfxMusicChanged.Invoke(MuteSFX, MuteMusic);
		}
	}

	public void SetSFXMute(bool mute)
	{
		if(MuteSFX != mute)
		{
			ToggleSFXMute();
		}
	}

	/// <summary>
	/// volumein goes to CurrentMusicSource and volumeOut to the other source. Normal music is
	/// scaled to 40 percent: for example, 1 becomes 0.4 and 0.5 becomes 0.2. Victory and defeat
	/// play unscaled and are silenced only by the SFX mute.
	/// </summary>
	public void SetMusicVolume(float volumein, float volumeOut)
	{
		if(CurrentMusicMode == AudioPoolSystem.MusicMode.Victory || CurrentMusicMode == AudioPoolSystem.MusicMode.Defeat)
		{
			if(MuteSFX)
			{
				volumein = 0f;
				volumeOut = 0f;
			}
		}
		else if(MuteMusic)
		{
			volumein = 0f;
			volumeOut = 0f;
		}
		else
		{
			volumein /= 2.5f;
			volumeOut /= 2.5f;
		}
		if(CurrentMusicSource == MusicAudioSource1)
		{
			MusicAudioSource1.volume = volumein;
			MusicAudioSource2.volume = volumeOut;
		}
		else
		{
			MusicAudioSource2.volume = volumein;
			MusicAudioSource1.volume = volumeOut;
		}
	}

	/// <summary>
	/// Shared LocalPrefs keys, holding 1 for muted and 0 for unmuted.
	/// </summary>
	public static string MUSIC_MUTE_KEY = "MuteMusic";

	public static string SFX_MUTE_KEY = "MuteSFX";

	/// <summary>
	/// Skipped during loading, since those toggles only replay values already stored.
	/// </summary>
	private void SaveOptionsToLocalPrefs()
	{
		if(isLoadingPrefs)
		{
			return;
		}
		Injector.Instance.Get<LocalPrefs>(null, null).SetSharedInt(MUSIC_MUTE_KEY, (!MuteMusic) ? 0 : 1, true);
		Injector.Instance.Get<LocalPrefs>(null, null).SetSharedInt(SFX_MUTE_KEY, (!MuteSFX) ? 0 : 1, true);
	}

	/// <summary>
	/// Only keys already present are applied, so a first run keeps both sounds on. Any stored value
	/// other than 1 means unmuted.
	/// </summary>
	private void LoadOptionsFromLocalPrefs()
	{
		isLoadingPrefs = true;
		if(Injector.Instance.Get<LocalPrefs>(null, null).HasSharedKey(MUSIC_MUTE_KEY))
		{
			int musicMuteValue = Injector.Instance.Get<LocalPrefs>(null, null).GetSharedInt(MUSIC_MUTE_KEY, 0);
			SetMusicMute(musicMuteValue == 1);
		}
		if(Injector.Instance.Get<LocalPrefs>(null, null).HasSharedKey(SFX_MUTE_KEY))
		{
			int sfxMuteValue = Injector.Instance.Get<LocalPrefs>(null, null).GetSharedInt(SFX_MUTE_KEY, 0);
			SetSFXMute(sfxMuteValue == 1);
		}
		isLoadingPrefs = false;
	}

	/// <summary>
	/// The transition effect plays only when leaving another mode; Update performs the actual music
	/// switch on its next frame.
	/// </summary>
	public void StartPreCombatMusic()
	{
		DesiredMusicMode = AudioPoolSystem.MusicMode.PreCombat;
		if(CurrentMusicMode != AudioPoolSystem.MusicMode.PreCombat)
		{
			PlaySoundEffect(toPreCombatTransitionClip, true, 1f, false, false, false);
		}
	}

	/// <summary>
	/// Also requests an immediate fade, so combat music enters at full volume on the first frame
	/// after the switch.
	/// </summary>
	public void StartCombatMusic()
	{
		DesiredMusicMode = AudioPoolSystem.MusicMode.Combat;
		if(CurrentMusicMode != AudioPoolSystem.MusicMode.Combat)
		{
			PlaySoundEffect(toCombatTransitionClip, true, 1f, false, false, false);
		}
		musicFadeImmediate = true;
	}

	/// <summary>
	/// Start passes false, so the initial UI selection makes no transition sound.
	/// </summary>
	public void StartUIMusic(bool playTransition = true)
	{
		DesiredMusicMode = AudioPoolSystem.MusicMode.UI;
		if(playTransition && CurrentMusicMode != AudioPoolSystem.MusicMode.UI)
		{
			PlaySoundEffect(tavernTransitionClip, true, 1f, false, false, false);
		}
	}

	/// <summary>
	/// Sets only the desired mode; Update then clears the music clips and starts the pack-opening
	/// ambient loop.
	/// </summary>
	public void StartPackOpeningMusic()
	{
		DesiredMusicMode = AudioPoolSystem.MusicMode.PackOpening;
	}

	public void PlayQuestCompletedSound()
	{
		PlaySoundEffect(QuestCompletedClip, true, 1f, false, false, false);
	}

	public void PlayNewMapSound()
	{
		PlaySoundEffect(NewMapClip, true, 1f, false, false, false);
	}

	public void PlayUIHelpSound()
	{
		PlaySoundEffect(UIHelpClip, true, 1f, false, false, false);
	}

	public void PlayUIInfoSound()
	{
		PlaySoundEffect(UIInfoClip, true, 1f, false, false, false);
	}

	public void PlayRunePickupSound()
	{
		PlaySoundEffect(RunePickupClip, true, 1f, false, false, false);
	}

	public void PlayCombatSpeedSound()
	{
		PlaySoundEffect(CombatSpeedClip, true, 1f, false, false, false);
	}

	public void PlayEventBonusSound()
	{
		PlaySoundEffect(EventBonusClip, true, 1f, false, false, false);
	}

	public void PlayFactionBonusSound()
	{
		PlaySoundEffect(FactionBonusClip, true, 1f, false, false, false);
	}

	/// <summary>
	/// Combat status sounds pass allowDuplicate false, so a status clip is not layered over itself
	/// while it is already sounding.
	/// </summary>
	public void PlayCombatPowerUpSound()
	{
		PlaySoundEffect(CombatPowerUp, false, 1f, false, false, false);
	}

	public void PlayCombatPowerDownSound()
	{
		PlaySoundEffect(CombatPowerDown, false, 1f, false, false, false);
	}

	public void PlayCombatInitDownSound()
	{
		PlaySoundEffect(CombatInitDown, false, 1f, false, false, false);
	}

	public void PlayCombatStunSound()
	{
		PlaySoundEffect(CombatStun, false, 1f, false, false, false);
	}

	public void PlayCombatCurseSound()
	{
		PlaySoundEffect(CombatCurse, false, 1f, false, false, false);
	}

	public void PlayRuneBonusSound()
	{
		PlaySoundEffect(RuneBonusClip, true, 1f, false, false, false);
	}

	public void PlayRunePlaceSound()
	{
		PlaySoundEffect(RunePlaceClip, true, 1f, false, false, false);
	}

	public void PlayRuneActivationSound()
	{
		PlaySoundEffect(RuneActivationClip, true, 1f, false, false, false);
	}

	public void PlayMissionClaimedSound()
	{
		PlaySoundEffect(MissionClaimedClip, true, 1f, false, false, false);
	}

	public void PlayUICombineSound()
	{
		PlaySoundEffect(UICombineClip, true, 1f, false, false, false);
	}

	public void PlayUITabSound()
	{
		PlaySoundEffect(UITabClip, true, 1f, false, false, false);
	}

	public void PlayStaminaRefreshSound()
	{
		PlaySoundEffect(StaminaRefreshClip, true, 1f, false, false, false);
	}

	/// <summary>
	/// Not duplicated: a click made while the previous click clip still plays is dropped.
	/// </summary>
	public void PlayUIButtonClick()
	{
		PlaySoundEffect(uIButtonClickClip, false, 1f, false, false, false);
	}

	/// <summary>
	/// The action runs after the click clip's length, or at once when effects are muted.
	/// </summary>
	public void PlayUIButtonClickAndExecuteAction(global::System.Action action)
	{
		PlaySoundEffectAndExecuteAction(action, uIButtonClickClip, false, 1f, false);
	}

	public void PlayUIBigButtonClick()
	{
		PlaySoundEffect(uIBigButtonClickClip, true, 1f, false, false, false);
	}

	/// <summary>
	/// Forcing CurrentMusicMode to Invalid makes Update replay the defeat sting even if Defeat was
	/// already the desired mode.
	/// </summary>
	public void PlayCombatDefeat()
	{
		CurrentMusicMode = AudioPoolSystem.MusicMode.Invalid;
		DesiredMusicMode = AudioPoolSystem.MusicMode.Defeat;
		musicFadeImmediate = true;
	}

	public void PlayCombatVictory()
	{
		CurrentMusicMode = AudioPoolSystem.MusicMode.Invalid;
		DesiredMusicMode = AudioPoolSystem.MusicMode.Victory;
		musicFadeImmediate = true;
	}

	public void PlayEpicExplosion()
	{
		PlaySoundEffect(epicPackOpenExplosionClip, true, 1f, false, false, false);
	}

	public void PlayEpicOpenPackItem()
	{
		PlaySoundEffect(epicPackOpenClip, true, 1f, false, false, false);
	}

	/// <summary>
	/// rarity is a zero-based index into levelUpClips; with four clips, 0 to 3 are valid. The clip
	/// also ducks the music for its length.
	/// </summary>
	public void PlayOpenPackItem(int rarity)
	{
		if(rarity >= 0 && rarity < levelUpClips.Length)
		{
			PlaySoundEffect(levelUpClips[rarity], true, 1f, true, false, false);
		}
		else
		{
			this.LogError("Invalid rarity index in PlayOpenPackItem");
		}
	}

	public void PlayUnitPlaceFail()
	{
		PlaySoundEffect(unitPlaceFailClip, true, 1f, false, false, false);
	}

	/// <summary>
	/// Clip arrays from which PlayUnitPickup and PlayUnitPlace choose one at random on each call.
	/// </summary>
	public AudioClip[] unitPickupClips = new AudioClip[2];

	public AudioClip[] unitPlaceClips = new AudioClip[2];

	public void PlayUnitPickup()
	{
		AudioClip clip = unitPickupClips[UnityEngine.Random.Range(0, unitPickupClips.Length)];
		PlaySoundEffect(clip, true, 1f, false, false, false);
	}

	public void PlayPopupCloseSound()
	{
		PlaySoundEffect(uiClosePopup, true, 1f, false, false, false);
	}

	public void PlayPVEMapSound()
	{
		PlaySoundEffect(pveMapOpen, true, 1f, false, false, false);
	}

	public void PlayPVENodeSound()
	{
		PlaySoundEffect(pveNodeSelected, true, 1f, false, false, false);
	}

	public void PlayPVENodeTransSound()
	{
		PlaySoundEffect(PveNodeTrans, true, 1f, false, false, false);
	}

	public void PlayPVPEventRewardSound()
	{
		PlaySoundEffect(PVPEventRewardClip, true, 1f, false, false, false);
	}

	public void PlayUIHomeSound()
	{
		PlaySoundEffect(uiHomeButton, false, 1f, false, false, false);
	}

	public void PlayUnitDetailsSound()
	{
		PlaySoundEffect(unitDetailsSelected, true, 1f, false, false, false);
	}

	public void PlayUIErrorSound()
	{
		PlaySoundEffect(uiError, true, 1f, false, false, false);
	}

	public void PlayBattleInfoOpenSound()
	{
		PlaySoundEffect(battleInfoOpen, true, 1f, false, false, false);
	}

	public void PlayBattleInfoCloseSound()
	{
		PlaySoundEffect(battleInfoClose, true, 1f, false, false, false);
	}

	public void PlayPackOpeningShuffleClip()
	{
		PlaySoundEffect(PackOpeningShuffleClip, false, 1f, false, false, false);
	}

	public void PlayStoreOpenClip()
	{
		PlaySoundEffect(StoreOpenClip, false, 1f, false, false, false);
	}

	public void PlayPackOpeningSequence()
	{
		PlaySoundEffect(PackOpeningSequenceClip, false, 1f, false, false, false);
	}

	/// <summary>
	/// Stops every pool source currently playing this clip.
	/// </summary>
	public void StopPackOpeningShuffleClip()
	{
		StopSoundEffect(PackOpeningShuffleClip);
	}

	public void StopPackOpeningSequence()
	{
		StopSoundEffect(PackOpeningSequenceClip);
	}

	/// <summary>
	/// An empty array plays nothing; otherwise a random clip plays, which may repeat the last one.
	/// </summary>
	public void PlayCoinSound()
	{
		if(uiCoinSounds.Length > 0)
		{
			AudioClip clip = uiCoinSounds[UnityEngine.Random.Range(0, uiCoinSounds.Length)];
			PlaySoundEffect(clip, true, 1f, false, false, false);
		}
	}

	public void PlayBurstCoinSound()
	{
		_lastCoinBurstSoundIndex = PlayRandomNonRepeatingSound(uiCoinBurstSounds, _lastCoinBurstSoundIndex);
	}

	public void PlayGemBurstSound()
	{
		_lastGemBurstSoundIndex = PlayRandomNonRepeatingSound(uiGemBurstSounds, _lastGemBurstSoundIndex);
	}

	/// <summary>
	/// Returns the index played, or -1 for an empty array, for the caller to store. A roll equal to
	/// lastIndex moves to the next index, wrapping: with three clips, lastIndex 2 and a roll of 2,
	/// the index becomes 3 and wraps to 0. With one clip the step wraps back to 0, so the clip
	/// repeats.
	/// </summary>
	private int PlayRandomNonRepeatingSound(AudioClip[] sounds, int lastIndex)
	{
		if(sounds.Length > 0)
		{
			int index = UnityEngine.Random.Range(0, sounds.Length);
			if(index == lastIndex)
			{
				index++;
				if(index >= sounds.Length)
				{
					index = 0;
				}
			}
			AudioClip clip = sounds[index];
			PlaySoundEffect(clip, true, 1f, false, false, false);
			return index;
		}
		return -1;
	}

	public void PlayUnitPlace()
	{
		AudioClip clip = unitPlaceClips[UnityEngine.Random.Range(0, unitPlaceClips.Length)];
		PlaySoundEffect(clip, true, 1f, false, false, false);
	}

	/// <summary>
	/// Uses the level directly as a zero-based index, unlike PlayUILevelUp, and does not duck the
	/// music.
	/// </summary>
	public void PlayUIPromoted(int promoteLevel)
	{
		if(promoteLevel < 0 || promoteLevel >= levelUpClips.Length)
		{
			this.LogError("PlayUIPromoted: Invalid rarity value " + promoteLevel);
		}
		else
		{
			PlaySoundEffect(levelUpClips[promoteLevel], true, 1f, false, false, false);
		}
	}

	/// <summary>
	/// rarity is one-based, so rarity 1 plays levelUpClips[0]; with four clips, rarity 1 to 4 are
	/// valid. The clip ducks the music for its length.
	/// </summary>
	public void PlayUILevelUp(int rarity)
	{
		int clipIndex = rarity - 1;
		if(clipIndex < 0 || clipIndex >= levelUpClips.Length)
		{
			this.LogError("PlayUILevelUp: Invalid rarity value " + rarity);
		}
		else
		{
			PlaySoundEffect(levelUpClips[clipIndex], true, 1f, true, false, false);
		}
	}

	/// <summary>
	/// With effects muted, the action runs at once. Otherwise it is scheduled clip.length seconds
	/// later whether or not PlaySoundEffect found a free source, so the delay follows the clip and
	/// not actual playback.
	/// </summary>
	public void PlaySoundEffectAndExecuteAction(global::System.Action action, AudioClip clip, bool allowDuplicate = false, float volume = 1f, bool fadeMusic = false)
	{
		if(MuteSFX)
		{
			action.Invoke();
		}
		else
		{
			PlaySoundEffect(clip, allowDuplicate, volume, fadeMusic, false, false);
			(_coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>(null, null)).DelayAction(action, clip.length);
		}
	}

	/// <summary>
	/// Plays the clip on the first idle pool source. A null clip logs an error, and muted effects
	/// return silently. Without allowDuplicate, a clip already sounding on any source is not
	/// started again.
	/// </summary>
	public void PlaySoundEffect(AudioClip clip, bool allowDuplicate = false, float volume = 1f, bool fadeMusic = false, bool loop = false, bool respectTimeScale = false)
	{
		if(clip == null)
		{
			this.LogError("AudioPoolSystem is attempting to play an unidentified audio clip");
			return;
		}
		if(MuteSFX)
		{
			return;
		}
		int i;
		if(!allowDuplicate)
		{
			i = 0;
			while(i < fXPoolSize)
			{
				if(sFXAudioSourcePool[i].isPlaying && sFXAudioSourcePool[i].clip == clip)
				{
					return;
				}
				i++;
			}
		}
		// If all twenty sources are busy, the clip is dropped with a warning; nothing is stopped
		// to make room.
		i = 0;
		while(i < fXPoolSize)
		{
			if(!sFXAudioSourcePool[i].isPlaying)
			{
				sFXAudioSourcePool[i].clip = clip;
				sFXAudioSourcePool[i].volume = volume;
				sFXAudioSourcePool[i].loop = loop;
				// With respectTimeScale, the pitch follows the time scale: timeScale 2 plays at
				// double speed and pitch, and 0.5 at half.
				sFXAudioSourcePool[i].pitch = ((!respectTimeScale) ? 1f : Time.timeScale);
				sFXAudioSourcePool[i].Play();
				if(fadeMusic)
				{
					// Starts or restarts the music ducking in Update for the clip's full length,
					// replacing whatever timer was still running.
					tempMusicFadeTimer = clip.length;
				}
				return;
			}
			i++;
		}
		this.LogWarning("MusicManager failed to find available SFX pool entry to play clip " + clip.name);
	}

	public void StopSoundEffect(AudioClip clip)
	{
		for(int i = 0; i < fXPoolSize; i++)
		{
			if(sFXAudioSourcePool[i].isPlaying && sFXAudioSourcePool[i].clip == clip)
			{
				sFXAudioSourcePool[i].Stop();
			}
		}
	}

	/// <summary>
	/// Looks the clip up by asset name and defaults respectTimeScale to true, so unit sounds speed
	/// up with the game's time scale. An unknown name logs an error and plays nothing.
	/// </summary>
	public void PlayUnitSoundEffect(string soundAsset, bool allowDuplicate = false, float volume = 1f, bool fadeMusic = false, bool respectTimeScale = true)
	{
		AudioClip clip;
		UnitAudioPoolClipsDictionary.TryGetValue(soundAsset, out clip);
		if(clip == null)
		{
			this.LogError(soundAsset + " AudioClip is missing from AudioPool");
		}
		else
		{
			PlaySoundEffect(clip, allowDuplicate, volume, fadeMusic, false, respectTimeScale);
		}
	}

	public void PlayFortifyDropUnitInPowerSlot()
	{
		AudioClip clip = FortifyDropUnitInPowerSlot[UnityEngine.Random.Range(0, FortifyDropUnitInPowerSlot.Length)];
		PlaySoundEffect(clip, true, 1f, false, false, false);
	}

	public void PlayFortifyDropUnitInHealthSlot()
	{
		AudioClip clip = FortifyDropUnitInHealthSlot[UnityEngine.Random.Range(0, FortifyDropUnitInHealthSlot.Length)];
		PlaySoundEffect(clip, true, 1f, false, false, false);
	}

	public void PlayFortifyDropUnit()
	{
		PlaySoundEffect(FortifyDropUnit, true, 1f, false, false, false);
	}

	/// <summary>
	/// Plays with loop set, so the source stays busy until StopFortifyTallyLoop stops it.
	/// </summary>
	public void PlayFortifyTallyLoop()
	{
		PlaySoundEffect(FortifyTallyLoop, true, 1f, false, true, false);
	}

	public void StopFortifyTallyLoop()
	{
		StopSoundEffect(FortifyTallyLoop);
	}

	public void PlayFortifyTallyEnd()
	{
		PlaySoundEffect(FortifyTallyEnd, true, 1f, false, false, false);
	}

	/// <summary>
	/// Invalid is the enum default and is also assigned to CurrentMusicMode to force Update to
	/// restart music. Combat has no branch of its own in Update.
	/// </summary>
	public enum MusicMode
	{
		Invalid,
		UI,
		PreCombat,
		Combat,
		Victory,
		Defeat,
		PackOpening
	}
}
