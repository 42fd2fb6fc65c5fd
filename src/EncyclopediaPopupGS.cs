/*
 * Runs the help popup: a tabbed encyclopedia with four help categories, each a slide panel whose
 * pages take their text from localization keys built from category and page number. One waiter
 * runs ReadyToShow after both the view-load callback ViewReady and OnEnter report. A second runs
 * FadeIn after ReadyToShow and OnShow, which reveals the view and marks the state initialized.
 * ViewReady reads optional TransitionInfo entries to set the title, choose the single- or dual-tab
 * layout, open the runes page and run a caller's callback. Closing runs a one-shot close handler
 * and notifies FTUEManager, which can also highlight and press the close button.
 */
using UnityEngine;
using System;

public class EncyclopediaPopupGS : GameState
{
    /// <summary>
    /// Signature of the close callback a caller stores through SetOnCloseHandler.
    /// </summary>
    public delegate void OnCloseHandler();

    /// <summary>
    /// Holds at most one handler: SetOnCloseHandler replaces it, and OnClose runs it once and then
    /// clears it, so it must be set again for each opening.
    /// </summary>
    private OnCloseHandler _onCloseHandler;

    /// <summary>
    /// TransitionInfo key whose presence alone, whatever its value, makes ViewReady open the runes
    /// page instead of the first help page.
    /// </summary>
    public const string RUNES_HELP_TABLE_FIELD_NAME = "RUNES_HELP";
    /// <summary>
    /// Optional TransitionInfo string shown as the title; without it the localized help tab text is
    /// used.
    /// </summary>
    public static readonly string TITLE_KEY = "TITLE_KEY";
    /// <summary>
    /// Optional TransitionInfo bool; true enables the dual-tab container, false or missing enables
    /// the single-tab one.
    /// </summary>
    public static readonly string ABOUT_ENABLED_KEY = "HELP_ENABLED_KEY";
    /// <summary>
    /// Optional TransitionInfo System.Action, invoked near the end of view setup.
    /// </summary>
    public static readonly string VIEW_LOADED_CALLBACK_KEY = "VIEW_LOADED_CALLBACK_KEY";

    private readonly View<EncyclopediaPopupElements> view = new View<EncyclopediaPopupElements>();

    private readonly Waiter loadWaiter = new Waiter();
    private readonly Waiter showWaiter = new Waiter();

    public EncyclopediaPopupGS()
    {
        Initialized = false;
        // Registers ReadyToShow after ViewReady and OnEnter, and FadeIn after ReadyToShow and
        // OnShow; each finish callback re-registers its pair for the next entry.
        loadWaiter.Wait(ViewReady)
                  .Wait(OnEnter)
                  .OnFinished(ReadyToShow);
        showWaiter.Wait(ReadyToShow)
                  .Wait(OnShow)
                  .OnFinished(FadeIn);
    }

    public void SetOnCloseHandler(OnCloseHandler onCloseHandler)
    {
        _onCloseHandler = onCloseHandler;
    }

    private void ViewReady()
    {
        // Hidden until FadeIn enables it.
        view.Enabled = false;
        view.Root.depth = -1000;

        view.Elements.ClickCatcherImage.clickCallback = OnClose;
        view.Elements.HelpCloseButton.clickUpCallback = OnClose;
        view.Elements.AboutButton.clickUpCallback = OnAboutButton;

        // Setup help panel handlers.
        view.Elements.HelpSlidePanel1.panelChangeCallback = OnHelpPanel1Change;
        // Each slide panel's change callback rewrites HelpText from its category and new page
        // index.
        view.Elements.HelpSlidePanel2.panelChangeCallback = OnHelpPanel2Change;
        view.Elements.HelpSlidePanel3.panelChangeCallback = OnHelpPanel3Change;
        view.Elements.HelpSlidePanel4.panelChangeCallback = OnHelpPanel4Change;
        view.Elements.HelpButton1.clickUpCallback = OnHelpButton1;
        view.Elements.HelpButton2.clickUpCallback = OnHelpButton2;
        view.Elements.HelpButton3.clickUpCallback = OnHelpButton3;
        view.Elements.HelpButton4.clickUpCallback = OnHelpButton4;
        // Tapping any image on a category's panel moves that category's slide panel one page
        // through ChangePanel.
        view.Elements.Panel1Image1.clickCallback = OnChangePanel1;
        view.Elements.Panel1Image2.clickCallback = OnChangePanel1;
        view.Elements.Panel1Image3.clickCallback = OnChangePanel1;
        view.Elements.Panel1Image4.clickCallback = OnChangePanel1;
        view.Elements.Panel2Image1.clickCallback = OnChangePanel2;
        view.Elements.Panel2Image2.clickCallback = OnChangePanel2;
        view.Elements.Panel2Image3.clickCallback = OnChangePanel2;
        view.Elements.Panel2Image4.clickCallback = OnChangePanel2;
        view.Elements.Panel3Image1.clickCallback = OnChangePanel3;
        view.Elements.Panel3Image2.clickCallback = OnChangePanel3;
        view.Elements.Panel3Image3.clickCallback = OnChangePanel3;
        view.Elements.Panel3Image4.clickCallback = OnChangePanel3;
        view.Elements.Panel4Image1.clickCallback = OnChangePanel4;
        view.Elements.Panel4Image2.clickCallback = OnChangePanel4;
        view.Elements.Panel4Image3.clickCallback = OnChangePanel4;
        view.Elements.Panel4Image4.clickCallback = OnChangePanel4;
        view.Elements.Panel5Image5.clickCallback = OnChangePanel4;

        view.Elements.AboutButton.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_TAB_ABOUT");
        view.Elements.HelpTabLabel.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_TAB_HELP");
        view.Elements.HelpLabel.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_TAB_INSTRUCTIONS");
        view.Elements.HelpButton1.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_CATEGORY_1");
        view.Elements.HelpButton2.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_CATEGORY_2");
        view.Elements.HelpButton3.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_CATEGORY_3");
        view.Elements.HelpButton4.label.text = LocalizationManager.Instance.LocalizeString("HELPOVERLAY_CATEGORY_4");

        // TransitionInfo may be null when the popup is opened without data; every read below
        // checks this first.
        var isTransitionInfoValid = TransitionInfo != null;

        // A present TITLE_KEY must hold a string, or the cast throws.
        view.Elements.TitleLabel.label.text = isTransitionInfoValid && TransitionInfo.ContainsKey(TITLE_KEY)
                                                      ? (string)TransitionInfo[TITLE_KEY]
                                                      : LocalizationManager.Instance.LocalizeString("HELPOVERLAY_TAB_HELP");

        // A missing key counts as false; a present key must hold a bool, or the cast throws.
        var aboutEnabled = isTransitionInfoValid && TransitionInfo.ContainsKey(ABOUT_ENABLED_KEY)
                           && (bool)TransitionInfo[ABOUT_ENABLED_KEY];

        view.Elements.DualTabContainer.enabled = aboutEnabled;
        view.Elements.SingularTabContainer.enabled = !aboutEnabled;

        // Either branch selects a tab and sets HelpText, so the text is filled before the view is
        // shown.
        if (isTransitionInfoValid && TransitionInfo.ContainsKey(RUNES_HELP_TABLE_FIELD_NAME))
        {
            ShowHelpForRunes();
        }
        else
        {
            OnHelpButton1();
        }

        // The caller's callback runs after tabs and text are set, but before load completion is
        // reported.
        if (isTransitionInfoValid && TransitionInfo.ContainsKey(VIEW_LOADED_CALLBACK_KEY))
        {
            ((System.Action)TransitionInfo[VIEW_LOADED_CALLBACK_KEY])();
        }


        loadWaiter.Called(ViewReady);

        // The wait overlay is cleared as soon as the view is set up, not at fade-in.
        ClickCatcher.Instance.ClearWaitMessage();

        GlobalUi.Instance.Top.HomeButtonActive = true;
    }

    public override void OnEnter()
    {
        // Startup takes ViewReady as its load callback; the waiter accepts that report before or
        // after the one below.
        view.Startup("EncyclopediaPopupV", ViewReady);
        loadWaiter.Called(OnEnter);
        // A help telemetry event is sent on every entry.
        EASPProxy.SendGameTelemetryEvent(EASP.Tracking.EventType.EVT_UI_HELP);
    }

    private void ReadyToShow()
    {
        // Re-arms the load waiter; this state fills no data here and only passes on to the show
        // waiter.
        loadWaiter.Wait(ViewReady)
                  .Wait(OnEnter)
                  .OnFinished(ReadyToShow);

        showWaiter.Called(ReadyToShow);
    }

    public override void OnShow()
    {
        showWaiter.Called(OnShow);
    }

    public override void OnExit()
    {
        Initialized = false;
        view.Enabled = false;
        view.Shutdown();
    }

    private void FadeIn()
    {
        showWaiter.Wait(ReadyToShow)
                  .Wait(OnShow)
                  .OnFinished(FadeIn);
        view.Enabled = true;
        // Initialized turns true only once the view is visible; OnExit resets it.
        Initialized = true;
    }

    private void Unload()
    {
    }

    public override void OnShutdown()
    {
        view.Shutdown();
    }
    
    private void OnClose(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        // Order on close: hide the popup, run the stored handler, then notify FTUEManager.
        PopupManager.Instance.Hide(true);
        if (_onCloseHandler != null)
        {
            _onCloseHandler();
            // Cleared after one call, so a later close does not run the same handler again.
            _onCloseHandler = null;
        }
        // Reached from every close path, including back press and TriggerButtonEvent.
        FTUEManager.getInstance().HandleGameStateEventForFtue(FtueScriptEvents.EncyclopediaClosed);
    }

    public override iGUI.iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
    {

        // Only the close button is exposed for highlighting; every other element type gets null.
        if (elementType == FtueHighlightedElements.Encyclopedia_CloseButton)
        {
            return view.Elements.HelpCloseButton;
        }
        return null;
    }

    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        // Returns true for every element type, but acts only on the close button type.
        if (elementType == FtueHighlightedElements.Encyclopedia_CloseButton)
        {
            OnClose();
        }
        return true;
    }

    private void OnAboutButton(iGUI.iGUIElement element)
    {
        // While FTUE overrides input, About clicks are ignored.
        if (FTUEManager.getInstance().IsFtueOverridingInput())
        {
            return;
        }
        AudioPoolSystem.Instance.PlayUITabSound();

        // Opens the about screen before hiding this popup; Hide gets false here, where the close
        // path passes true.
        FTUEManager.getInstance().ShowMostRecentAboutScreen();
        PopupManager.Instance.Hide(false);
    }

    /* HELP PANEL FUNCTIONS */
    private void OnHelpPanel1Change(iGUI.iGUIElement element)
    {
        // Reads the page index from activePanel when the callback fires: page 2 of category 1
        // gives key "HELPOVERLAY_PANEL_1_2".
        view.Elements.HelpText.label.text = LookupHelpText(1, view.Elements.HelpSlidePanel1.activePanel);
    }

    private void OnHelpPanel2Change(iGUI.iGUIElement element)
    {
        view.Elements.HelpText.label.text = LookupHelpText(2, view.Elements.HelpSlidePanel2.activePanel);
    }

    private void OnHelpPanel3Change(iGUI.iGUIElement element)
    {
        view.Elements.HelpText.label.text = LookupHelpText(3, view.Elements.HelpSlidePanel3.activePanel);
    }

    private void OnHelpPanel4Change(iGUI.iGUIElement element)
    {
        view.Elements.HelpText.label.text = LookupHelpText(4, view.Elements.HelpSlidePanel4.activePanel);
    }

    private void OnHelpButton1(iGUI.iGUIElement element = null)
    {
        // The sound plays only for a real click on an inactive tab; calls with null from ViewReady
        // or ShowHelpForRunes, and repeat clicks on the active tab, are silent.
        if (element != null && !view.Elements.HelpButton1.Active)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        //activate/deactivate tab buttons
        view.Elements.HelpButton1.Active = true;
        view.Elements.HelpButton2.Active = false;
        view.Elements.HelpButton3.Active = false;
        view.Elements.HelpButton4.Active = false;

        //activate/deactivate panels
        view.Elements.HelpSlidePanel1.enabled = true;
        view.Elements.HelpSlidePanel2.enabled = false;
        view.Elements.HelpSlidePanel3.enabled = false;
        view.Elements.HelpSlidePanel4.enabled = false;

        //activate/deactivate help button markers
        view.Elements.HelpButtonMarker1.enabled = true;
        view.Elements.HelpButtonMarker2.enabled = false;
        view.Elements.HelpButtonMarker3.enabled = false;
        view.Elements.HelpButtonMarker4.enabled = false;

        // Every tab switch resets its panel to page 0 and shows that page's text, so coming back
        // to a tab starts at its first page.
        view.Elements.HelpText.label.text = LookupHelpText(1, 0);
        view.Elements.HelpSlidePanel1.setActivePanel(0);
    }

    private void OnHelpButton2(iGUI.iGUIElement element)
    {
        // Same pattern as OnHelpButton1, with category 2 as the only active tab, panel and marker.
        if (element != null && !view.Elements.HelpButton2.Active)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        //activate/deactivate tab buttons
        view.Elements.HelpButton1.Active = false;
        view.Elements.HelpButton2.Active = true;
        view.Elements.HelpButton3.Active = false;
        view.Elements.HelpButton4.Active = false;

        //activate/deactivate panels
        view.Elements.HelpSlidePanel1.enabled = false;
        view.Elements.HelpSlidePanel2.enabled = true;
        view.Elements.HelpSlidePanel3.enabled = false;
        view.Elements.HelpSlidePanel4.enabled = false;

        //activate/deactivate help button markers
        view.Elements.HelpButtonMarker1.enabled = false;
        view.Elements.HelpButtonMarker2.enabled = true;
        view.Elements.HelpButtonMarker3.enabled = false;
        view.Elements.HelpButtonMarker4.enabled = false;

        view.Elements.HelpText.label.text = LookupHelpText(2, 0);
        view.Elements.HelpSlidePanel2.setActivePanel(0);

    }

    private void OnHelpButton3(iGUI.iGUIElement element)
    {
        // Same pattern, selecting category 3.
        if (element != null && !view.Elements.HelpButton3.Active)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        //activate/deactivate tab buttons
        view.Elements.HelpButton1.Active = false;
        view.Elements.HelpButton2.Active = false;
        view.Elements.HelpButton3.Active = true;
        view.Elements.HelpButton4.Active = false;

        //activate/deactivate panels
        view.Elements.HelpSlidePanel1.enabled = false;
        view.Elements.HelpSlidePanel2.enabled = false;
        view.Elements.HelpSlidePanel3.enabled = true;
        view.Elements.HelpSlidePanel4.enabled = false;

        //activate/deactivate help button markers
        view.Elements.HelpButtonMarker1.enabled = false;
        view.Elements.HelpButtonMarker2.enabled = false;
        view.Elements.HelpButtonMarker3.enabled = true;
        view.Elements.HelpButtonMarker4.enabled = false;

        view.Elements.HelpText.label.text = LookupHelpText(3, 0);
        view.Elements.HelpSlidePanel3.setActivePanel(0);
    }

    private void OnHelpButton4(iGUI.iGUIElement element)
    {
        // Same pattern, selecting category 4; ShowHelpForRunes calls it with null to stay silent.
        if (element != null && !view.Elements.HelpButton4.Active)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        //activate/deactivate tab buttons
        view.Elements.HelpButton1.Active = false;
        view.Elements.HelpButton2.Active = false;
        view.Elements.HelpButton3.Active = false;
        view.Elements.HelpButton4.Active = true;

        //activate/deactivate panels
        view.Elements.HelpSlidePanel1.enabled = false;
        view.Elements.HelpSlidePanel2.enabled = false;
        view.Elements.HelpSlidePanel3.enabled = false;
        view.Elements.HelpSlidePanel4.enabled = true;

        //activate/deactivate help button markers
        view.Elements.HelpButtonMarker1.enabled = false;
        view.Elements.HelpButtonMarker2.enabled = false;
        view.Elements.HelpButtonMarker3.enabled = false;
        view.Elements.HelpButtonMarker4.enabled = true;

        view.Elements.HelpText.label.text = LookupHelpText(4, 0);
        view.Elements.HelpSlidePanel4.setActivePanel(0);
    }

    private void OnChangePanel1(iGUI.iGUIElement element)
    {
        ChangePanel(view.Elements.HelpSlidePanel1, 1);
    }

    private void OnChangePanel2(iGUI.iGUIElement element)
    {
        ChangePanel(view.Elements.HelpSlidePanel2, 2);
    }

    private void OnChangePanel3(iGUI.iGUIElement element)
    {
        ChangePanel(view.Elements.HelpSlidePanel3, 3);
    }

    private void OnChangePanel4(iGUI.iGUIElement element)
    {
        ChangePanel(view.Elements.HelpSlidePanel4, 4);
    }

    private void ChangePanel(iGUI.iGUISlidePanel slidePanel, int categoryId)
    {
        int newActivePanel = slidePanel.activePanel;

        // A left swipe steps back one page; any other gesture, including a plain tap, steps
        // forward.
        if (iGUI.GestureManager.gestureId == iGUI.GestureManager.SwipeLeft)
        {
            newActivePanel--;
        }
        else
        {
            // Forward wraps around: with 4 pages, page 3 becomes 4, which resets to 0.
            newActivePanel++;
            if (newActivePanel >= slidePanel.itemCount)
            {
                newActivePanel = 0;
            }
        }

        // Backward does not wrap: from page 0 a left swipe gives -1, which is clamped to 0.
        newActivePanel = Mathf.Clamp(newActivePanel, 0, slidePanel.itemCount - 1);
        slidePanel.setActivePanel(newActivePanel);
    }


    private string LookupHelpText(int categoryId, int panelIndex)
    {
        // Example: category 3, page 1 gives key "HELPOVERLAY_PANEL_3_1".
        return LocalizationManager.Instance.LocalizeString("HELPOVERLAY_PANEL_" + categoryId + "_" + panelIndex);
    }

    private void ShowHelpForRunes()
    {
        // Passing null selects category 4 without the tab sound; it also sets page 0, which the
        // next line overrides.
        OnHelpButton4(null);
        view.Elements.HelpSlidePanel4.setActivePanel(2);  // The Runes panel.
    }

    public override bool OnBackPressed()
    {
        // Same as clicking the close button.
        OnClose();
        return true;
    }
}
