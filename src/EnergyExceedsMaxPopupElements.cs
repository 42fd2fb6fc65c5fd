/*
 * Fills a popup's title, message and tap prompt with localized text, and makes its background
 * image run a click callback given by the caller.
 */
using UnityEngine;

public class EnergyExceedsMaxPopupElements : Elements
{
   [SerializeField] 
   private iGUI.iGUIImage _bg;
   
   [SerializeField] 
   private iGUI.iGUILabel _title;
   
   [SerializeField] 
   private iGUI.iGUILabel _message;
   
   [SerializeField] 
   private iGUI.iGUILabel _tapToContinue;
   
   [Inject]
   private LocalizationManager _lm;
   
   /// <summary>
   /// These constants are keys passed to Localize; the text shown comes from the localization
   /// lookup, not from these strings.
   /// </summary>
   private static readonly string REFRESH_ENERGY_MAX_CTA_TITLE_KEY = "REFRESH_ENERGY_MAX_CTA_TITLE";
   private static readonly string REFRESH_ENERGY_MAX_CTA_MESSAGE_KEY = "REFRESH_ENERGY_MAX_CTA_MESSAGE";
   private static readonly string TAP_TO_CONTINUE_KEY = "TAP_TO_CONTINUE";
   
   private void Awake()
   {
      // Inject fills _lm here, so Setup must only be called after Awake has run.
      this.Inject();
   }
   
   public void Setup(iGUI.iGUIEventCallback bgClick)
   {
      _bg.consumeClicks = true;
      _bg.clickCallback = bgClick;
      _title.label.text = _lm.Localize(REFRESH_ENERGY_MAX_CTA_TITLE_KEY);
      _message.label.text = _lm.Localize(REFRESH_ENERGY_MAX_CTA_MESSAGE_KEY);
      _tapToContinue.label.text = _lm.Localize(TAP_TO_CONTINUE_KEY);
   }
}
