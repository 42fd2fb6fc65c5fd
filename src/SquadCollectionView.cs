using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

/// <summary>
/// The row of squad slot buttons over a squad screen, bound to the player's SquadCollectionDO:
/// one button a squad slot, made when it is bound; the selected squad's button is active, and the
/// slots beyond the unlocked ones show a lock. A click on an unlocked slot reports its index
/// through SquadButtonClicked, a click on a locked one SquadButtonLockedClicked.
/// </summary>
public class SquadCollectionView : MonoBehaviour
{
	private const string SLOT_BUTTON_NAME_FORMAT = "SquadSlotButton{0}";
	private const string SLOT_LOCK_NAME_FORMAT = "SquadSlotLock{0}";

	[SerializeField] private iGUIScrollView _scrollView;
	[SerializeField] private float _slotWidth = 80f;
	[SerializeField] private float _slotHeight = 80f;

	private readonly List<iGUIRadioButton> _slotButtons = new List<iGUIRadioButton>();
	private readonly List<iGUIImage> _slotLocks = new List<iGUIImage>();
	private SquadCollectionDO _squads;
	private bool _passive;

	public event Action<int> SquadButtonClicked;
	public event Action SquadButtonLockedClicked;

	/// <summary>
	/// A passive row takes no clicks.
	/// </summary>
	public bool Passive
	{
		get { return _passive; }
		set
		{
			_passive = value;
			foreach (iGUIRadioButton button in _slotButtons)
			{
				button.passive = value;
			}
		}
	}

	public void BindTo(SquadCollectionDO squads)
	{
		ClearBoundItem();
		_squads = squads;
		_squads.SelectedSquadChanged += Refresh;
		_squads.NumberOfSlotsChanged += OnNumberOfSlotsChanged;
		CreateSlotButtons(_squads.MaxSquadSlots);
		Refresh();
	}

	public void ClearBoundItem()
	{
		if (_squads == null)
		{
			return;
		}
		_squads.SelectedSquadChanged -= Refresh;
		_squads.NumberOfSlotsChanged -= OnNumberOfSlotsChanged;
		_squads = null;
	}

	public iGUIButton GetSquadSlotButtonAtIndex(int index)
	{
		if (index < 0 || index >= _slotButtons.Count)
		{
			return null;
		}
		return _slotButtons[index];
	}

	public void ScrollToSlot(int index)
	{
		if (_scrollView != null && index >= 0)
		{
			_scrollView.setHorizontalScrollPosition(index * _slotWidth);
		}
	}

	private void OnNumberOfSlotsChanged(int numberOfSlots, SquadCollectionDO.SlotUnlockMethodType unlockType)
	{
		Refresh();
	}

	private void CreateSlotButtons(int count)
	{
		for (int i = _slotButtons.Count; i < count; i++)
		{
			Rect position = new Rect(i * _slotWidth, 0f, _slotWidth, _slotHeight);
			iGUIRadioButton button = _scrollView.addElement<iGUIRadioButton>(position);
			button.name = string.Format(SLOT_BUTTON_NAME_FORMAT, i);
			button.label.text = (i + 1).ToString();
			button.userData = i;
			button.clickCallback += OnSlotClicked;
			button.passive = _passive;
			_slotButtons.Add(button);

			iGUIImage slotLock = _scrollView.addElement<iGUIImage>(position);
			slotLock.name = string.Format(SLOT_LOCK_NAME_FORMAT, i);
			slotLock.passive = true;
			_slotLocks.Add(slotLock);
		}
		iGUIRadioButton[] buttons = _slotButtons.ToArray();
		foreach (iGUIRadioButton button in buttons)
		{
			button.SetOtherButtons(buttons);
		}
	}

	private void Refresh()
	{
		if (_squads == null)
		{
			return;
		}
		for (int i = 0; i < _slotButtons.Count; i++)
		{
			_slotButtons[i].Active = i == _squads.CurrentSquadIndex;
			_slotLocks[i].setEnabled(i >= _squads.NumberOfUnlockedSquads);
		}
	}

	private void OnSlotClicked(iGUIElement caller)
	{
		int index = (int)caller.userData;
		if (_squads != null && index >= _squads.NumberOfUnlockedSquads)
		{
			// A locked slot does not stay selected.
			Refresh();
			if (SquadButtonLockedClicked != null)
			{
				SquadButtonLockedClicked();
			}
			return;
		}
		if (SquadButtonClicked != null)
		{
			SquadButtonClicked(index);
		}
	}

	private void OnDestroy()
	{
		ClearBoundItem();
	}
}
