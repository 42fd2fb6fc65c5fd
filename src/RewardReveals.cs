/*
 * Collects everything one reward reveal shows: coin, gem and revive-potion counts, key and voucher
 * entries, and a list of RewardReveal items. RewardRevealDynamicCurrencyTypes holds four separate
 * lists of icon names, amount strings and tint colors. The class does not link them, so any
 * pairing by index is up to the code that fills them. All collections start empty and non-null.
 */
using System.Collections.Generic;

public class RewardRevealDynamicCurrencyTypes
{
    public List<string> icons = new List<string>();
    public List<string> amounts = new List<string>();
    public List<UnityEngine.Color> iconTints = new List<UnityEngine.Color>();
    public List<UnityEngine.Color> amountTints = new List<UnityEngine.Color>();
}

public class RewardReveals
{
    public int Coins;
    public int Gems;
    public RewardRevealDynamicCurrencyTypes Keys = new RewardRevealDynamicCurrencyTypes();
    public RewardRevealDynamicCurrencyTypes Vouchers = new RewardRevealDynamicCurrencyTypes();

    public int Revive_Potions;

    public List<RewardReveal> Rewards = new List<RewardReveal>();
}
