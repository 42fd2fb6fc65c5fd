/// <summary>
/// A featured banner of the news feed (FeaturedNewsSmart): the same elements and behaviour as a
/// news feed row, in the banner's prefab.
/// </summary>
public class FeaturedNewsSmartElements : NewsFeedItemSmartElements
{
}
