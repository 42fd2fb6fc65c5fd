/*
 * Shows one event reward as a single icon with a quantity and forwards clicks to
 * RewardSelectedCallback. SetData checks the award's contents in a fixed priority order and stops
 * at the first match: a single unit, unit rarity preview, single rune, rune preview, single gear,
 * gear preview, trophies, keys, vouchers, currency, then XP. Initialize wires the button, and
 * Shutdown releases the textures that SetData loads into _textureHandles.
 */
using iGUI;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PVPEventRewardsListSmartElements : Elements 
{
	public iGUIContainer PVPEventRewardsContainer;
	public iGUIImage RewardImage;
	public iGUIImage CheckImage;
	public iGUIButton RewardSelectionButton;

	public const float CHECKMARK_ANIMATION_DURATION = 1f;
	
	private const string ICON_NAME_GEMS = "tex.gemscurrency";
	private const string ICON_NAME_TROPHIES = "tex.trophy";
	private const string ICON_NAME_COINS = "tex.softcurrency";
	private const string ICON_NAME_XP = "tex.xp_nonumber";

	private GameEventAwardDO _Award;
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	public GameEventAwardDO Award
	{
		get { return _Award; }
	}

	/// <summary>
	/// Set by SetData: 1 for unit, rune and gear awards, otherwise the trophy, key, currency or XP
	/// amount.
	/// </summary>
	public int Quantity{ get; set; }
	
	public int Banners { get; set; }
	
	public string IconName{ get; set; }
	
	public string FrameName{ get; set; }
	
	public Action<PVPEventRewardsListSmartElements> RewardSelectedCallback{ get; set;}

	/// <summary>
	/// Wires the click handler, then calls initializedCallback synchronously.
	/// </summary>
	public override void Initialize (Action initializedCallback)
	{
		RewardSelectionButton.clickUpCallback = OnRewardClick;	
		
		initializedCallback();
	}
	
	/// <summary>
	/// Clears the list after releasing so a later SetData starts with a fresh set of handles.
	/// </summary>
	public override void Shutdown ()
	{
		foreach(var handle in _textureHandles)
		{
			handle.Release();
		}
		_textureHandles.Clear();		
	}
	
	public void SetData(GameEventAwardDO award)
	{
		_Award = award;
		Banners = award.Banners;
		
		bool handleCurrencyColor = false;
		// Exactly one unit shows that unit's thumb and frame; several units fall through to the
		// rarity preview or later branches.
		if ( award.UnitAwards.Count == 1 )
		{
			IconName = award.UnitAwards[0].UnitDef.ThumbImage;
			FrameName = award.UnitAwards[0].UnitDef.FrameImage;
			
			Quantity = 1;
		}
		else if (award.UnitRarityPreviews.Count > 0)
		{
			IconName = RarityUtils.ToUnitIcon((RarityEnum)award.UnitRarityPreviews[0]);
			
			Quantity = 1;
		} else if (award.RuneAwards.Count == 1)
		{
			IconName = award.RuneAwards[0].Icon;
			
			Quantity = 1;
		} else if (award.RuneRarityPreviews.Count > 0)
		{
			IconName = RarityUtils.ToRuneIcon((RarityEnum)award.RuneRarityPreviews[0]);
			
			Quantity = 1;
		} else if (award.GearAwards.Count == 1)
		{
			IconName = award.GearAwards[0].Icon;
			FrameName = RarityUtils.GetGearRarityFrame(award.GearAwards[0].Rarity);

			Quantity = 1;
		} else if (award.GearRarityPreviews.Count > 0)
		{
			IconName = RarityUtils.ToGearIcon((RarityEnum)award.GearRarityPreviews[0]);
			
			Quantity = 1;
		} else if (award.TrophyGain > 0)
		{
			IconName = ICON_NAME_TROPHIES;
			Quantity = award.TrophyGain;
		} else if (award.GetListOfKeys().Count > 0)
		{
			// Only the first key entry is shown; its tint is applied after load below.
			IconName = CurrencyEnumHelper.GetIconFromInventoryId(award.GetListOfKeys()[0].Key, true);
			Quantity = award.GetListOfKeys()[0].Value;
			handleCurrencyColor = true;
		} else if (award.GetListOfVouchers().Count > 0)
		{
			IconName = CurrencyEnumHelper.GetIconFromInventoryId(award.Awards[0].CurrencyType, true);
			Quantity = award.Awards[0].Quantity;
		}
		else if (award.Awards.Count > 0)
		{
			// Clears any frame from an earlier SetData so currency icons show without one.
			FrameName = string.Empty;
			// do not use CurrencyEnumHelper because it defaults to Gems as DEFAULT_CURRENCY
			switch ((CurrencyEnum)award.Awards[0].CurrencyType) {
			case CurrencyEnum.Gems:
				IconName = ICON_NAME_GEMS;
				break;
			case CurrencyEnum.Gold:
				IconName = ICON_NAME_COINS;
				break;
			case CurrencyEnum.Tome:
				IconName = "tex.tomeofascension";
				break;
			default:
				IconName = string.Empty;
				Log.Error("Unknown CurrencyType!");
				break;
			}
			
			Quantity = award.Awards[0].Quantity;
		} else if (award.XpGain > 0)
		{
			IconName = ICON_NAME_XP;
			Quantity = award.XpGain;
		} else
		{
			IconName = string.Empty;
			Log.Error("Unknown award!");
		}

		// Key icons get their key definition's tint once the texture loads; all others load
		// untinted.
		if (!handleCurrencyColor)
		{
			ResourceCacheUtil.LoadTextureIntoIGUIImage(IconName, RewardImage, _textureHandles);
		}
		else
		{
			var domain = Injector.Instance.Get<Domain>();
			ResourceCacheUtil.LoadTextureIntoIGUIImage(IconName, RewardImage, _textureHandles, () => 
			{
				RewardImage.backgroundColor = domain.NexusKeyDefinitions.GetKeyDefinition(award.GetListOfKeys()[0].Key).TintColor;
		    });
		}
		
		// The frame loads into composite layer 0 of the same image as the icon.
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(FrameName, RewardImage, 0, _textureHandles);

		
		// Always distort icon... UI asks for circles
		RewardImage.aspectRatio = 1f;
	}
	
	private void OnRewardClick(iGUIElement element)
	{
		// Clicks are ignored when no callback is set; otherwise the callback receives this
		// element.
		if (RewardSelectedCallback != null)
		{
			RewardSelectedCallback(this);
		}
	}
	
	public void CheckMarkAnimation()
	{
		// Runs a fade tween and a scale tween on CheckImage.
		CheckImage.fadeTo(0f,1f,0,1);
		CheckImage.scaleTo(2f,1f,0,1);
	}
}
