using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// Lays out the enabled items of containerElement left to right, left to right with wrapping, or
/// top to bottom. The cell size is taken from each item's rect.
/// </summary>
public class iGUIGrid : MonoBehaviour, ILoggable
{
	[HideInInspector]
	public int amountPerRow;
	
	// Container
	public iGUIElement containerElement;
	private List<iGUIElement> elements;

	// Pack List Box
	public iGUIListBox packListBox;
	
	// Reposition
	public void Reposition(string direction)
	{
		// Set layout items
		this.elements = new List<iGUIElement>(this.containerElement.items);

		// Set reposition type and resulting width and height
		this.elements = this.elements.FindAll(x => x.enabled == true);
		if(direction == "LeftToRight")
		{
			this.LeftToRight();
		}
		else if(direction == "LeftToRightAndWrap")
		{
			this.LeftToRightAndWrap();
		}
		else if(direction == "TopToBottom")
		{
			this.TopToBottom();
		}
		this.containerElement.refreshRect();
	}
	
	// Left to Right
	private void LeftToRight()
	{
		for (int i=0; i < this.elements.Count; i++)
		{
			iGUIContainer element = this.elements[i].GetComponent<iGUIContainer>();
			
			// If there are less than 3 icons, make these ickle positions
			// Unlike the other case, this real example is asymmetrical because it's only positioned on one horizontal
			// slide.
			if(this.elements.Count < 3)
			{
				if(i == 0)
				{
					element.positionAndSize.x = 0.43f * element.rect.width;
				}
				else
				{
					element.positionAndSize.x = 1.63f * element.rect.width;
				}
				// i / amountPerRow is integer division, so Floor has no effect here. An
				// amountPerRow of 0 throws DivideByZeroException.
				element.positionAndSize.y = Mathf.Floor(i / this.amountPerRow) * element.rect.height;
			}
			// Else, make it scroll when beyond width
			else
			{
				this.packListBox.direction = iGUIListDirection.horizontal;
				break;
			}
		}
	}
	// Left to Right and Wrap
	private void LeftToRightAndWrap()
	{
		for (int i=0; i < this.elements.Count; i++)
		{
			iGUIContainer element = this.elements[i].GetComponent<iGUIContainer>();

			// Column is i % amountPerRow, row is i / amountPerRow, with a small offset of
			// width/27. For example, with 4 per row, item 5 goes to column 1, row 1.
			element.positionAndSize.x = i % this.amountPerRow * element.rect.width + element.rect.width / 27f;
			element.positionAndSize.y = Mathf.Floor(i / this.amountPerRow) * element.rect.height;
		}
	}
	
	// Top to Bottom
	private void TopToBottom()
	{
		for (int i=0; i < this.elements.Count; i++)
		{
			iGUIContainer element = this.elements[i].GetComponent<iGUIContainer>();
			// Fills columns top to bottom: with 3 per column, item 4 goes to row 1, column 1.
			element.positionAndSize.y = i % this.amountPerRow * element.rect.height;
			element.positionAndSize.x = Mathf.Floor(i / this.amountPerRow) * element.rect.width;
		}
	}
}
