/*
 * Runs a window listing every consume unlock of a unit, with one pooled
 * ConsumeAspirationUnlockSmartElements row per level, a total XP label, and scrolling that follows
 * the next level to unlock. TryToPopulate builds the rows and does nothing until the unit, the
 * element pool and the unlock delegate are all set. The pool arrives asynchronously after Start,
 * and ConfigureWithDelegates does not populate, so the delegates must be set before
 * ConfigureWithUnit or before the pool callback. OnConsumeXPChanged pushes previewed XP to every
 * row and to the label, then scrolls smoothly unless the user has dragged the list since the last
 * Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConsumeAspirationWindowSmartElements : Elements {
	[HideInInspector]
	public iGUI.iGUIContainer      AspirationWindow;

	[HideInInspector]
	public iGUI.iGUIButton        AspirationCloseButton;

	[HideInInspector]
	public iGUI.iGUILabel         AspirationConsumeXPLabel;
	[HideInInspector]
	public iGUI.iGUILabel         AspirationXPAmountLabel;

	[HideInInspector]
	public iGUIListBoxExposedBeforeDraw    AspirationUnlockContainer;

	/// <summary>
	/// The bonus XP last written to the XP label, 0 when none is shown.
	/// </summary>
	public int AdditionalConsumeXPDisplayed { get; set; }

	/// <summary>
	/// Supplies the icon, localized name and type of the unlock for a given unit and consume level;
	/// the type output is ignored here.
	/// </summary>
	public delegate void GetUnlockIconAndTextDelegate(UnitDO unit, int consumeLevel, out Texture unlockIcon, out string unlockLocalizedName, out ConsumeUnlockType unlockType);

	private const string CONSUME_PROGRESS_UI_TITLE_LOC_STRING = "CONSUME_PROGRESS_UI_TITLE";
	private const string CONSUME_PROGRESS_UI_XP_VALUE_LOC_STRING = "CONSUME_PROGRESS_UI_XP_VALUE";
	private const string CONSUME_PROGRESS_UI_XP_VALUE_NEW_LOC_STRING = "CONSUME_PROGRESS_UI_XP_VALUE_NEW";

	private const string LIST_ELEMENT_SMART_OBJECT = "ConsumeAspirationUnlockSmart";
	private SmartObjectPool       _unlockSmartObjectPool;
	private UnitDO                _unit;
	private System.Action         _onWindowShown;
	private System.Action         _onWindowHidden;
	private GetUnlockIconAndTextDelegate _getUnlockIconAndText;
	
	/// <summary>
	/// Rows taken from the pool; Clear returns them to it.
	/// </summary>
	private List<ConsumeAspirationUnlockSmartElements> _unlockListElements = new List<ConsumeAspirationUnlockSmartElements>();

	private const float WINDOW_SCROLL_RATE = 300.0f;
	/// <summary>
	/// The entry a scroll is heading to, used to skip repeated requests for the same entry. It is
	/// cleared when a smooth scroll finishes or auto scrolling is stopped.
	/// </summary>
	private int? _scrollingToEntry;
	/// <summary>
	/// Set when the user drags the list and reset by Show, so manual scrolling is not overridden
	/// while the window stays open.
	/// </summary>
	private bool _disableAutoScrolling;

	// Menu Lifetime
	void Start()
	{
		_unit = null;
		_unlockSmartObjectPool = null;
		AspirationWindow.enabled = false;
		
		//set close Button clicklisteners
		AspirationCloseButton.clickUpCallback = OnCloseButtonClicked;

		AspirationConsumeXPLabel.label.text = LocalizationManager.Instance.Localize(CONSUME_PROGRESS_UI_TITLE_LOC_STRING);

		// The pool may be delivered later; when it arrives it is stored and population is retried.
		SmartObjectPool.GetOrCreateSmartObjectPool(LIST_ELEMENT_SMART_OBJECT, delegate (SmartObjectPool pool) { 
				_unlockSmartObjectPool = pool; 
				SmartObjectPoolReady(); 
			});

		AdditionalConsumeXPDisplayed = 0;
		AspirationUnlockContainer.OnDrag = OnListBoxDragged;
	}

	void OnDestroy()
	{
		// Stops any scroll coroutine and returns the rows to the pool before the component goes
		// away.
		StopWindowAutoScrolling();
		Clear();
	}
	
	private void SmartObjectPoolReady() 
	{
		TryToPopulate();
	}
	
	#region Configuration
	
	public void ConfigureWithDelegates(System.Action onWindowShown, System.Action onWindowHidden, GetUnlockIconAndTextDelegate getUnlockIconAndText)
	{
		_onWindowShown = onWindowShown;
		_onWindowHidden = onWindowHidden;
		_getUnlockIconAndText = getUnlockIconAndText;
	}

	public void ConfigureWithUnit(UnitDO myUnit)
	{
		_unit = myUnit;
		TryToPopulate();
	}
	
	#endregion

	#region Window Show/Hide
	public bool IsVisible()
	{
		return AspirationWindow.enabled;
	}
	
	public void Show()
	{
		// Show and Hide act only on a change of state, so the shown and hidden callbacks fire once
		// per transition.
		if(AspirationWindow.enabled)
		{
			return;
		}
		AspirationWindow.enabled = true;
		if (_onWindowShown != null) 
		{
			_onWindowShown();
		}
		_disableAutoScrolling = false;
	}
	
	public void Hide()
	{
		if (!AspirationWindow.enabled)
		{
			return;
		}

		// The scroll coroutine is stopped and the list unlocked before hiding.
		StopWindowAutoScrolling();
		AspirationWindow.enabled = false;
		if (_onWindowHidden != null) 
		{
			_onWindowHidden();
		}
	}
	
	public void ScrollToCurrentLevel()
	{
		// Jumps straight to the entry one below the unit's consume level.
		ScrollWindowToEntry(_unit.ConsumeLevel - 1, false);
	}
	
	#endregion
	
	// Callbacks
	private void OnCloseButtonClicked(iGUI.iGUIElement caller = null)
	{
		Hide();
	}
	
	private void Clear()
	{
		// Rows only come from the pool, so with no pool there is nothing to return.
		if(_unlockSmartObjectPool == null)
			return;
		
		foreach(ConsumeAspirationUnlockSmartElements element in _unlockListElements)
		{
			_unlockSmartObjectPool.CleanElement(element.gameObject);
		}
		_unlockListElements.Clear();
	}
	
	// This will populate the unlock list from the smart object pool using the unit.
	private void TryToPopulate()
	{
		if(_unit == null || _unlockSmartObjectPool == null || _getUnlockIconAndText == null)
		{
			return;
		}
		
		Clear();

		var consumeProgressionTable = _unit.UnitDef.ConsumeProgressionTable;
		var consumeXpTable = _unit.UnitDef.ConsumeLevelTable;

		// Levels are checked from 1 for as long as the progression table reports an unlock. The
		// row for level L uses the XP needed for level L + 1 as its threshold.
		int levelToCheck = 1;
		int levelWeExpectToUnlock = 0;

		ConsumeUnlockType unlockType = consumeProgressionTable.getNextUnlockType(levelToCheck);
		while (unlockType != ConsumeUnlockType.NONE)
		{
			GameObject elementGameObject = _unlockSmartObjectPool.GetElement();
			ConsumeAspirationUnlockSmartElements element = SmartObjectUtil.PushListItemWithAllocatedElement<
				ConsumeAspirationUnlockSmartElements>(
				AspirationUnlockContainer,
				elementGameObject);
			_unlockListElements.Add(element);

			int xpForUnlockLevel = consumeXpTable.GetXpForLevel(levelToCheck + 1);

			ConsumeUnlockType notUsed = ConsumeUnlockType.NONE;
			Texture unlockTexture = null;
			string unlockName = null;
			_getUnlockIconAndText(_unit, levelToCheck, out unlockTexture, out unlockName, out notUsed);

			element.Configure(unlockTexture, unlockName, xpForUnlockLevel, _unit.ConsumeXP);

			// The expected level is the first whose threshold is above the unit's XP. For
			// thresholds 100, 250 and 500 at levels 1 to 3 and 300 XP, it is level 3. If every
			// threshold is reached, the table's max level is used.
			if (levelWeExpectToUnlock == 0 && xpForUnlockLevel > _unit.ConsumeXP)
			{
				levelWeExpectToUnlock = levelToCheck;
			}

			++levelToCheck;
			unlockType = consumeProgressionTable.getNextUnlockType(levelToCheck);
		}

		if (levelWeExpectToUnlock == 0)
		{
			levelWeExpectToUnlock = consumeXpTable.MaxLevel;
		}

		// The first placement is an instant jump, not a smooth scroll.
		ScrollWindowToEntry(levelWeExpectToUnlock, false);
		AspirationWindow.refreshRect();

		// Init the labels that change when we up the consume XP for a unit
		UpdateXPAmountLabel(_unit.ConsumeXP);
	}

	private int DetermineNextLevelToUnlock()
	{
		return DetermineNextLevelToUnlockForXP(_unit.ConsumeXP);
	}

	/// <summary>
	/// Repeats the threshold search of TryToPopulate for any XP value without touching the rows.
	/// </summary>
	private int DetermineNextLevelToUnlockForXP(float xp)
	{
		var consumeProgressionTable = _unit.UnitDef.ConsumeProgressionTable;
		var consumeXpTable = _unit.UnitDef.ConsumeLevelTable;

		int levelToCheck = 1;
		int levelWeExpectToUnlock = 0;

		ConsumeUnlockType unlockType = consumeProgressionTable.getNextUnlockType(levelToCheck);
		while (unlockType != ConsumeUnlockType.NONE)
		{
			int xpForUnlockLevel = consumeXpTable.GetXpForLevel(levelToCheck + 1);

			if (levelWeExpectToUnlock == 0 && xpForUnlockLevel > xp)
			{
				levelWeExpectToUnlock = levelToCheck;
			}

			++levelToCheck;
			unlockType = consumeProgressionTable.getNextUnlockType(levelToCheck);
		}

		if (levelWeExpectToUnlock == 0)
		{
			levelWeExpectToUnlock = consumeXpTable.MaxLevel;
		}

		return levelWeExpectToUnlock;
	}

	public void OnConsumeXPChanged(int currentConsumeXP, int unitsRealConsumeXP)
	{  
		// The smaller of the two values becomes the base and the difference becomes the additional
		// amount, so the additional amount is never negative. 300 and 200 give 200 plus 100; 150
		// and 200 give 150 plus 50.
		int additionalConsumeXP = 0;

		// can't show negative numbers, so we have to adjust it for the lock boundaries
		if (currentConsumeXP > unitsRealConsumeXP)
		{
			additionalConsumeXP = currentConsumeXP - unitsRealConsumeXP;
		}
		else
		{
			additionalConsumeXP = unitsRealConsumeXP - currentConsumeXP;
			unitsRealConsumeXP = currentConsumeXP;
		}

		foreach(ConsumeAspirationUnlockSmartElements element in _unlockListElements)
		{
			element.OnConsumeXPChanged(unitsRealConsumeXP, additionalConsumeXP);
		}

		UpdateXPAmountLabel(unitsRealConsumeXP, additionalConsumeXP);

		// Whenever we get new XP, lets re-scroll to exactly where it should be - if we're not manually scrolling
		ScrollWindowToEntry(DetermineNextLevelToUnlockForXP(unitsRealConsumeXP), true);
	}

	private void UpdateXPAmountLabel(int unitsConsumeXP, int additionalConsumeXP = 0)
	{
		// With no bonus, the plain XP string is used. Otherwise the bonus is passed as "(+N)" to
		// the second localized format, so 200 and 50 give 200 with "(+50)".
		if (additionalConsumeXP == 0)
		{
			AspirationXPAmountLabel.label.text = LocalizationManager.Instance.LocalizeAndFormat(CONSUME_PROGRESS_UI_XP_VALUE_LOC_STRING, unitsConsumeXP);
		}
		else
		{
			AspirationXPAmountLabel.label.text = LocalizationManager.Instance.LocalizeAndFormat(CONSUME_PROGRESS_UI_XP_VALUE_NEW_LOC_STRING, unitsConsumeXP, "(+" + additionalConsumeXP + ")");
		}
		AdditionalConsumeXPDisplayed = additionalConsumeXP;
	}

	private void ScrollWindowToEntry(int entry, bool smoothlyScroll)
	{
		// A request is dropped if it repeats the current target or if the user has dragged the
		// list. An instant jump leaves the target set, so that same entry is ignored until auto
		// scrolling is stopped or a smooth scroll finishes.
		if (_scrollingToEntry.HasValue && _scrollingToEntry.Value == entry)
		{
			return;
		}

		if (_disableAutoScrolling)
		{
			return;
		}

		_scrollingToEntry = entry;

		// The rect is refreshed before the scroll area is read, so the height reflects the current
		// rows.
		AspirationUnlockContainer.refreshRect();
		Rect scrollArea = AspirationUnlockContainer.GetScrollArea();
		
		var consumeXpTable = _unit.UnitDef.ConsumeLevelTable;
		int lockLevel = consumeXpTable.MaxLevel;
		
		// The entry's share of the max level is mapped onto the scroll height, then shifted up by
		// half the visible height to centre it. With height 1000, entry 3, max level 10 and a view
		// 200 high, this gives 300 - 100 = 200, which is then clamped between 0 and the scroll
		// height.
		float snapValue = scrollArea.height * ((float)entry / (float)lockLevel) - (AspirationUnlockContainer.getAbsoluteRectNonScaled().height / 2.0f);
		snapValue = Mathf.Clamp(snapValue, 0, scrollArea.height);

		if (smoothlyScroll)
		{
			ScrollWindowToPosition(snapValue);
		}
		else
		{
			AspirationUnlockContainer.setVerticalScrollPosition(snapValue);
		}
	}

	private void ScrollWindowToPosition(float position)
	{
		StopWindowAutoScrolling();
		StartCoroutine(ScrollWindowToPositionCoroutine(position));
	}

	private void StopWindowAutoScrolling()
	{
		// This stops every coroutine on this component, not only the scroll.
		StopAllCoroutines();
		AspirationUnlockContainer.isLocked = false;
		_scrollingToEntry = null;
	}

	private IEnumerator ScrollWindowToPositionCoroutine(float position)
	{
		// The container stays locked while the coroutine moves it, and is unlocked when the
		// position is reached or auto scrolling is stopped.
		AspirationUnlockContainer.isLocked = true;

		while (AspirationUnlockContainer.getVerticalScrollPosition() != position)
		{
			// The list moves WINDOW_SCROLL_RATE units per second toward the target and is clamped
			// at it, so the loop ends on exact equality. From 0 to 200 at 0.02 s per frame, that
			// is 6 per frame for about 34 frames.
			float movementAmount = WINDOW_SCROLL_RATE * Time.deltaTime;
			float newScrollLocation = AspirationUnlockContainer.getVerticalScrollPosition();
			if (newScrollLocation < position)
			{
				newScrollLocation += movementAmount;
				if (newScrollLocation > position)
				{
					newScrollLocation = position;
				}

			}
			else
			{
				newScrollLocation -= movementAmount;
				if (newScrollLocation < position)
				{
					newScrollLocation = position;
				}
			}
			Vector2 scrollLocation = new Vector2(0, newScrollLocation);
			AspirationUnlockContainer.setScrollPosition(scrollLocation);
			yield return null;
		}
		
		AspirationUnlockContainer.isLocked = false;
		_scrollingToEntry = null;
	}

	private void OnListBoxDragged()
	{
		// if you drag the window yourself, we don't have to scroll to our location anymore if we gain more xp
		_disableAutoScrolling = true;
	}
}
