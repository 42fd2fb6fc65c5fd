using System;

/// <summary>
/// The game's view of the Facebook plug-in: Graph requests and the app-requests (invite) dialog,
/// whose result arrives through the dialog completed or failed events.
/// </summary>
public interface IFacebookPlugin
{
	void ListenForDialogCompletedEvent(Action<string> dialogCompleted);

	void ListenForDialogFailedEvent(Action<string> dialogFailed);

	void RemoveListenerForDialogCompletedEvent(Action<string> dialogCompleted);

	void RemoveListenerForDialogFailedEvent(Action<string> dialogFailed);

	void GraphRequest(string path, Action<string, object> completionHandler);

	void ShowAppRequestsDialog(string title, string message);
}
