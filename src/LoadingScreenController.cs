/*
 * Runs the full-screen loading screen: a progress bar and percentage, a detail line, five
 * background images that advance with progress, and localized messages that rotate every five
 * seconds. The singleton loads its prefab in Awake and stays hidden until Active is set. Turning
 * Active on also shows the click catcher's tip screen once, and turning it off clears it once, so
 * those show and clear calls stay paired. SetProgress takes a 0-to-1 fraction and refreshes the
 * bar, label and image only while active.
 */
using UnityEngine;

public class LoadingScreenController : MonoBehaviour
{
  const string BACKGROUND_DIRECTORY = "LoadingArt/";
  const float LOADING_MESSAGE_UPDATE_PERIOD = 5f;

  readonly View<LoadingScreenElements> view = new View<LoadingScreenElements>();
  /// <summary>
  /// Ordered: GetNameImageName maps progress onto this list, first to last.
  /// </summary>
  readonly string[] BACKGROUND_NAMES = new string[] { "loadingart1", "loadingart2", "loadingart3", "loadingart4", "loadingart5" };
  readonly string[] LOADING_MESSAGES_LOC_KEYS = new string[] { "LOADING_MESSAGE_01", "LOADING_MESSAGE_02", "LOADING_MESSAGE_03", "LOADING_MESSAGE_04", "LOADING_MESSAGE_05", "LOADING_MESSAGE_06",
                                                               "LOADING_MESSAGE_07", "LOADING_MESSAGE_08", "LOADING_MESSAGE_09", "LOADING_MESSAGE_10", "LOADING_MESSAGE_11", "LOADING_MESSAGE_12",
                                                               "LOADING_MESSAGE_13", "LOADING_MESSAGE_14", "LOADING_MESSAGE_15", "LOADING_MESSAGE_16", "LOADING_MESSAGE_17", "LOADING_MESSAGE_18",
                                                               "LOADING_MESSAGE_19", "LOADING_MESSAGE_20", "LOADING_MESSAGE_21", "LOADING_MESSAGE_22", "LOADING_MESSAGE_23", "LOADING_MESSAGE_24",
                                                               "LOADING_MESSAGE_25"};

  private bool _isActive;
  private float _progress;
  /// <summary>
  /// Remembers whether this screen added a wait message, so Active clears only what it showed.
  /// </summary>
  private bool _showedClickCatcher;

  private static LoadingScreenController instance;
  public static LoadingScreenController Instance
  {
    get { return instance ?? (instance = Singletonify.Systems<LoadingScreenController>(instance)); }
  }

  void Awake()
  {
    Profile.StartProfile("GameStartToMainScreen");

    view.Startup("Prefabs/LoadingScreenV", ViewReady, true);
  }

  void ViewReady()
  {
    view.Enabled = false;
    // -1001 sits between the click catcher's -1002 and the top bar's -999.
    view.Root.depth = -1001;

    ShowAppropriateLoader(true);
    UpdateLoadingImage(0f);
    view.Elements.StartUpdatingLoadingMessages(LOADING_MESSAGES_LOC_KEYS, LOADING_MESSAGE_UPDATE_PERIOD);
  }


  string GetNameImageName(float percentComplete)
  {
    // Splits 0..1 into five equal bands: 0.45 gives floor(2.25) = 2, loadingart3; 1.0 gives 5,
    // clamped to the last image; negative inputs clamp to the first.
    int index = Mathf.FloorToInt(BACKGROUND_NAMES.Length * percentComplete);
    index = Mathf.Clamp(index, 0, BACKGROUND_NAMES.Length - 1);

    return BACKGROUND_NAMES[index];
  }

  void UpdateLoadingImage(float percentComplete)
  {
    string imageName = GetNameImageName(percentComplete);
    Texture oldTexture = view.Elements.LoadingScreen_ForegroundImage.image;
    // If the image already shown is the wanted one, nothing is reloaded or unloaded; a texture
    // loaded from Resources carries the asset name without the directory.
    if(oldTexture != null && oldTexture.name == imageName)
      return;

    Texture image = Resources.Load(BACKGROUND_DIRECTORY + imageName) as Texture;
    if(image == null) {
      Debug.LogWarning("Not able to load image " + imageName);
    }
    view.Elements.LoadingScreen_ForegroundImage.image = image;

    // Unloads the previous texture after the swap; after a failed load, the old texture is still
    // unloaded and the image is left empty.
    if(oldTexture != null) {
      Resources.UnloadAsset(oldTexture);
    }
  }

  public bool Active
  {
    get
    {
      return _isActive;
    }

    set
    {
      _isActive = value;
      
      view.Enabled = _isActive;
      // Both the view and its GameObject follow the flag.
      view.Root.gameObject.SetActive( _isActive );

      if (!_isActive && view.Elements != null)
      {
        view.Elements.StopUpdatingLoadingMessages();
      }
      else if (_isActive && view.Elements != null)
      {
        // Each activation restarts from the first image and restarts the message rotation.
        UpdateLoadingImage(0f);
        view.Elements.StartUpdatingLoadingMessages(LOADING_MESSAGES_LOC_KEYS, LOADING_MESSAGE_UPDATE_PERIOD);
      }

      if (ClickCatcher.IsInitialized && _isActive && !_showedClickCatcher)
      {
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
        _showedClickCatcher = true;
      }
      else if (ClickCatcher.IsInitialized && !_isActive && _showedClickCatcher)
      {
        ClickCatcher.Instance.ClearWaitMessage();
        _showedClickCatcher = false;
      }
    }
  }

  private const float Max = 100.0f;

  public void SetProgress(float progress, string itemText = "")
  {
    _progress = progress;

    // The raw fraction is kept even when nothing is drawn.
    if (!_isActive || view.Elements == null)
    {
      return;
    }

    // 0.5 becomes 50; 1.2 clamps to 100.
    float clampProgress = Mathf.Clamp(_progress * Max, 0, Max);

    UpdateLoadingUI(clampProgress, itemText);

    // At 0 or 100 the bar container is disabled, because ShowAppropriateLoader inverts its
    // argument; in between it is shown.
    bool showLoadingBar = Mathf.Approximately(clampProgress, 0f) || Mathf.Approximately(clampProgress, Max);
    ShowAppropriateLoader(showLoadingBar);

    // The image uses the unscaled fraction, since GetNameImageName works on 0..1.
    UpdateLoadingImage(progress);
  }

  void UpdateLoadingUI(float displayProgress, string itemText)
  {
    view.Elements.LoadingScreen_LoadingBar.value = displayProgress;
    // The cast truncates: 99.9 shows as 99 %.
    view.Elements.LoadingScreen_ProgressLabel.label.text = ((int)displayProgress).ToString() + " %";
    view.Elements.LoadingScreen_ProgressDetailLabel.label.text = itemText;
  }

  void ShowAppropriateLoader(bool showLoadingBar)
  {
	view.Elements.LoadingScreen_LoadingBarContainer.enabled = !showLoadingBar;
  }
}
