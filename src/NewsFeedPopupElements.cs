/*
 * Holds references to the news feed popup's widgets and runs a periodic refresh. StartLocalRefresh
 * stores a callback and starts a coroutine that invokes it once per configured interval unless
 * updates are suspended, and StopLocalRefresh ends that loop. SuspendUpdate and RestoreUpdate
 * toggle suspension by hand. SuspendUpdatingForAwhile suspends updates and schedules an automatic
 * restore.
 */
using UnityEngine;
using iGUI;

/// <summary>
/// Provides a reference to all the iGUI elements for the News Feed Popup
/// </summary>
public class NewsFeedPopupElements : Elements {

    /// <summary>
    /// Number of seconds SuspendUpdatingForAwhile waits before it lifts the suspension.
    /// </summary>
    private const int RESTORE_DELAY_AFTER_DRAG_IN_SECONDS = 5;

    [HideInInspector]
    public iGUIRoot NewsFeedPopupV;
    [HideInInspector]
    public iGUIContainer NewsFeedPopupContainer;
    [HideInInspector]
    public iGUILabel TitleLabel;
    [HideInInspector]
    public iGUIButton CloseButton;
    [HideInInspector]
    public iGUIListBoxExposedBeforeDraw FeaturedNewsList;
    [HideInInspector]
    public iGUIButton ScrollFeaturedNewsLeftButton;
    [HideInInspector]
    public iGUIButton ScrollFeaturedNewsRightButton;
    [HideInInspector]
    public iGUIContainer NonFeaturedNews;
    [HideInInspector]
    public iGUIListBoxExposedBeforeDraw NewsList;

    [Inject]
    private Config _config;
    
    private System.Action _updateCallback;
    private bool _updateIsSuspended;
    private int _localRefreshDurationSeconds;

    void Awake() {
        _config = Injector.Instance.Get<Config>();
        
        // The interval is read once here, so a config change after Awake does not alter the
        // refresh loop's timing.
        _localRefreshDurationSeconds = _config.GetNewsFeedClientRefreshIntervalSeconds();
    }

    public void StartLocalRefresh(System.Action updateCallback) {
        _updateCallback = updateCallback;
        _updateIsSuspended = false;

        StartCoroutine("LocalRefresh");
    }

    public void StopLocalRefresh() {
        StopCoroutine("LocalRefresh");
    }

    public void SuspendUpdate() {
        _updateIsSuspended = true;
    }

    public void RestoreUpdate() {
        _updateIsSuspended = false;
    }

    private System.Collections.IEnumerator LocalRefresh() {
        while(true) {
            // The loop waits before each call, so the first callback comes one full interval after
            // StartLocalRefresh.
            yield return new WaitForSeconds(_localRefreshDurationSeconds);
            if (_updateCallback != null && !_updateIsSuspended) {
                _updateCallback();
            }
        }
    }

    public void SuspendUpdatingForAwhile() {
        _updateIsSuspended = true;
        
        // Stopping before starting restarts the timer, so repeated calls extend the suspension.
        // For example, calls at 0 s and 3 s keep updates suspended until 8 s.
        StopCoroutine("CoroutineRestoreUpdatingAfterAwhile");
        StartCoroutine("CoroutineRestoreUpdatingAfterAwhile");
    }

    private System.Collections.IEnumerator CoroutineRestoreUpdatingAfterAwhile() {
        yield return new WaitForSeconds(RESTORE_DELAY_AFTER_DRAG_IN_SECONDS);
        _updateIsSuspended = false;
    }
}
