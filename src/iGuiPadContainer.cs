using UnityEngine;
using iGUI;

/// <summary>
/// Shrinks itself once, centered, to leave padding as a fraction of its size. HasBeenInitialized
/// must be cleared for it to recompute.
/// </summary>
public class iGuiPadContainer : iGUICustomContainer
{
    public float HorizontalEdgePercentage;
    public float VerticalEdgePercentage;
    [HideInInspector]
    public bool HasBeenInitialized;

    protected override void beforeDrawItems()
    {
        if (!HasBeenInitialized)
        {
            bool horizontal = HorizontalEdgePercentage > 0;
            bool vertical = VerticalEdgePercentage > 0;

            //These will end up being the new rect size, in percent.
            float width = 1.0f;
            float height = 1.0f;

            //here, we apply a role like in the iGUINineSlice, but instead of pushing borders apart, we incrementally
            //add padding by decreasing the bounds of the rect.
            //On #2 of using the vert AND horiz case, this is where we could add the option to force either a vert or horiz ratio. 
            //The only implementation will be all or nothing, not a per element basis, since the children will be clipped by the parent
            //rect bounds. 
            if (horizontal)
            {
                // Padding on each side. For example, 0.1 leaves a width of 0.8.
                width = 1.0f - (HorizontalEdgePercentage * 2);

                if (!vertical)
                {
                    // Converts horizontal padding into the same pixel amount vertically. For
                    // example, 0.1 on a 400x200 base gives a height of 1 - 0.1*2*2 = 0.6.
                    height = 1.0f - (HorizontalEdgePercentage * (baseRect.width / baseRect.height) * 2);
                }
            }

            if (vertical)
            {
                height = 1.0f - (VerticalEdgePercentage * 2);

                if (!horizontal)
                {
                    width = 1.0f - (VerticalEdgePercentage * (baseRect.height / baseRect.width) * 2);
                }
            }

            // Position 0.5, 0.5 is used with the reduced size to center the container.
            setPositionAndSize(new Rect(0.5f, 0.5f, width, height));
            HasBeenInitialized = true;
        }
    }
}
