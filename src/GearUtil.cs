/*
 * Converts gear between proto messages and domain objects, builds localized rarity, category and
 * description text, values gear by rarity, and decides whether a unit may wear, or is wearing, a
 * piece of gear. Every method is static. Only GetFakeTomeGearDefintion changes shared state,
 * adding a definition to the Domain's gear table the first time it runs. A proto with an empty
 * definition id stands for an empty slot and becomes null, and ToProtoGear turns null back into a
 * proto with default fields.
 */
using System.Collections.Generic;

public class GearUtil
{
    public static GearDO CreateGearDO(Protos.Gear protoGear)
    {
        // An empty definition id marks an empty slot, so no domain object is made.
        if (string.IsNullOrEmpty(protoGear.GearDefId))
        {
            return null; 
        }
        return new GearDO
        {
            Id = protoGear.GearId,
            DefinitionId = protoGear.GearDefId
        };
    }

    public static List<GearDO> CreateGearDO(List<Protos.Gear> protoGear)
    {
        List<GearDO> iGearDOs = new List<GearDO>();
        foreach (Protos.Gear protoGearPart in protoGear)
        {
            if(string.IsNullOrEmpty(protoGearPart.GearDefId))
            {
               // Adding null instead of skipping keeps each result index aligned with its source
               // slot: three protos with the middle one empty give gear, null, gear.
               iGearDOs.Add(null);               
            }
            else
            { 
                GearDO iGearDO = new GearDO
                {
                    Id = protoGearPart.GearId,
                    DefinitionId = protoGearPart.GearDefId
                };
                iGearDOs.Add(iGearDO);
            }
        }       

        return iGearDOs;
    }

    public static Protos.Gear ToProtoGear(GearDO gear)
    {
        // A null gear gives a proto left at default field values, the reverse of the empty-slot
        // case.
        Protos.Gear gearBuilder = new Protos.Gear();
        if(gear != null)
        {
            gearBuilder.GearId = gear.Id;
            gearBuilder.GearDefId = gear.DefinitionId;
        }       

        return gearBuilder;
    }

    public static int AppraiseGearValue(GearDefinitionDO gearDO)
    {
        int[] rarityToGold = Injector.Instance.Get<Domain>().GearRarityGoldValues;
        // Rarity values start at 1 and the table starts at 0, so rarity 3 reads entry 2; a rarity
        // past the end of the table is worth 0.
        int index = ((int)gearDO.Rarity) - 1;
        if (index >= rarityToGold.Length)
        {
            return 0;
        }

        return rarityToGold[index];
    }

    public static string BuildRarityString(GearDefinitionDO gearDO, LocalizationManager lm)
    {
        string returnString = string.Empty;
        // Wraps the localized rarity name in a rich-text colour tag; the key is GEAR_RARITY_
        // followed by the upper-cased rarity name.
        returnString = "<color=" + RarityUtils.GetHexColor(gearDO.Rarity) + ">";
        returnString += lm.Localize("GEAR_RARITY_" + gearDO.Rarity.ToString().ToUpper());
        
        returnString += "</color>";

        return returnString;
    }
    public static string BuildGroupString(GearDefinitionDO gearDO, LocalizationManager lm)
    {
        if (!string.IsNullOrEmpty(gearDO.CategoryOverride))
        {
            // An override replaces the whole category list with one localized label.
            return lm.Localize("GEAR_LIMITED_TITLE") + lm.Localize(gearDO.CategoryOverride);
        }

        string categoryString = string.Empty;

        foreach (GearDefinitionDO.CategoryFilter category in gearDO.Categories)
        {
            // The title prefix goes in once, before the first category, and later categories are
            // joined with commas, so categories A and B give the title followed by A, B.
            if (!string.IsNullOrEmpty(categoryString))
            {
                categoryString += ", ";
            }
            else
            {
                categoryString = lm.Localize("GEAR_LIMITED_TITLE");
            }
            categoryString += lm.Localize(category.LocalizationKey);
            // Rarity filters get an extra localized suffix after their label.
            if (category.Type == GearDefinitionDO.CategoryType.CATEGORY_TYPE_RARITY)
            {
                categoryString += " " + lm.Localize("GEAR_RARITY_HEROES_TEXT");
            }
        }
        // Having no categories at all means the gear is unrestricted.
        if (string.IsNullOrEmpty(categoryString))
        {
            categoryString = lm.Localize("GEAR_LIMITED_TITLE") + lm.Localize("GEAR_NO_LIMITATIONS");
        }
        return categoryString;
    }

    public static string BuildDescriptionString(GearDefinitionDO gearDO, LocalizationManager lm)
    {
        // An override replaces the rune list; the description still comes first, followed by a
        // newline.
        if (!string.IsNullOrEmpty(gearDO.RuneOverride))
        {
            return lm.Localize(gearDO.Description) + "\n" + lm.Localize(gearDO.RuneOverride);
        }

        string runeString = string.Empty;
        // Rune names are localized and joined with single spaces.
        foreach (string rune in gearDO.RuneKeys)
        {
            if (!string.IsNullOrEmpty(runeString))
            {
                runeString += " ";
            }
            runeString += lm.Localize(rune);
        }        

        return lm.Localize(gearDO.Description) + "\n" + runeString;
    }

    public static GearDefinitionDO GetFakeTomeGearDefintion()
    {
        Domain domain = Injector.Instance.Get<Domain>();
        // Looking up the fixed id first means only the first call creates and registers the
        // definition; later calls return that same instance.
        GearDefinitionDO gearDef = domain.GearDefinitions.GetGearDefinition("fake_tome_87f01f25-dea9-4f55-b91d-ab0eadfa4bbd");

        if (gearDef == null)
        {
            GearDefinitionDO.CategoryFilter[] fakeArray =
            {
                new GearDefinitionDO.CategoryFilter
                {
                   Type = GearDefinitionDO.CategoryType.CATEGORY_TYPE_RARITY,
                   Value = "5" // Value is 5 so this only applies to Mythic Units/Gear
                }                
            };

            gearDef = new GearDefinitionDO
            {
                Id = "fake_tome_87f01f25-dea9-4f55-b91d-ab0eadfa4bbd",
                Icon = "tex.Ico_Gear_TomeOfAscension",
                Title = "TOME_POPUP_TITLE",
                Description = "TOME_POPUP_DESC",
                Rarity = RarityEnum.Mythic,
                Categories = new List<GearDefinitionDO.CategoryFilter>(fakeArray),
                RuneKeys = new List<string>()
            };
            
            // Adding it to the shared Domain table makes it visible to any other lookup by this
            // id.
            domain.GearDefinitions.GearDefinitions.Add("fake_tome_87f01f25-dea9-4f55-b91d-ab0eadfa4bbd", gearDef);
        }
        return gearDef;
    }

    public static bool UnitIsWearingGear(UnitDO unitDO, GearDefinitionDO gearDO)
    {
        // Empty slots are null and skipped; a match is by definition id, so any piece of the same
        // gear counts.
        foreach (GearDO gearSlot in unitDO.GearSlots)
        {
            if (gearSlot == null)
            {
                continue;
            }

            if (gearSlot.GearDefintion.Id == gearDO.Id)
            {
                return true;
            }
        }
        return false;
    }

    public static bool UnitCanWearGear(UnitDefinitionDO unitDO, GearDefinitionDO gearDO)
    {
        // Each filter sets passed when the unit matches it and failed when it does not, so both
        // flags can end up true.
        bool passed = false;
        bool failed = false;

        foreach (GearDefinitionDO.CategoryFilter category in gearDO.Categories)
        {
            // A filter type without a case here changes neither flag.
            switch (category.Type)
            {
                case GearDefinitionDO.CategoryType.CATEGORY_TYPE_FACTION:
                    {
                        bool foundMatch = false;
                        foreach (UnitFaction faction in unitDO.Faction.AsList())
                        {
                            // Faction, group, tag and specialty filters match when any one of the
                            // unit's values equals the filter value, ignoring case.
                            if (string.Compare(faction.ToString(), category.Value, true) == 0)
                            {
                                foundMatch = true;
                            }
                        }

                        if (foundMatch)
                        {
                            passed = true;
                        }
                        else
                        {
                            failed = true;
                        }
                    }
                    break;
                case GearDefinitionDO.CategoryType.CATEGORY_TYPE_GROUP:
                    {
                        bool foundMatch = false;
                        foreach (string group in unitDO.Groups)
                        {
                            if (string.Compare(group, category.Value, true) == 0)
                            {
                                foundMatch = true;
                            }
                        }

                        if (foundMatch)
                        {
                            passed = true;
                        }
                        else
                        {
                            failed = true;
                        }

                    }
                    break;
                case GearDefinitionDO.CategoryType.CATEGORY_TYPE_TAG:
                    {
                        bool foundMatch = false;
                        foreach (string tag in unitDO.Tags)
                        {
                            if (string.Compare(tag, category.Value, true) == 0)
                            {
                                foundMatch = true;
                            }
                        }

                        if (foundMatch)
                        {
                            passed = true;
                        }
                        else
                        {
                            failed = true;
                        }
                    }
                    break;
                case GearDefinitionDO.CategoryType.CATEGORY_TYPE_RARITY:
                    {
                        // Unlike the other checks, rarity is compared case-sensitively against the
                        // string form of the unit's rarity.
                        if (string.Compare(unitDO.Rarity.ToString(), category.Value) == 0)
                        {
                            passed = true;
                        }
                        else
                        {
                            failed = true;
                        }
                    }
                    break;
                case GearDefinitionDO.CategoryType.CATEGORY_TYPE_SPECIALTY:
                    {
                        bool foundMatch = false;
                        foreach (string specialty in unitDO.Specialties)
                        {
                            if (string.Compare(specialty, category.Value, true) == 0)
                            {
                                foundMatch = true;
                            }
                        }

                        if (foundMatch)
                        {
                            passed = true;
                        }
                        else
                        {
                            failed = true;
                        }
                    }
                    break;
                case GearDefinitionDO.CategoryType.CATEGORY_TYPE_INITIATIVE:
                    {
                        // Initiative compares the unit's single value, ignoring case.
                        if (string.Compare(unitDO.Initiative.ToString(), category.Value, true) == 0)
                        {
                            passed = true;
                        }
                        else
                        {
                            failed = true;
                        }
                    }
                    break;
            }
        }

        // With no filters the gear is always allowed. In OR mode one passing filter is enough,
        // while in AND mode no filter may fail. For example, filters for faction Blue and group X
        // checked against a Blue unit outside X set both flags, so OR mode allows the gear and AND
        // mode refuses it.
        if (gearDO.Categories.Count == 0 ||
            (!gearDO.CategoriesSemanticAnd && passed) ||
            (gearDO.CategoriesSemanticAnd && !failed))
        {
           return true;
        }

        return false;
    }
}
