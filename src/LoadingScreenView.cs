/// <summary>
/// The loading screen as a view of the UI controller, on the loading screen's built-in prefab.
/// The screens that open once a load is done take it down (UIC.DestroyView). The start states show
/// the loading screen through LoadingScreenController.
/// </summary>
public class LoadingScreenView : ScreenView
{
    public override bool UIC_Initialize(UIC_Callback callback = null)
    {
        SetPrefab("Prefabs/LoadingScreenV");
        SetUseBuiltInResources(true);
        return base.UIC_Initialize(callback);
    }

    private LoadingScreenElements Elements
    {
        get { return (LoadingScreenElements)BaseElements; }
    }

    /// <summary>
    /// Shows or hides the rotating loading message (the login screen hides it while the player
    /// picks an account).
    /// </summary>
    public void ToggleLoadingMessage(bool show)
    {
        Elements.LoadingScreen_LoadingMessageContainer.enabled = show;
    }

    /// <summary>
    /// Shows the Facebook player's banner only while a Facebook player is signed in.
    /// </summary>
    public void LoadFBUserProfileData()
    {
        Elements.FBProfile_Container.enabled = !string.IsNullOrEmpty(FB.UserId);
    }
}
