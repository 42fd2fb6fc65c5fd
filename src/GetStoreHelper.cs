/*
 * Converts a store reply into StoreItemDO objects and installs them on the domain's store. The
 * request overload passes the item list and version to the list overload, which builds a new
 * dictionary keyed by item id, assigns it to the store in one step, reorders each item's offers
 * and then calls InitRevealedToUserField. The version is written before any item is built, so an
 * exception while building leaves the new version alongside the previous items.
 */
using Protos;
using System.Collections.Generic;
using System;

public class GetStoreHelper
{
	[Inject]
    private Domain _domain;

    public void UpdateDomain(StoreRequest request, StoreResponse response)
	{
		this.UpdateDomain(response.StoreItem, response.StoreVersion);
	}

    /// <summary>
    /// Replaces all store items with those in the reply; items without offers are left out.
    /// </summary>
    public void UpdateDomain(List<StoreItem> storeItems, string storeVersion)
    {
        // Filled locally and only assigned at the end, so the store keeps its previous items until
        // every item in the reply has been built.
        Dictionary<string, StoreItemDO> storeItemDictionary = new Dictionary<string, StoreItemDO>();
        _domain.Store.Version = storeVersion;
        foreach (StoreItem storeItem in storeItems)
        {
            //no valid offer means we can't display this item
            if (storeItem.Offer.Count == 0)
            {
                UnityEngine.Debug.LogWarning("Store item " + storeItem.Id + " does not have a valid offer. Ignoring.");
                continue;
            }

            // Pack counters stay in reply order as id/value pairs; a repeated id is kept twice
            // rather than merged.
            List<KeyValuePair<string, int>> packCounters = new List<KeyValuePair<string, int>>();
            foreach(PackCounter packCounter in storeItem.PackCounter)
            {
                packCounters.Add(new KeyValuePair<string, int>(packCounter.Id, packCounter.Value));
            }

            StoreItemDO storeItemDO = new StoreItemDO
            {
                Id = storeItem.Id,
                Order = storeItem.Order,
                Hidden = storeItem.Hidden,
                ItemType = storeItem.ItemType,
                Quantity = storeItem.Quantity,
                PurchaseLimit = storeItem.PurchaseLimit,
                UiHeaderBg = storeItem.UiHeaderbg,
                UiMainBg = storeItem.UiMainbg,
                UiIcon = storeItem.UiIcon,
                MinRosterSpace = storeItem.MinRosterSpace,
                StartTime = storeItem.StartTime,
                EndTime = storeItem.EndTime,
                Category = storeItem.Category,
                ShowBanner = storeItem.ShowBanner,
                BannerLocKey = storeItem.BannerTextLocKey,
                Featured = storeItem.Featured,
                FeaturedImage = storeItem.FeaturedImage,
                HideUnaffordable = storeItem.HideUnaffordable,
                MinGearSpace = storeItem.MinGearSpace,
                PackCounters = packCounters,
                LootBoxInfo = storeItem.LootBoxInfo
            };

            // Filter bounds are only copied when a filter is sent; otherwise they keep
            // StoreItemDO's defaults.
            if (storeItem.Filter != null)
            {
                storeItemDO.MinPlayerLevel = storeItem.Filter.MinPlayerLevel;
                storeItemDO.MaxPlayerLevel = storeItem.Filter.MaxPlayerLevel;

                // The reply's player spend bounds are stored in the LTD spend fields.
                storeItemDO.MinLTDSpend = storeItem.Filter.MinPlayerSpend;
                storeItemDO.MaxLTDSpend = storeItem.Filter.MaxPlayerSpend;

                storeItemDO.MinNodeUnlocked = storeItem.Filter.MinPveMapNodeUnlocked;
                storeItemDO.MaxNodeUnlocked = storeItem.Filter.MaxPveMapNodeUnlocked;

                storeItemDO.MaxMapUnlocked = storeItem.Filter.MaxPveMapUnlocked;
                storeItemDO.MinMapUnlocked = storeItem.Filter.MinPveMapUnlocked;
            }

            foreach (Offer offer in storeItem.Offer)
            {
                // Each offer keeps its reply order until the sort below runs.
                storeItemDO.Offers.Add(new OfferDO()
                {
                    CurrencySubType = offer.CurrencySubtype,
                    CurrencyType = offer.PaymentCurrency,
                    Price = offer.Price,
                    ProductId = offer.InAppProductId,
                    CostKey = string.IsNullOrEmpty(offer.CostKey) ? null : offer.CostKey
                });
            }

            // Bullet points are optional and are added in reply order when present.
            if (storeItem.BulletPoint != null)
            {
                foreach (BulletPoint bulletPoint in storeItem.BulletPoint)
                {
                    storeItemDO.BulletPoints.Add(new StoreItemDO.BulletPoint(bulletPoint.IconKey, bulletPoint.TextKey));
                }
            }

            // Dictionary.Add throws on a duplicate item id, which aborts the whole store update.
            storeItemDictionary.Add(storeItem.Id, storeItemDO);
        }

        // The whole dictionary is swapped, so items missing from this reply disappear from the
        // store.
        _domain.Store.StoreItems = storeItemDictionary;

        // Offers are sorted in place on the items already assigned to the store, so the new order
        // is what readers of the store see.
        foreach (var storeItem in _domain.Store.StoreItems)
        {
            // Pushes offers paid in pack vouchers after others, so non-voucher offers come first.
            // The comparer never returns 0 and is not symmetric, so the order among same-kind
            // offers is not fixed.
            storeItem.Value.Offers.Sort((lhs, rhs) =>
            {
                return _domain.PackVoucherDefinitions.GetVoucherDefinition(lhs.CurrencyType) != null
                    ? 1
                    : -1;

            });
        }

        // Runs only after the new items and their offer order are in place.
        _domain.Store.InitRevealedToUserField();
    }
}
