using System.Collections.Generic;

/// <summary>
/// A kind of gear from the game data: what it shows, its rarity, the runes it grants and which
/// units may wear it (GearUtil.UnitCanWearGear reads the category filters).
/// </summary>
public class GearDefinitionDO : DomainObject
{
    public enum CategoryType
    {
        CATEGORY_TYPE_FACTION,
        CATEGORY_TYPE_GROUP,
        CATEGORY_TYPE_TAG,
        CATEGORY_TYPE_RARITY,
        CATEGORY_TYPE_SPECIALTY,
        CATEGORY_TYPE_INITIATIVE
    }

    /// <summary>
    /// One restriction: the unit value (faction, group, …) the gear asks for, and the key of its
    /// name for the restriction line.
    /// </summary>
    public class CategoryFilter
    {
        public CategoryType Type;
        public string Value;
        public string LocalizationKey;
    }

    private string _Id; public string Id { get { return _Id; } set { _Id = value; Change(); } }
    private string _Icon; public string Icon { get { return _Icon; } set { _Icon = value; Change(); } }
    private string _Title; public string Title { get { return _Title; } set { _Title = value; Change(); } }
    private string _Description; public string Description { get { return _Description; } set { _Description = value; Change(); } }
    private RarityEnum _Rarity; public RarityEnum Rarity { get { return _Rarity; } set { _Rarity = value; Change(); } }
    private List<CategoryFilter> _Categories = new List<CategoryFilter>(); public List<CategoryFilter> Categories { get { return _Categories; } set { _Categories = value; Change(); } }
    private bool _CategoriesSemanticAnd; public bool CategoriesSemanticAnd { get { return _CategoriesSemanticAnd; } set { _CategoriesSemanticAnd = value; Change(); } }
    private string _CategoryOverride; public string CategoryOverride { get { return _CategoryOverride; } set { _CategoryOverride = value; Change(); } }
    private List<string> _RuneKeys = new List<string>(); public List<string> RuneKeys { get { return _RuneKeys; } set { _RuneKeys = value; Change(); } }
    private string _RuneOverride; public string RuneOverride { get { return _RuneOverride; } set { _RuneOverride = value; Change(); } }
}
