using UnityEngine;

/// <summary>
/// What each rarity looks like: its color and the icons and frames drawn for units, runes and gear
/// of that rarity.
/// </summary>
public static class RarityUtils
{
    static readonly Color[] RARITY_COLORS =
    {
        Color.white,                        // Undefined
        new Color(0.80f, 0.80f, 0.80f),     // Common
        new Color(0.30f, 0.85f, 0.30f),     // Uncommon
        new Color(0.25f, 0.55f, 1.00f),     // Rare
        new Color(0.70f, 0.35f, 0.95f),     // Epic
        new Color(1.00f, 0.60f, 0.10f),     // Legendary
        new Color(0.95f, 0.20f, 0.25f),     // Mythic
        new Color(1.00f, 0.85f, 0.25f),     // Prestige
        Color.white                         // Unknown
    };

    public static Color GetColor(RarityEnum rarity)
    {
        int index = (int)rarity;
        return index >= 0 && index < RARITY_COLORS.Length ? RARITY_COLORS[index] : Color.white;
    }

    /// <summary>
    /// The color as rich text wants it, "#rrggbb".
    /// </summary>
    public static string GetHexColor(RarityEnum rarity)
    {
        Color color = GetColor(rarity);
        return string.Format("#{0:x2}{1:x2}{2:x2}", (int)(color.r * 255f), (int)(color.g * 255f), (int)(color.b * 255f));
    }

    /// <summary>
    /// The gallery pages through Common to Mythic and wraps around.
    /// </summary>
    public static RarityEnum Next(RarityEnum rarity)
    {
        return rarity >= RarityEnum.Mythic || rarity < RarityEnum.Common ? RarityEnum.Common : rarity + 1;
    }

    public static RarityEnum Previous(RarityEnum rarity)
    {
        return rarity <= RarityEnum.Common || rarity > RarityEnum.Mythic ? RarityEnum.Mythic : rarity - 1;
    }

    public static string ToUnitIcon(RarityEnum rarity)
    {
        return "tex.Ico_Unit_" + rarity;
    }

    public static string ToRuneIcon(RarityEnum rarity)
    {
        return "tex.Ico_Rune_" + rarity;
    }

    public static string ToGearIcon(RarityEnum rarity)
    {
        return "tex.Ico_Gear_" + rarity;
    }

    public static string ToBorderlessUnitIcon(RarityEnum rarity)
    {
        return "tex.Ico_Unit_Borderless_" + rarity;
    }

    public static string GetUnitIconFromRarityEnum(RarityEnum rarity)
    {
        return ToUnitIcon(rarity);
    }

    public static string GetRuneIconFromRarityEnum(RarityEnum rarity)
    {
        return ToRuneIcon(rarity);
    }

    public static string GetGearIconFromRarityEnum(RarityEnum rarity)
    {
        return ToGearIcon(rarity);
    }

    /// <summary>
    /// The borderless unit icon of every rarity, indexed by the rarity's value.
    /// </summary>
    public static string[] GetUnitRarityBorderlessIcons()
    {
        RarityEnum[] rarities = (RarityEnum[])System.Enum.GetValues(typeof(RarityEnum));
        string[] icons = new string[rarities.Length];
        for (int i = 0; i < rarities.Length; i++)
        {
            icons[(int)rarities[i]] = ToBorderlessUnitIcon(rarities[i]);
        }
        return icons;
    }

    public static string GetGearRarityFrame(RarityEnum rarity)
    {
        return "tex.Frame_Gear_" + rarity;
    }

    public static string GetUnitRarityFrame(RarityEnum rarity, int stars)
    {
        return "tex.Frame_Unit_" + rarity + "_" + stars;
    }
}
