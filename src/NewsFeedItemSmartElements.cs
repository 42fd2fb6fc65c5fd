/*
 * Fills one news feed row from an interstitial message and wires its buttons. SetData stores the
 * message, its claim item and the parent's click callback in fields the base class also uses. It
 * then writes the title, summary and thumbnail, and picks the action button's handler and label by
 * message type. Claim and VIP messages go to ClaimItem and mark the action button as the one to
 * grey on click; every other type gets the go label. Both overrides tint an image by item type,
 * and PlayGenericAquiredAnim also shows the acquired image.
 */
using System;
using iGUI;
using UnityEngine;

/// <summary>
/// A row of the news feed (NewsFeedItemSmart): an interstitial message's title, summary and picture, with the button its kind of message takes (claim, open the store, or show the message).
/// </summary>
public class NewsFeedItemSmartElements : NewsFeedBaseSmartElements
{
    [HideInInspector]
    public iGUIButton NewsItemButton;

    [HideInInspector]
    public iGUILabel TitleLabel;

    [HideInInspector]
    public iGUILabel SummaryLabel;

    [HideInInspector]
    public iGUIImage ThumbImage;

    [HideInInspector]
    public iGUIButton ActionButton;

    [HideInInspector]
    public iGUILabel ActionButtonLabel;

    [HideInInspector]
    public iGUIImage ClaimItemImage;

    [HideInInspector]
    public iGUIImage ItemAquiredImage;

    public void SetData(InterstitialMessageDO interstitial, Action clickCallback = null)
    {
        _interstitial = interstitial;
        _claimDO = interstitial.ClaimItem;
        _clickParentCallback = clickCallback;
        _eventTimeCategory = DetermineEventTimeCategory();
        // The acquired image starts hidden, so it only appears once PlayGenericAquiredAnim enables
        // it.
        _itemAquiredImage = ItemAquiredImage;
        _itemAquiredImage.setEnabled(false);

        // A server-localized title wins; when it is null or empty, the title key is localized
        // instead.
        TitleLabel.label.text = !string.IsNullOrEmpty(interstitial.LocalizedTitle) ? interstitial.LocalizedTitle : LocalizationManager.Instance.Localize(interstitial.TitleKey);
        SummaryLabel.label.text = LocalizationManager.Instance.Localize(interstitial.SummaryKey);
        ResourceCacheUtil.LoadTextureIntoIGUIImage(interstitial.SummaryThumb, ThumbImage, _textureHandles);

        iGUIEventCallback action;
        string actionKey;
        switch (interstitial.GetInterstitialType())
        {
            case InterstitialMessageDO.InterstitialTypesEnum.CLAIM:
            case InterstitialMessageDO.InterstitialTypesEnum.VIP:
                action = ClaimItem;
                // The claimed label shows only when a claim item exists and is already claimed; a
                // missing claim item still reads as claimable text.
                actionKey = _claimDO != null && _claimDO.Claimed ? BUTTON_CLAIMED_LOC_KEY : "LEADERBOARD_MISSIONS_CLAIM";
                _buttonToGreyOnClick = ActionButton;
                _buttonToGreyLabel = ActionButtonLabel;
                // With no claim item, or one already claimed, the button shows but takes no
                // clicks.
                ActionButton.passive = _claimDO == null || _claimDO.Claimed;
                break;
            case InterstitialMessageDO.InterstitialTypesEnum.GEM_PROMO:
                action = OnGemPromo;
                actionKey = "INTERSTITIAL_BUTTON_GO";
                break;
            case InterstitialMessageDO.InterstitialTypesEnum.PACK_PROMO:
            case InterstitialMessageDO.InterstitialTypesEnum.RUNE_PROMO:
                action = OnPack;
                actionKey = "INTERSTITIAL_BUTTON_GO";
                break;
            case InterstitialMessageDO.InterstitialTypesEnum.CHALLENGE:
                action = OnChallenge;
                actionKey = "INTERSTITIAL_BUTTON_GO";
                break;
            case InterstitialMessageDO.InterstitialTypesEnum.PVP_EVENT:
                action = OnPvpEvent;
                actionKey = "INTERSTITIAL_BUTTON_GO";
                break;
            default:
                action = OnAnnouncement;
                actionKey = "INTERSTITIAL_BUTTON_GO";
                break;
        }
        ActionButton.clickUpCallback = action;
        ActionButtonLabel.label.text = LocalizationManager.Instance.Localize(actionKey);
        // The whole row reacts to a tap only when the parent passed a callback, and then it opens
        // the message as an announcement.
        NewsItemButton.clickUpCallback = clickCallback != null ? (iGUIEventCallback)OnAnnouncement : null;

        if (_claimDO != null)
        {
            // SetData only calls this with a claim item set, since the override reads its item
            // type.
            LoadClaimItemTexture(ClaimItemImage);
        }
        ClaimItemImage.setEnabled(_claimDO != null);
    }

    protected override void PlayGenericAquiredAnim(int itemType)
    {
        _itemAquiredImage.setEnabled(true);
        SetItemTint(itemType, _itemAquiredImage);
    }

    protected override void LoadClaimItemTexture(iGUIImage guiImageHandle, bool smallTexture = true)
    {
        SetItemTint(_claimDO.ItemType, guiImageHandle);
    }
}
