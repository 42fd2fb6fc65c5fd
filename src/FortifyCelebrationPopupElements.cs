/*
 * Animates a unit's stat gains in a popup. SetSelectedUnit loads the unit's images and fills the
 * level, XP and max-stat labels. It then starts tweens that pulse the starburst and count the
 * health and power bonuses up into the stat labels. The tweens' onstart and oncomplete callbacks
 * share _numberOfTweens, which starts a tally sound loop with the first counting tween and ends it
 * with the last. Update spins the starburst each frame, and OnDisable stops all tweens.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using iGUI;

public class FortifyCelebrationPopupElements : Elements
{
	[UnityEngine.HideInInspector]
	public iGUIImage image3;
	
	[UnityEngine.HideInInspector]
	public iGUIImage FortifyCelebrationPopup_Background;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_Title;
	
	[UnityEngine.HideInInspector]
	public iGUIImage FortifyCelebrationPopup_UnitPortrait;
	
	[UnityEngine.HideInInspector]
	public iGUIImage FortifyCelebrationPopup_UnitStarburst;
	
	[UnityEngine.HideInInspector]
	public iGUICGProgressBar FortifyCelebrationPopup_XP;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_Level;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_Instructions;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_Health;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_Power;
	
	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_MaxStatsTitle;

	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_MaxPower;

	[UnityEngine.HideInInspector]
	public iGUILabel FortifyCelebrationPopup_MaxHealth;

	private const float BURST_ROTATION_SPEED = 15f;
	private const float BURST_SCALE_TIME = 1f;
	private const float STAT_ANIMATION_TIME = 1.5f;
	private const float STAT_ANIMATION_DELAY = 1f;

	[Inject]
	private LocalizationManager _lm;

	[Inject]
	private AudioPoolSystem _audioSystem;
	
	/// <summary>
	/// Counts stat tweens that have started and not yet finished; it decides when the tally sound
	/// starts and stops.
	/// </summary>
	private int _numberOfTweens;
	private UnitDO _unit;
	private int _bonusHealth;
	private int _bonusPower;
	/// <summary>
	/// Handles for the textures loaded for the current unit, kept so they can be released when
	/// another unit is shown.
	/// </summary>
	private List<ResourceHandle> _resourceHandles = new List<ResourceHandle>();
	
	public void SetSelectedUnit(UnitDO unit, int bonusHealth, int bonusPower)
	{
		// Reset here because any tweens from an earlier call are stopped further down, before
		// their oncomplete could bring the count back to zero.
		_numberOfTweens = 0;
		_unit = unit;
		_bonusPower = bonusPower;
		_bonusHealth = bonusHealth;
		foreach(ResourceHandle handle in _resourceHandles)
		{
			handle.Release();
		}
		
		_resourceHandles.Clear();
		
		ResourceCacheUtil.LoadTextureIntoIGUIImage(unit.UnitDef.ThumbImage, FortifyCelebrationPopup_UnitPortrait, _resourceHandles);
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unit.UnitDef.FrameImage, FortifyCelebrationPopup_UnitPortrait, 0, _resourceHandles);

		//update stats panel
		FortifyCelebrationPopup_Title.label.text = _lm.LocalizeAndFormat("FORTIFY_CELEBRATION_TITLE", _lm.Localize(unit.UnitDef.DefaultName));
		// Each max value adds the fortify table's maximum bonus to the definition's max-level
		// stat; for example, 500 + 60 shows 560.
		FortifyCelebrationPopup_MaxHealth.label.text = (_unit.UnitDef.HealthAtMaxLevel + _unit.FortifyTable.CalculateBonusHealthMax()).ToString();
		FortifyCelebrationPopup_MaxPower.label.text = (_unit.UnitDef.PowerAtMaxLevel + _unit.FortifyTable.CalculateBonusPowerMax()).ToString();
		FortifyCelebrationPopup_Level.label.text = _unit.Level.ToString();
		FortifyCelebrationPopup_XP.SetProgress(_unit.IsMaxLevel() ? 0 : _unit.XpStart, _unit.XpEnd, _unit.Xp - _unit.XpStart);

		// Stops the previous call's tweens so repeated calls do not stack extra pulse or count
		// tweens.
		iTweeniGUI.Stop(gameObject);
		//kick off star burst scale tween
		iTweeniGUI.ValueTo(gameObject, new Hashtable
		{
			{ "from", 1f },
			{ "to", .8f },
			{ "time", BURST_SCALE_TIME },
			{ "onupdate", "UpdateBurstScale" },
			{ "looptype", iTweeniGUI.LoopType.pingPong }
		});

		// Health counts after power when both are nonzero. Power runs from 1 s to 2.5 s, so health
		// waits 1.5 + 1 = 2.5 s; if health counts alone, it waits 1 s.
		if(_bonusHealth != 0)
		{
			iTweeniGUI.ValueTo(gameObject, new Hashtable
			{
				{ "from", 0 },
				{ "to", _bonusHealth },
				{ "delay", _bonusPower != 0 ? STAT_ANIMATION_TIME + STAT_ANIMATION_DELAY : STAT_ANIMATION_DELAY },
				{ "time", STAT_ANIMATION_TIME },
				{ "onupdate", "UpdateHealthStatValue" },
				{ "oncomplete", "OnTweenDone" },
				{ "onstart", "OnTweenStart" }
			});
		}
		if(_bonusPower != 0)
		{
			iTweeniGUI.ValueTo(gameObject, new Hashtable
			{
				{ "from", 0 },
				{ "to", _bonusPower },
				{ "delay", STAT_ANIMATION_DELAY },
				{ "time", STAT_ANIMATION_TIME },
				{ "onupdate", "UpdatePowerStatValue" },
				{ "onstart", "OnTweenStart" },
				{ "oncomplete", "OnTweenDone" }
			});
		}

		// Shows the starting text at once, because both count tweens begin only after their delay.
		UpdateHealthStatValue(0);
		UpdatePowerStatValue(0);
	}

	private void OnTweenStart()
	{
		if(_numberOfTweens == 0)
		{
			_audioSystem.PlayFortifyTallyLoop();
		}
		_numberOfTweens++;
	}

	private void OnTweenDone()
	{
		if(_numberOfTweens == 1)
		{
			_audioSystem.StopFortifyTallyLoop();
			_audioSystem.PlayFortifyTallyEnd();
		}

		// Clamped at zero, so a done callback without a matching start cannot push the count
		// negative.
		_numberOfTweens = Mathf.Max(_numberOfTweens - 1, 0);
	}

	private void OnDisable()
	{
		iTweeniGUI.Stop(gameObject);
		// Ends the tally sound only if a count tween had started and not finished.
		if(_numberOfTweens > 0)
		{
			_audioSystem.StopFortifyTallyLoop();
			_audioSystem.PlayFortifyTallyEnd();
		}
	}

	private void UpdateBurstScale(float val)
	{
		FortifyCelebrationPopup_UnitStarburst.setScale(val);
	}

	private void UpdateHealthStatValue(int val)
	{
		// Shows the base stat plus the part counted so far, with the rest still pending. For
		// example, with Health 120 and bonus 20, val 5 gives 105 (+15) and val 20 gives plain 120.
		FortifyCelebrationPopup_Health.label.text = FormatStatValue(_unit.Health - _bonusHealth + val, _bonusHealth - val);
	}

	private void UpdatePowerStatValue(int val)
	{
		FortifyCelebrationPopup_Power.label.text = FormatStatValue(_unit.Power - _bonusPower + val, _bonusPower - val);
	}

	private string FormatStatValue(int stat, int bonus)
	{
		if(bonus == 0)
		{
			return stat.ToString();
		}

		// The rich-text color is green for a gain and red for a loss. The format string writes +15
		// or -15; a zero bonus never gets here because of the early return.
		return string.Format("{0} <color=\"#{1}\">({2})</color>", stat, bonus > 0 ? "00FF10" : "FF0000", bonus.ToString("+#;-#;+0"));
	}

	private void Update()
	{
		// Adds 15 degrees per second of smoothed frame time and wraps the angle into the range 0
		// to 360.
		FortifyCelebrationPopup_UnitStarburst.setRotation((Time.smoothDeltaTime * BURST_ROTATION_SPEED + FortifyCelebrationPopup_UnitStarburst.rotation) % 360);
	}
}
