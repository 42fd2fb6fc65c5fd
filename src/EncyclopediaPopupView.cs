/*
 * Runs the help popup. It loads the EncyclopediaPopupV prefab and, once ready, wires every close
 * path, the four category buttons, each slide panel's change callback and the picture taps, then
 * opens on category 1. Buttons, Panels and the markers array are index-aligned, with index i
 * holding category i + 1, so one category can be switched on and the rest off by index. Help text
 * keys are built from the category and the panel index; for example, category 2, panel 0 gives
 * HELPOVERLAY_PANEL_2_0.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The help popup of the hero screens: four categories of slide panels, each panel with its help
/// text (HELPOVERLAY_PANEL_category_panel); a tap on a picture goes to the category's next panel.
/// The view form of EncyclopediaPopupGS.
/// </summary>
public class EncyclopediaPopupView : PopupView
{
	private EncyclopediaPopupElements Elements { get { return _elements as EncyclopediaPopupElements; } }

	public override bool UseScrim { get { return true; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("EncyclopediaPopupV");
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.ClickCatcherImage.clickCallback = OnClose;
		Elements.HelpCloseButton.clickUpCallback = OnClose;

		iGUIToggleButton[] buttons = Buttons();
		iGUISlidePanel[] panels = Panels();
		for (int i = 0; i < buttons.Length; i++)
		{
			// A fresh local is made on each iteration, so each callback captures its own category;
			// capturing the shared loop variable i would leave every callback with its final
			// value.
			int category = i + 1;
			buttons[i].clickUpCallback = element => SelectCategory(category, true);
			buttons[i].label.text = _localizationManager.Localize("HELPOVERLAY_CATEGORY_" + category);
			// Keeps the help text in step with the panel after any change, swipes included, by
			// reading the panel's activePanel when the callback runs.
			panels[i].panelChangeCallback = element => Elements.HelpText.label.text = LookupHelpText(category, panels[category - 1].activePanel);
		}
		foreach (iGUIImage image in new[] { Elements.Panel1Image1, Elements.Panel1Image2, Elements.Panel1Image3, Elements.Panel1Image4 })
		{
			image.clickCallback = element => ChangePanel(Elements.HelpSlidePanel1);
		}
		foreach (iGUIImage image in new[] { Elements.Panel2Image1, Elements.Panel2Image2, Elements.Panel2Image3, Elements.Panel2Image4 })
		{
			image.clickCallback = element => ChangePanel(Elements.HelpSlidePanel2);
		}
		foreach (iGUIImage image in new[] { Elements.Panel3Image1, Elements.Panel3Image2, Elements.Panel3Image3, Elements.Panel3Image4 })
		{
			image.clickCallback = element => ChangePanel(Elements.HelpSlidePanel3);
		}
		// This set holds five images, Panel5Image5 included, and all of them move HelpSlidePanel4.
		foreach (iGUIImage image in new[] { Elements.Panel4Image1, Elements.Panel4Image2, Elements.Panel4Image3, Elements.Panel4Image4, Elements.Panel5Image5 })
		{
			image.clickCallback = element => ChangePanel(Elements.HelpSlidePanel4);
		}

		// The title and the help tab both show HELPOVERLAY_TAB_HELP, and only the single-tab
		// container stays enabled below.
		Elements.TitleLabel.label.text = _localizationManager.Localize("HELPOVERLAY_TAB_HELP");
		Elements.HelpTabLabel.label.text = _localizationManager.Localize("HELPOVERLAY_TAB_HELP");
		Elements.HelpLabel.label.text = _localizationManager.Localize("HELPOVERLAY_TAB_INSTRUCTIONS");
		Elements.DualTabContainer.enabled = false;
		Elements.SingularTabContainer.enabled = true;

		// tapped is false here, so opening the popup plays no tab sound.
		SelectCategory(1, false);
	}

	private iGUIToggleButton[] Buttons()
	{
		return new[] { Elements.HelpButton1, Elements.HelpButton2, Elements.HelpButton3, Elements.HelpButton4 };
	}

	private iGUISlidePanel[] Panels()
	{
		return new[] { Elements.HelpSlidePanel1, Elements.HelpSlidePanel2, Elements.HelpSlidePanel3, Elements.HelpSlidePanel4 };
	}

	/// <summary>
	/// Shows the category's slide panels from their first panel, and only its button as active.
	/// </summary>
	private void SelectCategory(int category, bool tapped)
	{
		iGUIToggleButton[] buttons = Buttons();
		iGUISlidePanel[] panels = Panels();
		iGUIElement[] markers = { Elements.HelpButtonMarker1, Elements.HelpButtonMarker2, Elements.HelpButtonMarker3, Elements.HelpButtonMarker4 };
		// The sound plays only for a tap on a category that is not already active; tapping the
		// current one again still resets it to its first panel below.
		if (tapped && !buttons[category - 1].Active)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].Active = i == category - 1;
			panels[i].enabled = i == category - 1;
			markers[i].enabled = i == category - 1;
		}
		Elements.HelpText.label.text = LookupHelpText(category, 0);
		panels[category - 1].setActivePanel(0);
	}

	/// <summary>
	/// A swipe left goes back one panel; anything else goes on to the next, from the last back to
	/// the first.
	/// </summary>
	private void ChangePanel(iGUISlidePanel slidePanel)
	{
		int newActivePanel = slidePanel.activePanel;
		if (GestureManager.gestureId == GestureManager.SwipeLeft)
		{
			newActivePanel--;
		}
		else
		{
			newActivePanel++;
			// Going forward wraps around: with 4 items, panel 3 goes to 4 and then back to 0.
			if (newActivePanel >= slidePanel.itemCount)
			{
				newActivePanel = 0;
			}
		}
		// Only a swipe left can go below zero, and going back does not wrap, so the clamp holds
		// panel 0 in place (0 becomes -1, which is clamped to 0).
		slidePanel.setActivePanel(Mathf.Clamp(newActivePanel, 0, slidePanel.itemCount - 1));
	}

	private string LookupHelpText(int category, int panelIndex)
	{
		return _localizationManager.Localize("HELPOVERLAY_PANEL_" + category + "_" + panelIndex);
	}

	/// <summary>
	/// Every close path (button, click catcher, scrim and back) ends here: the close sound plays,
	/// then Destroy runs.
	/// </summary>
	private void OnClose(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	public override void UIC_OnScrimClicked()
	{
		OnClose();
	}

	public override bool OnBackPressed()
	{
		OnClose();
		return true;
	}
}
