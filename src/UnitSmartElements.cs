using System;
using UnityEngine;
using iGUI;

/// <summary>
/// One unit portrait of a roster list (prefab ui.UnitSmart). The screen that shows it sets the
/// unit's id and its flags; a press on the portrait reports the unit's id through OnClickDown, and
/// the pointer moving over or out of it through OnMouseOver and OnMouseOut.
/// </summary>
public class UnitSmartElements : Elements
{
	public iGUIContainer UnitSmart;
	public iGUIButton UnitButton;
	public iGUIImage UnitImage;
	public iGUIImage InSquadImage;
	public iGUIImage SelectedImage;
	public iGUIImage InWorldImage;
	public iGUIImage FortifiedImage;
	public iGUIImage UnitPromoteIcon;
	public iGUIImage CritImage;
	public iGUIContainer LevelContainer;
	public iGUILabel UnitLevelLabel;
	public iGUIContainer ProgressBarContainer;
	public iGUICGProgressBar ProgressBar;
	public iGUIProgressBar UnitProgressBar;
	public Texture2D BlueProgressBarTexture;
	public Texture2D GrayProgressBarTexture;

	[NonSerialized]
	public string UnitId;
	[NonSerialized]
	public iGUIRoot RelevantRoot;
	/// <summary>
	/// False once the unit no longer fits the screen's current filter.
	/// </summary>
	[NonSerialized]
	public bool ValidForView = true;
	/// <summary>
	/// The unit stands in the squad shown on the screen.
	/// </summary>
	[NonSerialized]
	public bool SquadElement;

	public Action<string> OnClickDown;
	public Action<string> OnMouseOver;
	public Action<string> OnMouseOut;

	private bool _selected;
	private bool _inWorld;
	private bool _fortified;

	/// <summary>
	/// The portrait is the one picked up or tapped last.
	/// </summary>
	public bool Selected
	{
		get { return _selected; }
		set
		{
			_selected = value;
			SelectedImage.setEnabled(value);
		}
	}

	/// <summary>
	/// The unit has been placed in the scene; its portrait dims.
	/// </summary>
	public bool InWorld
	{
		get { return _inWorld; }
		set
		{
			_inWorld = value;
			InWorldImage.setEnabled(value);
		}
	}

	public bool Fortified
	{
		get { return _fortified; }
		set
		{
			_fortified = value;
			FortifiedImage.setEnabled(value);
		}
	}

	private void Awake()
	{
		UnitButton.clickDownCallback = element => Report(OnClickDown);
		UnitButton.mouseOverCallback = element => Report(OnMouseOver);
		UnitButton.mouseOutCallback = element => Report(OnMouseOut);
	}

	public override void Shutdown()
	{
		OnClickDown = null;
		OnMouseOver = null;
		OnMouseOut = null;
		UnitId = null;
		Selected = false;
		InWorld = false;
		ValidForView = true;
		base.Shutdown();
	}

	private void Report(Action<string> callback)
	{
		if (callback != null)
		{
			callback(UnitId);
		}
	}

	public void UseBlueProgressBar()
	{
		ProgressBar.image = BlueProgressBarTexture;
	}

	public void UseGrayProgressBar()
	{
		ProgressBar.image = GrayProgressBarTexture;
	}

	public void SetProgressBarValue(float min, float max, float value)
	{
		ProgressBar.SetProgress(min, max, value);
	}
}
