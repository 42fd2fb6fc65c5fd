/*
 * Turns a single press into a press and release pair. HandlePress marks the node pressed and fires
 * NodePressed; Update then checks each frame and fires NodeReleased once no touch or left mouse
 * button is held. Both callbacks are optional, receive this handler, and can read the node's data
 * from Domain.
 */
using System;
using UnityEngine;
public class NodeInputHandler : MonoBehaviour
{
	public Texture2D progressBarCompleteTexture;
	public Texture2D progressBarIncompleteTexture;
	
	private Action<NodeInputHandler> nodePressedCallback;
	private Action<NodeInputHandler> nodeReleasedCallback;
	
	private bool isPressed;
	
	public IQuestMapNodeDO Domain { get; set; }
	
	//must assign to delegates in update scene
	public Action<NodeInputHandler> NodePressed
	{
		get {return nodePressedCallback;}
		set {nodePressedCallback = value;}
	}
	public Action<NodeInputHandler> NodeReleased
	{
		get {return nodeReleasedCallback;}
		set {nodeReleasedCallback = value;}
	}
	
	public void HandlePress()
	{
		isPressed = true;
		if (NodePressed != null)
		{
			NodePressed(this);
		}
	}
	
	public void Update()
	{
		if (isPressed)
		{
			// Input only counts as held while no GUI control owns the hot control, so a GUI grab
			// also ends the press.
			bool isInputDown = (Input.touchCount > 0 || Input.GetMouseButton(0)) && ( UnityEngine.GUIUtility.hotControl == 0 );
			if (!isInputDown)
			{	// fire the event
				isPressed = false;
				if (NodeReleased != null)
				{
					NodeReleased(this);
				}
			}
		}
	}
}
