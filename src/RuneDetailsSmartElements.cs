/*
 * Fills a rune details panel from a rune definition: localized title, description, duration, buff
 * type and value, icon images, and a rarity label with a matching header image. Awake injects the
 * localization manager, which Initialize, SetRuneName and ShowRune all depend on. Initialize sets
 * the two static title labels and then invokes its callback. ShowRune passes the definition to a
 * private routine that loads textures through ResourceCacheUtil into a shared handle list, which
 * Shutdown later releases. Two helpers join strings with commas and pulse a label's scale and
 * position.
 */
using iGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RuneDetailsSmartElements : Elements
{
	#region Serialized fields

	[SerializeField] private iGUIImage BoostImage;
	[SerializeField] private iGUILabel BoostTypeLabel;
	[SerializeField] private iGUILabel BoostValueLabel;
	[SerializeField] private iGUILabel DurationTitleLabel;
	[SerializeField] private iGUILabel DurationLabel;
	[SerializeField] private iGUILabel ExpirationTitleLabel;
	[SerializeField] private iGUILabel ExpirationLabel;
	[SerializeField] private iGUILabel RuneDescriptionLabel;
	[SerializeField] private iGUIImage RuneImage;
	// headers
	[SerializeField] private iGUIImage CommonHeader;
	[SerializeField] private iGUIImage EpicHeader;
	[SerializeField] private iGUIImage LegendaryHeader;
	[SerializeField] private iGUIImage RareHeader;
	[SerializeField] private iGUIImage UncommonHeader;
	[SerializeField] private iGUIImage MythicHeader;
	[SerializeField] private iGUIImage PrestigeHeader;
	[SerializeField] private iGUILabel RuneTitleLabel;
	[SerializeField] private iGUILabel RuneRarityLabel;

	#endregion

	#region Constants

	public const string RUNE_DETAILS_SMART_PREFAB = "ui.RuneDetailsSmart";
	private const float LORE_FLIP_ANIMATION_LENGTH = 0.5f;
	private const float PULSE_ANIMATION_LENGTH = 0.5f;
	private const float PULSE_ANIMATION_SCALE = 1.15f;
	private const float LEVEL_ANIMATION_STEP_DURATION = 2.0f;

	/// <summary>
	/// Localization keys for the duration and expiration title labels, applied once in Initialize.
	/// </summary>
	private const string RUNE_DURATION = "RUNE_DURATION";
	private const string RUNE_EXPIRATION = "RUNE_EXPIRATION";

	#endregion
	
	#region Fields

	private bool _levelUpAnimationInProgress;
	private bool _flipInProgress;
	private bool _enableLoreFlipAnimation;
	/// <summary>
	/// Collects a handle for every texture loaded into this panel's images so that Shutdown can
	/// release them together.
	/// </summary>
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	/// <summary>
	/// Filled by this.Inject() in Awake, so every Localize call below requires Awake to have run
	/// first.
	/// </summary>
	[Inject]
	private LocalizationManager _lm;

	#endregion
	
	#region Unity hooks

	private void Awake()
	{
		this.Inject();
	}

	#endregion

	#region Base implementation
	/// <summary>
	/// Sets the title texts and then invokes the callback synchronously before returning, so the
	/// callback cannot be null.
	/// </summary>
	public override void Initialize(System.Action initializedCallback)
	{
		DurationTitleLabel.label.text = _lm.Localize(RUNE_DURATION);
		ExpirationTitleLabel.label.text = _lm.Localize(RUNE_EXPIRATION);

		initializedCallback();
	}

	/// <summary>
	/// Releases every handle that ShowRune calls have added to _textureHandles.
	/// </summary>
	public override void Shutdown()
	{
		foreach (var handle in _textureHandles)
		{
			handle.Release();
		}
	}
	#endregion

	#region Public methods

	public void ShowRune(RuneDefinitionDO runeDefinition)
	{
		PopulateRuneDefinitionFields(runeDefinition);
	}

	/// <summary>
	/// The name is passed through Localize as a key, and the result replaces the title that
	/// ShowRune set from the definition Id.
	/// </summary>
	public void SetRuneName(string runeName)
	{
		RuneTitleLabel.label.text = _lm.Localize(runeName);
	}

	#endregion
	
	#region Private methods

	private void PopulateRuneDefinitionFields(RuneDefinitionDO runeDefinition)
	{
		// A null definition returns early, leaving every label and image showing whatever it held
		// before.
		if (runeDefinition == null)
		{
			return;
		}

		RuneTitleLabel.label.text = _lm.Localize(runeDefinition.Id);
		// The description key is the Id with "desc-" in front, so an Id of "fire" looks up
		// "desc-fire".
		RuneDescriptionLabel.label.text = _lm.Localize("desc-" + runeDefinition.Id);

		// Each load adds its handle to _textureHandles, which is what Shutdown later releases.
		ResourceCacheUtil.LoadTextureIntoIGUIImage(runeDefinition.Icon, RuneImage, _textureHandles);
		DurationLabel.label.text = RuneDefinitionDO.GetTimeSpanString(runeDefinition.Duration);

		ResourceCacheUtil.LoadTextureIntoIGUIImage(runeDefinition.BuffTypeIcon, BoostImage, _textureHandles);
		// The buff type key is built the same way, with "buff-type-" in front of BuffType.
		BoostTypeLabel.label.text = _lm.Localize("buff-type-" + runeDefinition.BuffType);
		BoostValueLabel.label.text = runeDefinition.BuffValueFormatted;

		// disable all, then find the right thing
		CommonHeader.enabled = false;
		EpicHeader.enabled = false;
		LegendaryHeader.enabled = false;
		RareHeader.enabled = false;
		UncommonHeader.enabled = false;
		MythicHeader.enabled = false;
		PrestigeHeader.enabled = false;


		// The label text comes from the member name in RarityLocalizedNameEnum, while the color
		// and header below come from RarityEnum, and both are matched by the same integer value.
		RarityLocalizedNameEnum rarityLocalized = (RarityLocalizedNameEnum)runeDefinition.Rarity;
		RuneRarityLabel.label.text = _lm.Localize(rarityLocalized.ToString());

		// Exactly one header is enabled per known rarity; an integer matching no case leaves all
		// headers hidden and the label color unchanged.
		switch(runeDefinition.Rarity)
		{
		case ((int)RarityEnum.Common):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Common));
			CommonHeader.enabled = true;
			break;
		case ((int)RarityEnum.Uncommon):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Uncommon));
			UncommonHeader.enabled = true;
			break;
		case ((int)RarityEnum.Rare):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Rare));
			RareHeader.enabled = true;
			break;
		case ((int)RarityEnum.Epic):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Epic));
			EpicHeader.enabled = true;
			break;
		case ((int)RarityEnum.Legendary):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Legendary));
			LegendaryHeader.enabled = true;
			break;
		case ((int)RarityEnum.Mythic):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Mythic));
			MythicHeader.enabled = true;
			break;
		case ((int)RarityEnum.Prestige):
			RuneRarityLabel.setColor(RarityUtils.GetColor(RarityEnum.Prestige));
			PrestigeHeader.enabled = true;
			break;
		}


	}

	/// <summary>
	/// Puts ", " between items, so {"a","b","c"} gives "a, b, c" and an empty sequence gives "".
	/// The test is on builder length, so {"", "b"} gives "b" with no separator.
	/// </summary>
	private string ConcatStrings(IEnumerable<string> strings)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string s in strings)
		{
			if (sb.Length == 0)
			{
				sb.Append(s);
			}
			else
			{
				sb.AppendFormat(", {0}", s);
			}
		}
		return sb.ToString();
	}

	private void PlayPulseAnimation(iGUILabel label, Vector2 offsetAdjustment)
	{
		// An inactive label is skipped with a warning and no tweens are started.
		if (!label.gameObject.activeInHierarchy)
		{
			Debug.LogWarning("Cannot play animation on " + label.name + " because the GameObject isn't active");
			return;
		}

		// Scale animation
		label.scaleTo(label.scale, (label.scale * PULSE_ANIMATION_SCALE), PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInBack);
		// Both tweens read label.scale when called, so a label at scale 1 grows to 1.15 over 0.5 s
		// and the second tween brings it back to 1.
		label.scaleTo(label.scale * PULSE_ANIMATION_SCALE, label.scale, PULSE_ANIMATION_LENGTH, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInBack);

		// Position animation
		Rect originalRect = new Rect(label.positionAndSize);
		// The offset becomes the target's absolute x and y, while the width and height stay as
		// they were.
		Rect newRect = new Rect(offsetAdjustment.x, offsetAdjustment.y, originalRect.width, originalRect.height);
		label.moveTo(newRect, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInBack);
		label.moveTo(originalRect, PULSE_ANIMATION_LENGTH, PULSE_ANIMATION_LENGTH, iTweeniGUI.EaseType.easeInBack);
	}

	#endregion
}
