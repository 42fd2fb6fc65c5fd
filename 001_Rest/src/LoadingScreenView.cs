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
}
