/*
 * Drives the loading screen's widgets and rotates a loading message through them.
 * StartUpdatingLoadingMessages stops any running rotation, stores the keys and starts a coroutine
 * that picks a random key, localizes it into the message label and waits period seconds before
 * picking again. StopUpdatingLoadingMessages ends that coroutine and clears its handle, so the
 * shared key array and handle belong to at most one rotation at a time.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Controls for the loading screen, including the progress bar, the spinner, the detail and info
/// labels, and the player profile display.
/// </summary>
public class LoadingScreenElements : Elements
{
    [HideInInspector]
    public iGUI.iGUIContainer LoadingScreen_LoadingBarContainer;

    [HideInInspector]
    public iGUI.iGUILoadingIndicator LoadingScreen_Spinner;

    [HideInInspector]
    public iGUI.iGUILabel LoadingScreen_ProgressLabel;

    [HideInInspector]
    public iGUI.iGUILabel LoadingScreen_InfoLabel;

    [HideInInspector]
    public iGUI.iGUILabel LoadingScreen_PlayerIdLabel;

    [HideInInspector]
    public iGUI.iGUILabel LoadingScreen_AllyCodeLabel;

    [HideInInspector]
    public iGUI.iGUIImage LoadingScreen_Background;

    [HideInInspector]
    public iGUI.iGUIProgressBar LoadingScreen_LoadingBar;

    [HideInInspector]
    public iGUI.iGUIImage LoadingScreen_ForegroundImage;

    [HideInInspector]
    public iGUI.iGUIContainer LoadingScreen_LoadingMessageContainer;

    [HideInInspector]
    public iGUI.iGUILabel LoadingScreen_LoadingMessageLabel;

    [HideInInspector]
    public iGUI.iGUIContainer LoadingScreen_ProgressDetailContainer;

    [HideInInspector]
    public iGUI.iGUILabel LoadingScreen_ProgressDetailLabel;

    [HideInInspector]
    public iGUIContainer FBProfile_Container;

    [HideInInspector]
    public iGUILabel FBProfile_NameLabel;

    [HideInInspector]
    public iGUILabel FBProfile_LoggedInLabel;

    [HideInInspector]
    public iGUIImage FBProfile_PicImage;

    private string[] _loadingMessageKeys;
    private Coroutine _loadingMessages;

    /// <summary>
    /// Shows a random one of the given loading messages, and another every period seconds.
    /// </summary>
    public void StartUpdatingLoadingMessages(string[] messageKeys, float period)
    {
        // Stopping first keeps a second call from leaving an earlier rotation writing to the same
        // label.
        StopUpdatingLoadingMessages();
        _loadingMessageKeys = messageKeys;
        _loadingMessages = StartCoroutine(UpdateLoadingMessages(period));
    }

    public void StopUpdatingLoadingMessages()
    {
        if (_loadingMessages != null)
        {
            StopCoroutine(_loadingMessages);
            // Clearing the handle lets a later Stop or Start skip an already stopped coroutine.
            _loadingMessages = null;
        }
    }

    private System.Collections.IEnumerator UpdateLoadingMessages(float period)
    {
        while (true)
        {
            // The integer overload of Random.Range excludes its upper bound, so three keys give an
            // index of 0, 1 or 2, and the same message can appear twice in a row.
            string key = _loadingMessageKeys[Random.Range(0, _loadingMessageKeys.Length)];
            LoadingScreen_LoadingMessageLabel.label.text = LocalizationManager.Instance.Localize(key);
            // The loop has no exit of its own, so only StopCoroutine ends it.
            yield return new WaitForSeconds(period);
        }
    }
}
