using System.Collections.Generic;
using UnityEngine;
using iGUI;

/// <summary>
/// Used to position toggleable buttons in a grid-like manner.
/// It will only reposition enabled buttons and it will wrap automatically to the next row after hitting the max # of columns.
/// This is similar to how iGUIGrid works, but iGUIGrid handles specific spacing cases that we don't want to add here unless absolutely necessary.
/// </summary>
public class SimpleIGUIButtonGridLayout : MonoBehaviour, ILoggable
{
    public int maxRows;
    public bool reposition = false;
    public Vector2 distance = Vector2.zero;
    private List<iGUIContainer> elements;

    private void Awake()
    {
        this.PopulateAndRepositionElementList();
    }

    public void PopulateAndRepositionElementList()
    {
        // Includes inactive children, so buttons that are enabled later still get a place in the
        // list.
        this.elements = new List<iGUIContainer>(this.gameObject.GetComponentsInChildren<iGUIContainer>(true));
        iGUIContainer aspectRatioContainer = this.elements.Find(x => x.name == "AspectRatioContainer");

        //We don't want to include this parent container. 
        if (aspectRatioContainer != null)
        {
            // Remove the parent container from the list
            this.elements.Remove(aspectRatioContainer);
        }

        this.Reposition();
    }

    /// <summary>
    /// Returns the bottom edge of the last container placed, or 0 when none is placed. Disabled
    /// buttons do not use up an index.
    /// </summary>
    public float Reposition()
    {
        int i = 0;
        float furthestYPosition = 0;
        for (int j = 0; j < this.elements.Count; j++)
        {
            iGUIContainer container = this.elements[j];

            // Only reposition enabled buttons.
            iGUIButton button = container.GetComponentInChildren<iGUIButton>();
            if (button != null)
            {
                if (button.enabled == false)
                {
                    continue;
                }
            }
            else
            {
                // A container without a button is still placed, so one bad entry does not break
                // the layout.
                this.LogWarning(string.Format("iGUIElement {0} is not set up correctly and should contain a iGUIButton element as a child.", container.gameObject.name));
            }

            if (this.distance.x > 0)
            {
                // Integer division: with maxRows 3, indices 0 to 2 share step 0 and 3 to 5 share
                // step 1. A maxRows of 0 throws DivideByZeroException.
                container.positionAndSize.x = (i / this.maxRows) * this.distance.x;
            }
            if (this.distance.y > 0)
            {
                container.positionAndSize.y = (i % this.maxRows) * this.distance.y;
            }
            container.refreshRect();
            furthestYPosition = container.rect.y + container.rect.height;
            i++;
        }
        return furthestYPosition;
    }

    private void Update()
    { 
        if (this.reposition)
        {
            this.reposition = false;
            this.PopulateAndRepositionElementList();
        }
    }
}
