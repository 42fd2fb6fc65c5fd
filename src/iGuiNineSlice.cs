using UnityEngine;
using iGUI;

/// <summary>
/// Draws Image stretched as nine slices: the corners stay fixed, and the edges and center stretch
/// to fill the rect.
/// </summary>
public class iGuiNineSlice : iGUICustomElement
{
    public Texture Image;
    public RectOffset Border;

    private Rect positionRect;
    private Rect textureCoordinates;

    private Texture2D lineTexture;
    private readonly float[] xPositions = new float[4];
    private readonly float[] yPositions = new float[4];

    private readonly float[] xCoordinates = new float[4];
    private readonly float[] yCoordinates = new float[4];

    public float HorizontalEdgePercentage;
    public float VerticalEdgePercentage;

    public float LeftEdgePercentage;
    public float RightEdgePercentage;
    public float TopEdgePercentage;
    public float BottomEdgePercentage;


    protected override void customDraw()
    {
        if (Image != null)
        {
            RefreshPoints();
            DrawSlices();
        }
    }

    private void RefreshPoints()
    {
        // Clamp needed offset values to the max allowable inside the element (so they can't be farther than the dimensions of the rect)
        float clampedTop = Mathf.Max(0, Mathf.Min((int)rect.height, Border.top));
        float clampedBottom = Mathf.Max(0, Mathf.Min((int)rect.height, Border.bottom));
        float clampedLeft = Mathf.Max(0, Mathf.Min((int)rect.width, Border.left));
        float clampedRight = Mathf.Max(0, Mathf.Min((int)rect.width, Border.right));

        float borderTop = clampedTop;
        float borderBottom = clampedBottom;
        float borderLeft = clampedLeft;
        float borderRight = clampedRight;

        bool horizontal = HorizontalEdgePercentage > 0;
        bool vertical = VerticalEdgePercentage > 0;

        // The default of using explicit border lengths is overridable by using the following
        // 'percentage-of-element-dimension' arguments that compute lengths relative to the element sizes

        // If this block is used, we want a uniform, consistent border length controlled by HorizontalEdgePercentage but
        // When the screen dimensions change, we want to layout to adapt, so we keep a uniform look

        // We can decide just to make the border lengths flexible and relative to a desired aspect-ratio-independent proportion of width or height of the element
        // The contents stretch with the box, then
        if (horizontal)
        {
            borderLeft = rect.width * HorizontalEdgePercentage;
            borderRight = rect.width * HorizontalEdgePercentage;

            // do specify a uniform vertical border size, but only if the vertical isn't directly specified too
            if (!vertical)
            {
                // Simplifies to rect.width * HorizontalEdgePercentage, so the top and bottom
                // borders match the side borders in pixels.
                borderTop = rect.height * HorizontalEdgePercentage * (rect.width / rect.height);
                borderBottom = rect.height * HorizontalEdgePercentage * (rect.width / rect.height);
            }
        }

        // This block is the converse of what we do above when the horizontal is specified
        // We want a consistent border length controlled by VerticalEdgePercentage that scales with the dimensions
        // of the element (and of the screen by proxy)

        // The borders dynamically scale size with their contents, but those contents are prescribed to fill a consistent amount
        // of vertical space of the element's geometric real estate
        if (vertical)
        {
            borderTop = rect.height * VerticalEdgePercentage;
            borderBottom = rect.height * VerticalEdgePercentage;

            // do specify a uniform horizontal border size, but only if the horizontal isn't directly specified too
            if (!horizontal)
            {
                // Simplifies to rect.height * VerticalEdgePercentage, matching the top and bottom
                // borders in pixels.
                borderLeft = rect.width * VerticalEdgePercentage * (rect.height / rect.width);
                borderRight = rect.width * VerticalEdgePercentage * (rect.height / rect.width);
            }
        }


        // You could use these to fine tune the vertical and horizontal sub-boundaries in the event that you don't want the border sizes to be the same
        // Use Vert for the amount of space at the top and bottom of an element (or sub-element) and Horiz for the space on
        // the left and right. Proceed by setting whichever one's size you want to be independent of the full border size
        borderTop = (TopEdgePercentage > 0) ? rect.height * TopEdgePercentage : borderTop;
        borderBottom = (BottomEdgePercentage > 0) ? rect.height * BottomEdgePercentage : borderBottom;

        borderLeft = (LeftEdgePercentage > 0) ? rect.width * LeftEdgePercentage : borderLeft;
        borderRight = (RightEdgePercentage > 0) ? rect.width * RightEdgePercentage : borderRight;

        float textureWidthInv = 1.0f / Image.width;
        float textureHeightInv = 1.0f / Image.height;

        xPositions[0] = rect.x;
        xPositions[1] = rect.x + borderLeft;
        xPositions[2] = rect.xMax - borderRight;
        xPositions[3] = rect.xMax;

        yPositions[0] = rect.y;
        yPositions[1] = rect.y + borderTop;
        yPositions[2] = rect.yMax - borderBottom;
        yPositions[3] = rect.yMax;

        xCoordinates[0] = 0.0f;
        xCoordinates[1] = clampedLeft * textureWidthInv;
        xCoordinates[2] = 1.0f - (clampedRight * textureWidthInv);
        xCoordinates[3] = 1.0f;

        // Texture v runs bottom to top, so index 0 is the top edge at 1.0. DrawSlice flips yMin
        // and yMax to match.
        yCoordinates[0] = 1.0f;
        yCoordinates[1] = 1.0f - (clampedTop * textureHeightInv);
        yCoordinates[2] = clampedBottom * textureHeightInv;
        yCoordinates[3] = 0.0f;
    }

    private void DrawSlices()
    {
        // Whether a slice is drawn depends on the pixel Border values, even when the percentages
        // changed the on-screen sizes.
        bool widthLeft = (Border.left > 0);
        bool widthCenter = (rect.width - Border.left - Border.right) > 0;
        bool widthRight = (Border.right > 0);

        if (Border.top > 0)
        {
            if (widthLeft)
            {
                DrawSlice(0, 0);
            }

            if (widthCenter)
            {
                DrawSlice(1, 0);
            }

            if (widthRight)
            {
                DrawSlice(2, 0);
            }
        }

        if ((rect.height - Border.top - Border.bottom) > 0)
        {
            if (widthLeft)
            {
                DrawSlice(0, 1);
            }

            if (widthCenter)
            {
                DrawSlice(1, 1);
            }

            if (widthRight)
            {
                DrawSlice(2, 1);
            }
        }

        if (Border.bottom > 0)
        {
            if (widthLeft)
            {
                DrawSlice(0, 2);
            }

            if (widthCenter)
            {
                DrawSlice(1, 2);
            }

            if (widthRight)
            {
                DrawSlice(2, 2);
            }
        }
    }

    private void DrawSlice(int xStartIndex, int yStartIndex)
    {
        // positionRect and textureCoordinates are reused fields; every edge is set each call, so
        // no old values are left over.
        positionRect.xMin = xPositions[xStartIndex];
        positionRect.yMin = yPositions[yStartIndex];
        positionRect.xMax = xPositions[xStartIndex + 1];
        positionRect.yMax = yPositions[yStartIndex + 1];

        textureCoordinates.xMin = xCoordinates[xStartIndex];
        textureCoordinates.yMax = yCoordinates[yStartIndex];
        textureCoordinates.xMax = xCoordinates[xStartIndex + 1];
        textureCoordinates.yMin = yCoordinates[yStartIndex + 1];

        GUI.DrawTextureWithTexCoords(positionRect, Image, textureCoordinates);
    }
}
