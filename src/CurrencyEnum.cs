/// <summary>
/// Inventory item ids of the currencies, the keys of PlayerDO.Wallet. The ids the code also reads
/// as numbers: gems 1, gold 4, real money 6, xp 8 (PlayerDO), revive potions 13, energy and
/// stamina 14 and 15 with their maximums 24 and 25 (ClaimService), tomes 29. The store screens
/// name gold SOFT, gems PREMIUM and real money MONEY; those names are the same values.
/// </summary>
public enum CurrencyEnum
{
    Gems = 1,
    Trophy = 2,
    Slot = 3,
    Gold = 4,
    Beacon = 5,
    Real_World_Currency = 6,
    Unit = 7,
    Xp = 8,
    Revive_Potion = 13,
    Energy = 14,
    Stamina = 15,
    Energy_Max = 24,
    Stamina_Max = 25,
    Tome = 29,

    SOFT = Gold,
    PREMIUM = Gems,
    Premium = Gems,
    MONEY = Real_World_Currency,
    REAL_WORLD_CURRENCY = Real_World_Currency,
    Potion = Revive_Potion
}
