/// <summary>
/// The icon of each promotion level, by texture name ("tex." + name). Screens cast a unit's
/// promotion level straight to this enum.
/// </summary>
public enum PromoteIconEnum
{
    Ico_Promote_0 = 0,
    Ico_Promote_1 = 1,
    Ico_Promote_2 = 2,
    Ico_Promote_3 = 3,
    Ico_Promote_4 = 4,
    Ico_Promote_5 = 5
}
