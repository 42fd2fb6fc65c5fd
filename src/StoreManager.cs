/// <summary>
/// Store manager.
/// </summary>
public class StoreManager : ILoggable
{
    /// <summary>
    /// true to use mock store.
    /// </summary>
    public bool UseMockStore { get; set; }

    /// <summary>
    /// Desired Mock Store Mode
    /// </summary>
	public MockStorePurchaseHelper.MockStoreMode StoreMode { get; set; }

    [Inject]
	private MockStorePurchaseHelper _mockStorePurchaseHelper;
    
    [Inject]
	private StorePurchaseHelper _storePurchaseHelper;

    private static StoreManager _instance;

    public static StoreManager Instance
    {
        get
        {
            // Resolved lazily through the injector on first use and cached after that.
            return _instance ?? (_instance = Injector.Instance.Get<StoreManager>());
        }
    }

    /// <summary>
    /// Returns the mock store or the real store, depending on UseMockStore.
    /// </summary>
    public static IStorePurchaseHelper GetStoreInstance()
    {
        if (Instance.UseMockStore)
        {
            MockStorePurchaseHelper mockStore = MockStorePurchaseHelper.Instance;
            // The mode is copied onto the mock store on every request, so a later change to
            // StoreMode takes effect on the next call.
            mockStore.StoreMode = Instance.StoreMode;
            Instance.Log("Returning MockStorePurchaseHelper");
            return MockStorePurchaseHelper.Instance;
        }

        Instance.Log("Returning StorePurchaseHelper");
        return StorePurchaseHelper.Instance;
    }
    
    /// <summary>
    /// Type of the ftue pack.
    /// </summary>
	public enum FtuePackType
    {
        /// <summary>
        /// The bronze ftue pack which costs Gold
        /// </summary>
        Bronze,
        /// <summary>
        /// The silver ftue pack which costs Gold
        /// </summary>
        Silver,
        /// <summary>
        /// The gold ftue pack which costs Gems
        /// </summary>
        Gold
    }
}
