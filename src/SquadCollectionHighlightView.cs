/*
 * Highlights one squad slot at a time by tweening that slot's radio button background from its
 * current color to a highlight color, then pulsing it between the highlight color and white.
 * Turning a highlight off tweens the button back to white and, once that tween completes, disables
 * the slot's image. The image and button arrays are parallel and share the slot index.
 * _highlightedIndex is -1 when no slot is highlighted.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class SquadCollectionHighlightView : MonoBehaviour {

	[SerializeField] private iGUIImage[] _highlights;

	/// <summary>
	/// Holds the slot being faded out, because HandleFadeOutDone runs after _highlightedIndex has
	/// been cleared or reassigned to a new slot.
	/// </summary>
	private int _indexTurningOff = 0;
	[SerializeField] private iGUIRadioButton[] _hilightButtons;
	[SerializeField] private float _pulseBottomValue = 0.1f; 
	[SerializeField] private float _pulseTopValue = 0.5f;
	[SerializeField] private float _pulseTime = .5f;
	[SerializeField] private float _fadeSpeed = 0.75f;

	[SerializeField] private int _highlightedIndex = -1;
	[SerializeField] private Color _highlightColor = Color.red;

	private void Awake()
	{
		foreach(iGUIImage img in _highlights)
		{
			img.setEnabled(false);
			img.setOpacity(0.0f);
		}
		foreach(iGUIRadioButton button in _hilightButtons)
		{
			button.setColor(Color.white);
		}
	}
	
	public void TurnOffHighlight()
	{
		// -1 means no slot is highlighted, so there is nothing to fade out.
		if(_highlightedIndex == -1)
			return;
		
		
		iGUIImage img = _highlights[_highlightedIndex];
		img.setEnabled(true);
		
		iGUIRadioButton button = _hilightButtons[_highlightedIndex];
		
		_indexTurningOff = _highlightedIndex;
		_highlightedIndex = -1;
		
		// Stops any running pulse or fade on this button so the new fade-out does not compete with
		// it.
		iTweeniGUI.Stop(button.gameObject);
		iTweeniGUI.ValueTo(button.gameObject, new System.Collections.Hashtable(){
			{"from", img.backgroundColor},
			{"to", Color.white},
			{"oncomplete", "HandleFadeOutDone"},
			{"oncompletetarget", gameObject},
			{"onupdate", "setBackgroundColor"},
			{"speed", _fadeSpeed},
		});
	}
	
	public void HighlightSquadSlot(iGUIButton squadSlotButton, int index)
	{
		if(squadSlotButton == null)
			return;

		// Clears the previous slot first, so at most one slot is ever highlighted.
		TurnOffHighlight();
		
		_highlightedIndex = index;
		iGUIRadioButton button = _hilightButtons[_highlightedIndex];
		
		
		iTweeniGUI.Stop(button.gameObject);
		iTweeniGUI.ValueTo(button.gameObject, new System.Collections.Hashtable(){
			{"from", button.backgroundColor},
			{"to", _highlightColor},
			{"oncomplete", "HandleFadeInDone"},
			{"oncompletetarget", gameObject},
			{"onupdate", "setBackgroundColor"},
			{"speed", _fadeSpeed},
		});
		
	}
	
	public int HighlightedIndex{get{ return _highlightedIndex;}}
	
	private void HandleFadeInDone()
	{
		// The ping-pong loop repeats until a later Stop call from TurnOffHighlight or
		// HighlightSquadSlot ends it.
		iTweeniGUI.ValueTo(_hilightButtons[_highlightedIndex].gameObject, new System.Collections.Hashtable(){
			{"from", _highlightColor},
			{"to", Color.white},
			{"looptype",iTweeniGUI.LoopType.pingPong},
			{"time",_pulseTime},
			{"onupdate", "setBackgroundColor"},
			
		});
	}
	
	private void HandleFadeOutDone()
	{
		_highlights[_indexTurningOff].setEnabled(false);
		_hilightButtons[_indexTurningOff].setBackgroundColor(Color.white);
	}
}
