/*
 * Shows one rune entry in a roster. SetData binds a RuneDO: it releases earlier texture handles,
 * then loads the rune icon into two images and the buff icon into a third. It also sets the button
 * callbacks, stores the UUID in userData and hides the selection image. SetTrayVisibility and
 * SetSlotVisibility switch between the icon container and the slot image. Awake routes clicks to
 * CallOnClick, which raises OnClickDown with the bound rune's UUID, until SetData replaces that
 * click handler.
 */
using iGUI;
using UnityEngine;
using System.Collections.Generic;

public class RuneRosterSmartElements : Elements {

	public iGUIContainer RuneRosterSmartContainer;
	public iGUIContainer RuneIconContainer;
	public iGUIImage FrameImage;
	public iGUIImage RuneImage;
	public iGUIButton RuneButton;
	public iGUILabel PotencyLabel;
	public iGUIImage SlotRuneImage;
	public iGUIImage BuffTypeImage;
	public iGuiNineSlice SelectionImage;

	private bool operationsScheduled = false;
	private bool inWorld = false;
	private bool selected = false;
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

	public RuneDO runeDO = null;

	/// <summary>
	/// Starts as an empty lambda, so raising it with no subscriber does nothing.
	/// </summary>
	public System.Action<string> OnClickDown = (rune)=>{};

	public void SetData(RuneDO rune, iGUIEventCallback clickedDownCallback, iGUIEventCallback mouseOverCallback, iGUIEventCallback mouseOutCallback)
	{
		// Releasing and clearing first means repeated SetData calls keep only the three handles of
		// the current rune.
		foreach (var handle in _textureHandles)
		{
			handle.Release();
		}

		_textureHandles.Clear();

		runeDO = rune;
		ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Icon, RuneImage, _textureHandles);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.Icon, SlotRuneImage, _textureHandles);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(rune.BuffTypeIcon, BuffTypeImage, _textureHandles);
		RuneRosterSmartContainer.setEnabled(true);
		// This replaces the CallOnClick handler that Awake set, so after SetData a click goes to
		// the supplied callback instead of OnClickDown.
		RuneButton.clickDownCallback = clickedDownCallback;
		RuneButton.mouseOverCallback = mouseOverCallback;
		RuneButton.mouseOutCallback = mouseOutCallback;
		// The UUID travels as userData, so one shared callback can tell which rune's button was
		// pressed.
		RuneButton.userData = rune.UUID;
		PotencyLabel.label.text = rune.BuffValueFormatted;
		SelectionImage.setEnabled (false);
	}

	/// <summary>
	/// Shows the icon container and hides the slot image; SetSlotVisibility does the reverse.
	/// </summary>
	public void SetTrayVisibility()
	{
		RuneIconContainer.setEnabled (true);
		SlotRuneImage.setEnabled (false);
	}

	public void SetSlotVisibility()
	{
		RuneIconContainer.setEnabled (false);
		SlotRuneImage.setEnabled (true);
	}

	private void Awake() {
		RuneButton.clickDownCallback = CallOnClick;
	}

	private void CallOnClick(iGUIElement caller)
	{
		OnClickDown(runeDO.UUID);
	}

}
