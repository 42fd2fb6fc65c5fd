/*
 * Binds the battle screen view to a screen state marked pre-login.
 */
using UnityEngine;

public class BattleScreenState : ScreenState<BattleScreenView>
{
    public override bool IsPreLogin()
    {
        return true;
    }
}
