/*
 * Shows a nexus map's delayed rewards in a fixed row of image-and-label slots, filled in order:
 * units, runes, gems, revive potions, gold, then vouchers and keys, with any leftover slots
 * hidden. _numShownLootTypes is the shared cursor into _lootModelList that each populate step
 * reads and then advances. If a snapshot of the rewards was taken for the same map object, each
 * slot animates its count from the snapshot value to the current one. When a slot has several
 * icons, the first is shown with its count and, after a hold, the slot's UIImageAndLabelCycler
 * takes over. Loaded textures are tracked in _textureHandles and released on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class MapLootElements : MonoBehaviour
{
    [SerializeField]
    private iGUILabel _lootHeader;

    [SerializeField]
    private iGUIContainer _lootContainer;

    /// <summary>
    /// Slots are filled from index 0 upward and indexed directly, so the list must hold at least as
    /// many entries as loot types a bundle can produce.
    /// </summary>
    public List<LootModelHelper> _lootModelList;

    /// <summary>
    /// Used both as the hold argument to UIUtils.AnimateText and as the extra pause in
    /// AnimateLootModel before image cycling starts.
    /// </summary>
    private const float TEXT_HOLD_TIME_BEFORE_CYCLING = 2f;
    private static readonly string NEXUS_MAP_LOOT_LOC_KEY = "NEXUS_MAP_LOOT";
    private static readonly string NEXUS_LOOT_COLLECTED_LOC_KEY = "NEXUS_LOOT_COLLECTED";

    [Inject]
    private LocalizationManager _localizationManager;

    /// <summary>
    /// These two delegate types let FindIconAndCountForObjectWithRarity serve both units and runes,
    /// given the matching RarityUtils icon method and bundle count methods.
    /// </summary>
    private delegate string GetIconFromRarity(RarityEnum rarity);
    private delegate int GetNumberOfRarity(RarityEnum rarity);

    /// <summary>
    /// While null there are no old counts, so every slot shows its count without animating.
    /// </summary>
    private LootSnapshot _lootSnapshot = null;
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    /// <summary>
    /// Index of the next free slot; reset to 0 by PopulateLootUI and reported by
    /// NumberOfLootTypesWon.
    /// </summary>
    private int _numShownLootTypes;

    [Serializable]
    public class LootModelHelper
    {
        public iGUIImage _lootImage;
        public iGUILabel _lootLabel;

        public LootModelHelper(iGUIImage image, iGUILabel label)
        {
            _lootImage = image;
            _lootLabel = label;
        }

        public void SetEnabled(bool toggle)
        {
            _lootImage.setEnabled(toggle);
            _lootLabel.setEnabled(toggle);
        }
    }

    /// <summary>
    /// Pairs a rewards bundle with the map it was taken for, so InvalidateLootSnapshot can compare
    /// against that map.
    /// </summary>
    public class LootSnapshot
    {
        public NexusMapDO CurrentNexusMap;
        public RewardsBundle Loot;

        public LootSnapshot(NexusMapDO map, RewardsBundle bundle)
        {
            CurrentNexusMap = map;
            Loot = new RewardsBundle(bundle);
        }
    }

    /// <summary>
    /// Injection must come before SetData reads _localizationManager, and InitializeImageCycling
    /// gives every slot image a cycler, which StopImageAnimation and AnimateImage then fetch with
    /// GetComponent.
    /// </summary>
    public void Awake()
    {
        this.Inject();
        InitializeImageCycling();
    }

    private void InitializeImageCycling()
    {
        //Make sure the model has an animator for animating the text and image
        for (int i = 0; i < _lootModelList.Count; i++)
        {
            UIImageAndLabelCycler cycler = _lootModelList[i]._lootImage.gameObject.GetComponent<UIImageAndLabelCycler>();
            if (cycler == null)
            {
                cycler = _lootModelList[i]._lootImage.gameObject.AddComponent<UIImageAndLabelCycler>();
            }
            // The cycler starts disabled and is only reached later through StopCycling and
            // Animate.
            cycler.enabled = false;
        }
    }

    /// <summary>
    /// The header is shown only when the map has delayed rewards, and finalNodeCompleted picks the
    /// collected text over the plain loot text. The snapshot is checked before populating so that
    /// old counts from a different map are never used.
    /// </summary>
    public void SetData(NexusMapDO map, bool finalNodeCompleted = false)
    {
        if (_lootHeader != null)
        {
            if (map.DelayedRewards.GetTotalNumberOfRewardTypes() > 0)
            {
                _lootHeader.setEnabled(true);
                if (finalNodeCompleted)
                {
                    _lootHeader.label.text = _localizationManager.Localize(NEXUS_LOOT_COLLECTED_LOC_KEY);
                }
                else
                {
                    _lootHeader.label.text = _localizationManager.Localize(NEXUS_MAP_LOOT_LOC_KEY);
                }
            }
            else
            {
                _lootHeader.setEnabled(false);
            }
        }
        InvalidateLootSnapshot(map);
        PopulateLootUI(map.DelayedRewards);
    }

    /// <summary>
    /// To animate counts, call this before the map's rewards change, then call SetData with the
    /// same map object; for example, gold of 100 in the snapshot and 150 afterwards counts up from
    /// 100 to 150.
    /// </summary>
    public void TakeLootSnapshot(NexusMapDO map)
    {
        _lootSnapshot = new LootSnapshot(map, map.DelayedRewards);
    }

    /// <summary>
    /// Keeps the snapshot only when its map equals the one given. Since TakeLootSnapshot
    /// dereferences its map, a stored snapshot never has a null map, so calling with no argument
    /// clears any snapshot.
    /// </summary>
    public void InvalidateLootSnapshot(NexusMapDO map = null)
    {
        if (_lootSnapshot == null)
            return;

        if (_lootSnapshot.CurrentNexusMap != map)
        {
            _lootSnapshot = null;
        }
    }

    /// <summary>
    /// Returns null when no snapshot is held.
    /// </summary>
    public RewardsBundle GetRewardsBundleSnapshot()
    {
        if (_lootSnapshot != null)
        {
            return _lootSnapshot.Loot;    
        }
        return null;
    }

    /// <summary>
    /// Stops count coroutines and image cycling and restores full opacity, the same reset
    /// PopulateLootUI does before refilling.
    /// </summary>
    public void OnHidden()
    {
        StopAllCoroutines();
        StopImageAnimation();
    }

    public void OnDestroy()
    {
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);
    }

    /// <summary>
    /// Uses one slot for all unit or rune rarities. Example: units Common 2 and Rare 1, with a
    /// snapshot of Common 2 and Rare 0, give counts ["1","2"] and topRarity Rare whatever the enum
    /// order, because the changed Rare is moved to the front; the slot then animates from 0 to 1
    /// and afterwards cycles.
    /// </summary>
    private void PopulateUnitOrRuneLootDisplay(RewardsBundle bundle, bool forUnits)
    {
        if ((forUnits && bundle.Units.Count == 0) || (!forUnits && bundle.Runes.Count == 0))
        {
            return;
        }

        List<string> icons;
        List<string> counts;
        RarityEnum topRarity = RarityEnum.Common;

        if (forUnits)
        {
            topRarity = FindUnitLootCountsAndHighestRarity(bundle, out icons, out counts);
        }
        else
        {
            topRarity = FindRuneLootCountsAndHighestRarity(bundle, out icons, out counts);
        }

        int? oldCount = null;
        if (_lootSnapshot != null)
        {
            if (forUnits)
            {
                // topRarity is the rarity at the front of the lists, so the old count is read for
                // the same rarity whose new count is counts[0].
                oldCount = _lootSnapshot.Loot.GetNumUnitsOfRarity(topRarity);
            }
            else
            {
                oldCount = _lootSnapshot.Loot.GetNumRunesOfRarity(topRarity);
            }
        }
        // counts[0] and topRarity describe the same rarity, so oldCount and newCount compare like
        // with like.
        int newCount = int.Parse(counts[0]);
        ShowLoot(oldCount, newCount, icons, counts, _numShownLootTypes);

        _numShownLootTypes++;
    }

    /// <summary>
    /// Takes a slot only when the bundle's Items has a positive amount under the currency's integer
    /// id; the old count comes from the snapshot for the same currency.
    /// </summary>
    private void PopulateCurrencyLootDisplay(RewardsBundle bundle, CurrencyEnum currency)
    {
        if (bundle.Items.ContainsKey((int)currency) && bundle.Items[(int)currency] > 0)
        {
            int? oldCount = null;
            if (_lootSnapshot != null)
            {
                oldCount = _lootSnapshot.Loot.GetCurrencyCount(currency);
            }
            int newCount = bundle.Items[(int)currency];

            ShowLoot(oldCount, newCount, CurrencyEnumHelper.GetIconFromEnum(currency), _numShownLootTypes);

            _numShownLootTypes++;
        }
    }

    /// <summary>
    /// All vouchers share one slot and all keys share another, each cycling through its entries.
    /// The old count is read only for the first entry in dictionary order, which is the one whose
    /// count ShowLoot receives as the new value. Key icons get the tint from their key definition,
    /// with white for the image.
    /// </summary>
    private void PopulateKeyAndVoucherLootDisplay(RewardsBundle bundle)
    {
        List<string> keyIcons = new List<string>();
        List<string> keyCounts = new List<string>();
        List<Color> imageTints = new List<Color>();
        List<Color> keyIconTints = new List<Color>();
        List<string> voucherCounts = new List<string>();
        List<string> voucherIcons = new List<string>();
        Domain domain = Injector.Instance.Get<Domain>();

        int? oldVoucherCount = null;
        int? oldKeyCount = null;
        foreach (KeyValuePair<int, int> voucher in bundle.VoucherDictionary)
        {
            if(_lootSnapshot != null && !oldVoucherCount.HasValue)
            {
                oldVoucherCount = _lootSnapshot.Loot.GetCurrencyCount(voucher.Key);
            }
            voucherCounts.Add(voucher.Value.ToString());
            voucherIcons.Add(CurrencyEnumHelper.GetIconFromInventoryId(voucher.Key, true));
        }
        foreach (KeyValuePair<int, int> keyPair in bundle.KeyDictionary)
        {
            if (_lootSnapshot != null && !oldKeyCount.HasValue)
            {
                oldKeyCount = _lootSnapshot.Loot.GetCurrencyCount(keyPair.Key);
            }
            keyCounts.Add(keyPair.Value.ToString());
            keyIcons.Add(CurrencyEnumHelper.GetIconFromInventoryId(keyPair.Key, true));
            keyIconTints.Add(domain.NexusKeyDefinitions.GetKeyDefinition(keyPair.Key).TintColor);
            imageTints.Add(Color.white);
        }

        // Despite its name, countArrayIdx receives the first entry's count as a number and is
        // passed to ShowLoot as the new value.
        int countArrayIdx = 0;
        if (voucherCounts.Count > 0)
        {
            int.TryParse(voucherCounts[0], out countArrayIdx);
            ShowLoot(oldVoucherCount, countArrayIdx, voucherIcons, voucherCounts, _numShownLootTypes);

            //Load voucher image for display
            int voucherSlot = _numShownLootTypes;
            ResourceCacheUtil.LoadTextureIntoIGUIImage(voucherIcons[0], _lootModelList[_numShownLootTypes]._lootImage, _textureHandles, delegate()
            {
                // The slot index is captured when the load is started, since by the time the
                // texture finishes loading _numShownLootTypes may already point at a later slot.
                _lootModelList[voucherSlot]._lootImage.backgroundColor = Color.white;
            }, null, true);
            _lootModelList[_numShownLootTypes]._lootLabel.label.text = voucherCounts[0];
            _numShownLootTypes++;
        }
        if (keyCounts.Count > 0)
        {
            int.TryParse(keyCounts[0], out countArrayIdx);
            ShowLoot(oldKeyCount, countArrayIdx, keyIcons, keyCounts, _numShownLootTypes, keyIconTints, imageTints);

            //Load key image for display
            int keySlot = _numShownLootTypes;
            // On completion the slot's background is set to the first key's tint colour.
            ResourceCacheUtil.LoadTextureIntoIGUIImage(keyIcons[0], _lootModelList[_numShownLootTypes]._lootImage, _textureHandles, delegate()
            {
                // The same applies here: the tint is applied to the slot captured when the load
                // was started.
                _lootModelList[keySlot]._lootImage.backgroundColor = keyIconTints[0];
            }, null, true);
            _lootModelList[_numShownLootTypes]._lootLabel.label.text = keyCounts[0];
            _numShownLootTypes++;
        }
    }

    /// <summary>
    /// Running animations are stopped before slots are reused. The order of the populate calls
    /// fixes slot order, and every slot past the last one filled is hidden so loot from a previous
    /// call does not linger.
    /// </summary>
    private void PopulateLootUI(RewardsBundle bundle)
    {
        StopAllCoroutines();
        StopImageAnimation();
        _numShownLootTypes = 0;

        PopulateUnitOrRuneLootDisplay(bundle, true);
        PopulateUnitOrRuneLootDisplay(bundle, false);
        PopulateCurrencyLootDisplay(bundle, CurrencyEnum.Gems);
        PopulateCurrencyLootDisplay(bundle, CurrencyEnum.Revive_Potion);
        PopulateCurrencyLootDisplay(bundle, CurrencyEnum.Gold);
        PopulateKeyAndVoucherLootDisplay(bundle);

        for (int i = _numShownLootTypes; i < _lootModelList.Count; i++)
        {
            HideLoot(i);
        }
    }

    /// <summary>
    /// Records a rarity only if its current count is positive. A rarity whose count differs from
    /// the snapshot is inserted at the front and becomes topRarity, so changed loot is shown and
    /// animated first; if several change, the last one checked ends up in front. Without a
    /// snapshot, topRarity is the first positive rarity found. A rarity that dropped to zero is
    /// skipped.
    /// </summary>
    private void FindIconAndCountForObjectWithRarity(List<string> iconList, List<string> counts,
                                        RarityEnum rarity,
                                        GetIconFromRarity getIconDelegate,
                                        GetNumberOfRarity getNumberDelegate,
                                        GetNumberOfRarity getPreviousDelegate,
                                        ref RarityEnum topRarity)
    {
        int num = getNumberDelegate(rarity);
        int? oldNum = null;
        if (getPreviousDelegate != null)
        {
            oldNum = getPreviousDelegate(rarity);
        }

        if (num > 0)
        {
            if (oldNum.HasValue == true && oldNum.Value != num)
            {
                counts.Insert(0, num.ToString());
                iconList.Insert(0, getIconDelegate(rarity));

                topRarity = rarity;
            }
            else
            {
                if(counts.Count == 0)
                    topRarity = rarity;
                counts.Add(num.ToString());
                iconList.Add(getIconDelegate(rarity));
            }
        }
    }

    /// <summary>
    /// Builds rune icon and count lists over every RarityEnum value; topRarity stays Common when no
    /// rarity has a positive count.
    /// </summary>
    private RarityEnum FindRuneLootCountsAndHighestRarity(RewardsBundle bundle, out List<string> iconList, out List<string> counts)
    {
        RarityEnum topRarity = RarityEnum.Common;

        iconList = new List<string>();
        counts = new List<string>();

        GetIconFromRarity iconFromRarity = RarityUtils.GetRuneIconFromRarityEnum;
        GetNumberOfRarity numberOfRarityCurrent = bundle.GetNumRunesOfRarity;
        GetNumberOfRarity numberOfRarityPrevious = null;
        if (_lootSnapshot != null)
        {
            numberOfRarityPrevious = _lootSnapshot.Loot.GetNumRunesOfRarity;
        }

        // Since there's no particular order to the rarity enums and #s,
        // we need to loop through ranities and try to find each of them.
        foreach (RarityEnum rarity in Enum.GetValues(typeof(RarityEnum)))
        {
            FindIconAndCountForObjectWithRarity(iconList, counts, rarity, iconFromRarity, numberOfRarityCurrent, numberOfRarityPrevious, ref topRarity);
        }

        return topRarity;
    }

    /// <summary>
    /// Same as the rune version, using unit icons and unit counts from the bundle and the snapshot.
    /// </summary>
    private RarityEnum FindUnitLootCountsAndHighestRarity(RewardsBundle bundle, out List<string> iconList, out List<string> counts)
    {
        RarityEnum topRarity = RarityEnum.Common;

        iconList = new List<string>();
        counts = new List<string>();

        GetIconFromRarity iconFromRarity = RarityUtils.GetUnitIconFromRarityEnum;
        GetNumberOfRarity numberOfRarityCurrent = bundle.GetNumUnitsOfRarity;
        GetNumberOfRarity numberOfRarityPrevious = null;
        if (_lootSnapshot != null)
        {
            numberOfRarityPrevious = _lootSnapshot.Loot.GetNumUnitsOfRarity;
        }

        // Since there's no particular order to the rarity enums and #s,
        // we need to loop through ranities and try to find each of them.
        foreach (RarityEnum rarity in Enum.GetValues(typeof(RarityEnum)))
        {
            FindIconAndCountForObjectWithRarity(iconList, counts, rarity, iconFromRarity, numberOfRarityCurrent, numberOfRarityPrevious, ref topRarity);
        }

        return topRarity;
    }

    /// <summary>
    /// Wraps a single icon and count in one-element lists for the list overload.
    /// </summary>
    private void ShowLoot(int? oldValue, int newValue, string imageName, int index)
    {
        List<string> imgNames = new List<string>();
        List<string> counts = new List<string>();

        imgNames.Add(imageName);
        counts.Add(newValue.ToString());
        ShowLoot(oldValue, newValue, imgNames, counts, index);
    }

    /// <summary>
    /// Enables the slot first. With one image the count animates and the texture loads directly;
    /// with several, AnimateLootModel runs both. The tint lists only take effect on the multi-image
    /// path, where they reach the cycler.
    /// </summary>
    private void ShowLoot(int? oldValue, int newValue, List<string> imageNames, List<string> countsList, int index,
        List<Color> imageTints = null, List<Color> valueTints = null)
    {

        _lootModelList[index].SetEnabled(true);
        
        if (imageNames.Count == 1)
        {
            // Don't need to animate the image, so show the text and image now.
            StartCoroutine(AnimateText(_lootModelList[index]._lootLabel, oldValue, newValue));

            LoadImageTexture(imageNames[0], _lootModelList[index]._lootImage);
        }
        else
        {
            // There is more than one image to cycle through, so animate the image and the text simultaneously.
            StartCoroutine(AnimateLootModel(imageNames, countsList, _lootModelList[index]._lootImage,
                _lootModelList[index]._lootLabel, oldValue, newValue, index, imageTints, valueTints));
        }
    }

    /// <summary>
    /// Animates only when an old value exists and differs from the new one, rounding eased values
    /// to whole numbers; for example, 100 to 150 counts up, while a null old value writes 150 at
    /// once.
    /// </summary>
    private IEnumerator AnimateText(iGUILabel label, int? oldValue, int newValue)
    {
        if (oldValue.HasValue && oldValue.Value != newValue)
        {
            UIUtils.TextEasingDelegate easeMethod = (v) => Mathf.RoundToInt(v);
            yield return StartCoroutine(UIUtils.AnimateText(label, oldValue.Value, newValue, -1, TEXT_HOLD_TIME_BEFORE_CYCLING, easeMethod));
        }
        else
        {
            label.label.text = newValue.ToString();
        }
        
        yield break;
    }

    /// <summary>
    /// Shows the first image and count, waits for the count animation and then one more hold, and
    /// only then hands all images, counts and tints to the slot's cycler.
    /// </summary>
    private IEnumerator AnimateLootModel(
        List<string> imageNames,
        List<string> countsList,
        iGUIImage image,
        iGUILabel label,
        int? oldValue,
        int newValue,
        int index,
        List<Color> imageTints = null,
        List<Color> valueTints = null)
    {
        LoadImageTexture(imageNames[0], image);
        //Make sure the container is visible
        image.setOpacity(1f);
        label.setOpacity(1f);

        //Set the counts list to the expected end count so the dimensions of the loot model don't change while animating text
        label.label.text = countsList[0];
        yield return StartCoroutine(AnimateText(label, oldValue, newValue));
        
        yield return new WaitForSeconds(TEXT_HOLD_TIME_BEFORE_CYCLING);

        AnimateImage(imageNames, countsList,image, label, 1, imageTints, valueTints);
    }

    /// <summary>
    /// Reuses an already loaded handle whose name matches; otherwise starts a load that registers
    /// in _textureHandles and sets the background to white once it finishes.
    /// </summary>
    public void LoadImageTexture(string imageName, iGUIImage lootImage)
    {
        ResourceHandle currentHandle = null;

        foreach (ResourceHandle handle in _textureHandles)
        {
            if (handle.Name.CompareTo(imageName) == 0)
            {
                currentHandle = handle;
                break;
            }
        }

        if (currentHandle != null)
        {
            Texture2D handleObj = currentHandle.Get() as Texture2D;
            lootImage.image = handleObj;
        }
        else
        {
            ResourceCacheUtil.LoadTextureIntoIGUIImage(imageName, lootImage, _textureHandles, delegate()
            {
                lootImage.backgroundColor = Color.white;
            }, null, true);
        }
    }

    private void HideLoot(int index)
    {
        _lootModelList[index].SetEnabled(false);
    }

    /// <summary>
    /// Relies on every slot having the cycler added in Awake; both image and label are set back to
    /// full opacity.
    /// </summary>
    private void StopImageAnimation()
    {
        //Stop all coroutines running that cycle through images
        for (int i = 0; i < _lootModelList.Count; i++)
        {
            UIImageAndLabelCycler currentCycler;
            currentCycler = _lootModelList[i]._lootImage.GetComponent<UIImageAndLabelCycler>();
            currentCycler.StopCycling();
            _lootModelList[i]._lootImage.setOpacity(1f);
            _lootModelList[i]._lootLabel.setOpacity(1f);
        }
    }

    private void AnimateImage(
        List<string> imageNames,
        List<string> countsList,
        iGUIImage lootImage,
        iGUILabel label,
        int startIndex = 0,
        List<Color> imageTints = null,
        List<Color> valueTints = null)
    {
        UIImageAndLabelCycler cycler = lootImage.GetComponent<UIImageAndLabelCycler>();
        cycler.Animate(imageNames, countsList, lootImage, label, imageTints, valueTints);
    }

    /// <summary>
    /// Number of slots filled by the most recent PopulateLootUI.
    /// </summary>
    public int NumberOfLootTypesWon()
    {
        return _numShownLootTypes;
    }

    /// <summary>
    /// Top-left corner of the loot container's rect.
    /// </summary>
    public Vector2 GetLootLocation()
    {
        return new Vector2(_lootContainer.rect.x, _lootContainer.rect.y);
    } 
}
