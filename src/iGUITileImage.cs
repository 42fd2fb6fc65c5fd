using UnityEngine;
using iGUI;

//A custom element that tiles a texture within its bounds.
//Useful for the Contact Support popup's ModalContainer image.
//If this becomes useful all over, we can find some nice directory to put it in.
//For now, keeping it as a helper-class, so the global class namespace doesn't get unnecessarily polluted.
class iGuiTileImage : iGUICustomElement
{
    public Texture Image;

    //This determines whether we use width or height as our tiling axis.
    //Set this to false to determine tiles based on heigh.
    public bool UseHorizontalAxisForSizing = true;

    //These ratio's will be preserved in the final tiling grid.
    public float RatioOfTilingAxis = 1.0f;
    //Ratio of non-tiling axis isn't neccisary, however. 

    protected override void customDraw()
    {
        //get how many tiles we have to draw. This is not a simple division, since we can only have whole numbers.
        int numHorizontalTiles = 1;
        // The tile count along the tiling axis is ceil(1 / RatioOfTilingAxis). For example, 0.3
        // gives 4 tiles, each rect.width * 0.3 wide.
        int numVerticalTiles = 1;
        //We also can't just divide our rect height/width by our ratio percentage, since we need to preserve the original tile's shape (not stretch and squash it).
        //Thus, we need a width AND height variable for our single tile, along with knowing which axis we use to determine how to compute the width/height.
        float tileWidth, tileHeight;

        //Determine our ratio of tiling-axis and non-tiling axis quantities.
        if (UseHorizontalAxisForSizing)
        {
            numHorizontalTiles = Mathf.CeilToInt(1 / RatioOfTilingAxis);
            tileWidth = rect.width * RatioOfTilingAxis;
            // The tile height follows the texture's aspect ratio, so tiles keep the image's shape.
            // The last tiles can reach past the rect.
            tileHeight = tileWidth * ((float)Image.height / (float)Image.width);

            numVerticalTiles = Mathf.CeilToInt(rect.height / tileHeight);
        }
        else
        {
            //!UseHorizontalAxisForSizing
            numVerticalTiles = Mathf.CeilToInt(1 / RatioOfTilingAxis);
            tileHeight = rect.height * RatioOfTilingAxis;
            tileWidth = tileHeight * ((float)Image.width / (float)Image.height);

            numHorizontalTiles = Mathf.CeilToInt(rect.width / tileWidth);
        }

        for(int horizontalTile = 0; horizontalTile < numHorizontalTiles; ++horizontalTile)
        {
            for (int verticalTile = 0; verticalTile < numVerticalTiles; ++verticalTile)
            {
                //Draw!
                GUI.DrawTexture(new Rect(rect.x + horizontalTile * tileWidth, rect.y + verticalTile * tileHeight, tileWidth, tileHeight), Image);
            }
        }
    }
}
