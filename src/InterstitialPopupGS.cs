/*
 * Shows a message popup built from the InterstitialMessageDO passed in as transition object
 * "current-interstitial": a localized title, a message with optional format parameters, and a
 * texture. A Waiter holds the fade-in until the view's load callback, OnEnter and OnShow have all
 * reported. The link button then opens the store popup on a tab or moves to the main screen,
 * depending on the message's link value. The close button and the click catcher hide the popup,
 * and OnExit releases the texture handles taken while loading.
 */
using System.Collections.Generic;
using System.Collections;
using iGUI;

public class InterstitialPopupGS : GameState
{
    private readonly View<InterstitialPopupElements> View = new View<InterstitialPopupElements>();
    private readonly Waiter LoadWaiter = new Waiter();

    private bool EnableViewOnFadeIn;
    private InterstitialMessageDO CurrentInterstitial;

    protected readonly List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    public InterstitialPopupGS()
    {
        Initialized = false;
        // FadeIn runs only after ViewReady, OnEnter and OnShow have each reported to the waiter.
        LoadWaiter.Wait(ViewReady).Wait(OnEnter).Wait(OnShow).OnFinished(FadeIn);
    }

    private void ViewReady()
    {
        View.Elements.ClickCatcher.clickCallback = OnClose;
        View.Elements.CloseButton.clickUpCallback = OnClose;
        View.Elements.LinkButton.clickUpCallback = OnInterstitialClick;
        View.Elements.LinkButton.label.text = LocalizationManager.Instance.LocalizeString("INTERSTITIAL_BUTTON_GO");

        View.Enabled = false;

        View.Root.depth = -1000;

        CurrentInterstitial = GetTransitionObject("current-interstitial") as InterstitialMessageDO;
        View.Elements.TitleLabel.label.text = LocalizationManager.Instance.LocalizeString(CurrentInterstitial.TitleKey);

        string messageLoc = LocalizationManager.Instance.LocalizeString(CurrentInterstitial.MessageKey);

        if (CurrentInterstitial.Params.Count > 0)
        {
            // Params values fill the {0}, {1} placeholders in the order the collection enumerates
            // them, e.g. a message "Win {0} gems" with the one value "50" becomes "Win 50 gems".
            messageLoc = string.Format(messageLoc, new List<string>(CurrentInterstitial.Params.Values).ToArray());
        }

        View.Elements.InterstitialMessage.label.text = messageLoc;

        // The handles are collected here so OnExit can release them.
        ResourceCacheUtil.LoadTextureIntoIGUIImage(CurrentInterstitial.TextureKey, View.Elements.InterstitialImage, _textureHandles);
        
                
        // The view stays disabled until FadeIn, which enables it only when this flag has been set.
        EnableViewOnFadeIn = true;

        LoadWaiter.Called(ViewReady);
    }

    public override void OnEnter()
    {
        View.Startup("InterstitialPopupV", ViewReady);
        LoadWaiter.Called(OnEnter);
    }

    public override void OnShow()
    {
        LoadWaiter.Called(OnShow);
    }

    private void FadeIn()
    {
        // Re-arms the waiter for the next show; this chain waits on ViewReady and OnShow only.
        LoadWaiter.Wait(ViewReady).Wait(OnShow).OnFinished(FadeIn);

        if (EnableViewOnFadeIn)
        {
            View.Enabled = true;            
        }

    }

    public override void OnExit()
    {
        foreach (var handle in _textureHandles)
        {
            handle.Release();
        }
        // Clearing keeps a later exit from releasing the same handles again.
        _textureHandles.Clear();

        View.Enabled = false;
        Initialized = false;
        View.Shutdown();
    }

    public override void OnShutdown()
    {
        View.Shutdown();
    }

    private void OnClose(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        PopupManager.Instance.Hide();
        View.Enabled = false;
        
    }

    private void OnInterstitialClick(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        if (CurrentInterstitial != null)
        {
            // Link values other than the three handled leave TransitionInfo empty and do nothing
            // else.
            TransitionInfo = new Hashtable();

            switch ((Protos.InterstitialLink)CurrentInterstitial.Link)
            {
                case Protos.InterstitialLink.GEMS:
                    TransitionInfo.Add("GemsStoreKey", true);
                    PopupManager.Instance.Show<StoreTabsScreenGS>(TransitionInfo);
                    break;
                case Protos.InterstitialLink.HEROES:
                    TransitionInfo.Add("HeroesStoreKey", true);
                    PopupManager.Instance.Show<StoreTabsScreenGS>(TransitionInfo);
                    break;
                case Protos.InterstitialLink.RUNES:
                    Transition.ToState<MainScreenGS>();
                    break;
            }

        }
    }
}
