/*
 * Fills an interstitial offer popup from an InterstitialMessageDO. The go button shows a price or
 * a localized fallback, and the title, subtitle and message use pre-localized text or localization
 * keys. Awake injects the LocalizationManager, which SetupInterstitial relies on, so setup has to
 * happen after Awake. SetupCallbacks wires the close and go buttons' click-up handlers.
 */
using UnityEngine;

public class DirectBuyInterstitialPopupElements : Elements
{
    [Inject]
    LocalizationManager _lm;

    [SerializeField]
    iGUI.iGUIButton _close;

    [SerializeField]
    iGUI.iGUIButton _go;

    [SerializeField]
    iGUI.iGUIImage _texture;

    [SerializeField]
    iGUI.iGUILabel _title;

    [SerializeField]
    iGUI.iGUILabel _subtitle;

    [SerializeField]
    iGUI.iGUILabel _message;

    static readonly string INTERSTITIAL_BUTTON_GO_KEY = "INTERSTITIAL_BUTTON_GO";

    void Awake()
    {
        this.Inject();
    }

    /// <summary>
    /// Each call replaces the previous handlers rather than adding to them.
    /// </summary>
    public void SetupCallbacks(iGUI.iGUIEventCallback close, iGUI.iGUIEventCallback go)
    {
        _close.clickUpCallback = close;
        _go.clickUpCallback = go;
    }

    public void SetupInterstitial(InterstitialMessageDO interstitial, ResourceHandle handle)
    {
        StoreItemDO store = null;

        // When the pack is in the store, a USD offer shows a localized cost. The key is CostKey,
        // or the store id with '-' turned into '_' plus "_cost" (id "a-b" gives "a_b_cost"). A
        // non-USD offer shows the raw Price. When the pack is not found, the button shows the
        // localized INTERSTITIAL_BUTTON_GO text.
        _go.label.text = _domain.Store.StoreItems.TryGetValue(interstitial.PackID, out store) ?
                store.Offer.CurrencyType == (int)OfferCurrencyType.USD ? _lm.Localize(string.IsNullOrEmpty(store.Offer.CostKey) ? store.Id.Replace("-", "_") + "_cost" : store.Offer.CostKey) : store.Offer.Price.ToString() : 
                _lm.Localize(INTERSTITIAL_BUTTON_GO_KEY);

        _title.label.text = string.IsNullOrEmpty(interstitial.LocalizedTitle) ? _lm.Localize(interstitial.TitleKey) : interstitial.LocalizedTitle;
        _subtitle.label.text = string.IsNullOrEmpty(interstitial.LocalizedSubtitle) ? _lm.Localize(interstitial.SubtitleKey) : interstitial.LocalizedSubtitle;
        // string.Format runs only when Data has entries, so a message without data is shown as
        // localized, without any placeholder substitution.
        _message.label.text = interstitial.Data.Count > 0 ? string.Format(_lm.Localize(interstitial.MessageKey), interstitial.Data.ToArray()) : 
            _lm.Localize(interstitial.MessageKey);

        // A null handle leaves the current image unchanged. The loaded asset is cast to Texture2D,
        // and that cast throws if the asset is another type.
        if (handle != null)
        {
            _texture.image = (Texture2D)handle.Get();
        }
    }
}
