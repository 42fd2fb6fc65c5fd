/// <summary>
/// Picks an icon by rarity: type 0 reads id as a unit rarity, any other type as a rune rarity.
/// </summary>
public class RewardPreviewInfo
{   
    public int type;
    public int id;

    public string GetIcon() 
    {
        if (this.type == 0)
        {
            return RarityUtils.ToUnitIcon((RarityEnum)id);
        }
        else
        {
            return RarityUtils.ToRuneIcon((RarityEnum)id);
        }
    }
}
