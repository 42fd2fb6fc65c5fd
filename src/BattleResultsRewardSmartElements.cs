/*
 * Shows one reward icon with a signed quantity label on a battle results screen, and animates it.
 * SetData loads the first award's icon through ResourceCacheUtil, keeps the handles for release in
 * OnDestroy, and resets the image, the label and the burst effect. AnimateData then builds a list
 * of AnimationStep targets, and the SetDataAndAnimateCT coroutine counts through them, writing
 * each value in between through SetQuantity. AnimateBackgroundEffect separately loops a rotating,
 * fading burst behind the icon. When there is more than one award, CycleRewards hands every stored
 * award to a UIImageAndLabelCycler on the same GameObject.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResultsRewardSmartElements : Elements 
{
	public iGUI.iGUIContainer battleResultsRewardContainer;
	public iGUI.iGUIContainer battleResultsLayoutContainer;
	
	public iGUI.iGUIImage battleResultsRewardImage;
	public iGUI.iGUILabel battleResultsRewardLabel;
	public iGUI.iGUIImage battleResultsUnitRewardVfx;
	
	/// <summary>
	/// Handles for textures loaded into the reward image; they are released together in OnDestroy.
	/// </summary>
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	/// <summary>
	/// The prefix argument comes first, then the quantity with group separators and no decimals, so
	/// 1500 becomes "+1,500" in a culture that groups with commas.
	/// </summary>
	private const string CURRENCY_FORMAT = "{0}{1:N0}";
	private const float DEFAULT_STEP_TIME = 1.0f;
	private const float INITIAL_DELAY = 0.5f;
	public const float ANIMATION_STEP_PAUSE = 1.0f;
	
	private const float BURST_DURATION = 4.0f;
	private const float BURST_HALF_DURATION = 2.0f;
	private const float BURST_SCALE = 1.8f;
	private const float BURST_ROTATE = 360.0f;

	/// <summary>
	/// Awards from the last SetData call; entry 0 is the one drawn, and CycleRewards reads the
	/// whole list.
	/// </summary>
	private List<InventoryAwardDisplayData> _awardDisplayData = new List<InventoryAwardDisplayData>();

	/// <summary>
	/// Display data for one award: icon resource name, count and image tint, which default to 1 and
	/// white.
	/// </summary>
	public class InventoryAwardDisplayData
	{
		public string IconName = string.Empty;
		public int Quantity = 1;
		public Color TintColor = Color.white;
	}
	
	public void Show()
	{
		battleResultsRewardContainer.setEnabled(true);
	}

	public void Hide()
	{
		battleResultsRewardContainer.setEnabled(false);
	}

	/// <summary>
	/// Wraps a single award in a one-entry list so both overloads share the same setup; a null tint
	/// becomes white.
	/// </summary>
	public void SetData(string iconName, int quantity = 1, bool hideQuantity = false, float imageAspectRatio = 1.0f, Color? tintColor = null)
	{
		SetData(new List<InventoryAwardDisplayData>
		        {
			        new InventoryAwardDisplayData
			        {
				        IconName = iconName,
				        Quantity = quantity,
				        TintColor = tintColor.HasValue ? tintColor.Value : Color.white
			        }
		        }, hideQuantity, imageAspectRatio);
	}

	public void SetData(
		List<InventoryAwardDisplayData> awardDisplayData,
		bool hideQuantity = false,
		float imageAspectRatio = 1.0f)
	{
		_awardDisplayData = awardDisplayData;

		// Only the first entry is displayed here, so the list must hold at least one award or the
		// indexer throws.
		SetImageAndQuantity(_awardDisplayData[0]);

		battleResultsRewardImage.setOpacity(1f);
		battleResultsRewardLabel.setOpacity(1f);
		battleResultsRewardImage.aspectRatio = imageAspectRatio;
		
		battleResultsRewardContainer.setEnabled(true);
		battleResultsRewardContainer.refreshRect();

		battleResultsUnitRewardVfx.setEnabled(false);

		// SetImageAndQuantity has already enabled the label through SetQuantity, so hiding must
		// come after it; passing false leaves the label enabled.
		if (hideQuantity)
			battleResultsRewardLabel.setEnabled(false);
	}

	private void SetImageAndQuantity(InventoryAwardDisplayData awardDisplayData)
	{
		SetQuantity(awardDisplayData.Quantity, Color.white);

		ResourceCacheUtil.LoadTextureIntoIGUIImage(
			awardDisplayData.IconName,
			battleResultsRewardImage,
			_textureHandles,
			() =>
			{
				// The tint is applied in the load callback, once the texture is in place.
				battleResultsRewardImage.backgroundColor = awardDisplayData.TintColor;
			});
	}
	
	/// <summary>
	/// Shows the icon and counts up to the base amount, then the bonus on top.
	/// </summary>
	public void SetDataAndAnimate(int baseAmount, string iconName, int bonusAmount)
	{
		SetData(iconName, baseAmount);
		AnimateData(baseAmount, bonusAmount);
	}

	/// <summary>
	/// The steps are 0, then baseAmount if it is nonzero, then base plus bonus in
	/// UIUtils.StyleGreen over 0.5 seconds if the bonus is positive. For base 100 and bonus 20, the
	/// label shows 0 and counts to +100 over one second, pauses, then counts to +120 over half a
	/// second and pauses again.
	/// </summary>
	public void AnimateData(int baseAmount, int bonusAmount)
	{
		List<AnimationStep> steps = new List<AnimationStep>();
		steps.Add(new AnimationStep(0, ANIMATION_STEP_PAUSE));
		if (baseAmount != 0)
		{
			steps.Add(new AnimationStep(baseAmount, ANIMATION_STEP_PAUSE));
		}
		if (bonusAmount > 0)
		{
			steps.Add(new AnimationStep(baseAmount + bonusAmount, 0.5f, UIUtils.StyleGreen));
		}
		
		battleResultsUnitRewardVfx.setEnabled(false);
		battleResultsRewardLabel.setEnabled(true);
		
		// Unity can only stop a coroutine by name if it was started by name, so both calls use the
		// string, and a new animation replaces one that is still running.
		StopCoroutine("SetDataAndAnimateCT");
		StartCoroutine("SetDataAndAnimateCT", steps);
	}
	
	/// <summary>
	/// The first step is written at once and its stepTime is ignored. Each later step counts from
	/// the previous step's value to its own over its stepTime, one value per frame, then waits
	/// ANIMATION_STEP_PAUSE.
	/// </summary>
	private IEnumerator SetDataAndAnimateCT(IEnumerable<AnimationStep> steps)
	{
		AnimationStep previousStep = null;
		
		foreach(AnimationStep step in steps)
		{
			if(previousStep == null)
			{
				SetQuantity(step.val, step.textColor);
			}
			else
			{
				int currentValue = previousStep.val;
				float elapsedTime = 0.0f;
				while(currentValue != step.val)
				{
					// Mathf.Lerp clamps its fraction to 1, so once elapsedTime reaches stepTime
					// the value equals the target and the loop ends.
					currentValue = Mathf.RoundToInt(Mathf.Lerp(previousStep.val, step.val, elapsedTime / step.stepTime));
					SetQuantity(currentValue, step.textColor);
					
					yield return null;
					elapsedTime += Time.deltaTime;
				}
				yield return new WaitForSeconds(ANIMATION_STEP_PAUSE);
			}
			
			previousStep = step;
		}
	}
	
	public void SetQuantity(int quantity, Color color)
	{
		this.battleResultsRewardLabel.setEnabled(true);
		// Positive values get a plus sign; zero shows as "0", and negatives keep the minus sign
		// from formatting.
		this.battleResultsRewardLabel.label.text = string.Format(CURRENCY_FORMAT, 
			quantity > 0 ? "+" : string.Empty,  quantity);
		this.battleResultsRewardLabel.setColor(color);
	}
	
	public void AnimateBackgroundEffect()
	{
		AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UITallyBonus);

		battleResultsUnitRewardVfx.setEnabled(true);
		battleResultsUnitRewardVfx.refreshRect();
		battleResultsUnitRewardVfx.setOpacity(0f);
		
		StopCoroutine("AnimateBackgroundEffectCT");
		StartCoroutine("AnimateBackgroundEffectCT");
	}

	/// <summary>
	/// Each pass restarts the fade-in, a BURST_ROTATE-degree linear rotation over BURST_DURATION,
	/// and a grey-then-white tint of the reward image made of two BURST_HALF_DURATION tweens. It
	/// then waits a full BURST_DURATION, so the next pass starts as the rotation ends. The loop
	/// runs until the effect image is destroyed or the coroutine is stopped by name.
	/// </summary>
	private IEnumerator AnimateBackgroundEffectCT()
	{
	 	while(battleResultsUnitRewardVfx != null)
		{
			battleResultsUnitRewardVfx.fadeTo(1f, 0f, 1f, iTweeniGUI.EaseType.easeInExpo);
			battleResultsUnitRewardVfx.rotateTo(0f, BURST_ROTATE, 0f, BURST_DURATION, iTweeniGUI.EaseType.linear);
			
			battleResultsRewardImage.colorTo(new Color(0.75f, 0.75f, 0.75f, 1f), BURST_HALF_DURATION);
			battleResultsRewardImage.colorTo(new Color(1f, 1f, 1f, 1f), BURST_HALF_DURATION, 1f);
			
			yield return new WaitForSeconds(BURST_DURATION);
		}
	}
	
	public void OnDestroy()
	{
		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
	}

	public void CycleRewards()
	{
		// With one award or none there is nothing to cycle, and the image set by SetData stays.
		if (_awardDisplayData.Count <= 1)
			return;

		List<string> iconNames = new List<string>();
		List<string> quantities = new List<string>();
		List<Color> tintColors = new List<Color>();
		List<Color> textColors = new List<Color>();
		for (int i = 0; i < _awardDisplayData.Count; ++i)
		{
			iconNames.Add(_awardDisplayData[i].IconName);
			quantities.Add(_awardDisplayData[i].Quantity.ToString());
			tintColors.Add(_awardDisplayData[i].TintColor);
			textColors.Add(Color.white);
		}

		// This needs a UIImageAndLabelCycler on the same GameObject. Quantities are passed as
		// plain numbers without the plus sign, and every text colour is white.
		GetComponent<UIImageAndLabelCycler>().Animate(
			iconNames, 
			quantities, 
			battleResultsRewardImage, 
			battleResultsRewardLabel,
			tintColors,
			textColors);
	}

	public void StopCyclingRewards()
	{
		GetComponent<UIImageAndLabelCycler>().StopCycling();
	}

	
	/// <summary>
	/// One count-up target: val is the number reached, stepTime is the seconds spent counting to
	/// it, and textColor is the label colour during that count, white by default.
	/// </summary>
	public class AnimationStep
	{
		public int val;
		public Color textColor;
		public float stepTime;
		
		public AnimationStep(int val, float stepTime)
			: this (val, stepTime, Color.white)
		{}
		public AnimationStep(int val, float stepTime, Color textColor)
		{
			this.val = val;
			this.textColor = textColor;
			this.stepTime = stepTime;
		}
	}
}
