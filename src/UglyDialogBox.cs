/*
 * Shows a message box drawn with immediate-mode GUI on one hidden GameObject that persists across
 * scene loads. Show stores the upper-cased title, the message, the button label and the callback
 * on that object's single component, then activates it. OnGUI recomputes the layout from the
 * screen size every frame while it is active. Clicking the button hides the holder and then runs
 * the callback.
 */
using UnityEngine;

public class UglyDialogBox : MonoBehaviour {

	private const string DIALOG_MESSAGE_OK_BUTTON_STRING = "CONNECTION_ERROR_OK";
	
	public delegate void OnClickOkCallback();

	private static GameObject uglyDialogBoxHolder;
	private Rect outerBox;
	private Rect labelRect;
	private Rect textFieldRect;
	private Rect buttonRect;

	private GUIContent title;
	private GUIStyle labelStyle;
	private GUIStyle titleStyle;
	private string message;

	OnClickOkCallback clickOkCallback;
	private string okButtonLabel;

	/// <summary>
	/// Runs once on first use of the type, so the holder exists before any Show; it starts inactive
	/// so nothing is drawn.
	/// </summary>
	static UglyDialogBox()
	{
		uglyDialogBoxHolder = new GameObject("_UglyDialogBoxHolder");
		uglyDialogBoxHolder.hideFlags = HideFlags.HideInHierarchy;
		DontDestroyOnLoad(uglyDialogBoxHolder);
		uglyDialogBoxHolder.SetActive(false);
	}

	public static string DialogOkButton { get { return LocalizationManager.Instance.LocalizeString(DIALOG_MESSAGE_OK_BUTTON_STRING);}}

	public static void Show(string title, string message, OnClickOkCallback onClickOk)
	{
		Show(title, message, DialogOkButton, onClickOk);
	}


	public static void Show (string title, string message, string okButtonLabel, OnClickOkCallback onClickOk)
	{
		// The component is reused, so a second Show replaces the text and callback of the one on
		// screen.
		UglyDialogBox dialog = uglyDialogBoxHolder.GetComponent<UglyDialogBox>();
		if (dialog == null)
			dialog = uglyDialogBoxHolder.AddComponent<UglyDialogBox>();
		dialog.title = new GUIContent(title.ToUpper());
		dialog.message = message;
		dialog.clickOkCallback = onClickOk;
		dialog.okButtonLabel = okButtonLabel;
		uglyDialogBoxHolder.SetActive(true);
	}

	public static void Hide ()
	{
		uglyDialogBoxHolder.SetActive(false);
	}
	
	public void OnGUI ()
	{
		// A lower depth draws on top of other GUI.
		GUI.depth = -20001;
		float midY = Screen.height * 0.5f;

		// outer
		outerBox.xMin = 50;
		outerBox.xMax = Screen.width - 50;
		outerBox.yMin = 50;
		outerBox.yMax = Screen.height - 50;

		if (titleStyle == null)
		{
			titleStyle = new GUIStyle(GUI.skin.box);
			titleStyle.normal.textColor = Color.red;
			titleStyle.fontSize = 28;
			titleStyle.wordWrap = true;
			titleStyle.alignment = TextAnchor.UpperCenter;
		}

		GUI.Box(outerBox, title, titleStyle);

		// label
		labelRect.xMin = 70;
		labelRect.xMax = Screen.width - 20 - 50;
		labelRect.yMin = 70;
		labelRect.yMax = midY - 10;

		if (labelStyle == null)
		{
			labelStyle = new GUIStyle();
			labelStyle.normal.textColor = Color.white;
			labelStyle.fontSize = 18;
			labelStyle.wordWrap = true;
			labelStyle.alignment = TextAnchor.LowerCenter;
		}
		GUI.Label(labelRect, message, labelStyle);

		// text field
		float buttonHeight = 40;
		// E.g. at height 800, actualHeight is 660 and midButton 565, so the button spans y 570 to
		// 730 while the message ends at 390.
		float actualHeight = Screen.height - buttonHeight - 100; // label and button
		float midButton = Screen.height - ((actualHeight * 0.25f) + 20 + 50);

		textFieldRect.xMin = 70;
		textFieldRect.xMax = Screen.width - 20 - 50;
		textFieldRect.yMin = midY + 10;
		textFieldRect.yMax = midButton - 5;
		

		// Ok button
		buttonRect.xMin = 70;
		buttonRect.xMax = Screen.width - 20 - 50;
		buttonRect.yMin = midButton + 5;
		buttonRect.yMax = Screen.height - 20 - 50;
		if(GUI.Button(buttonRect, okButtonLabel))
		{
			// Hiding first lets the callback call Show again and stay visible; onClickOk must not
			// be null, since it is called without a check.
			Hide();
			clickOkCallback();
		}
	}
}
