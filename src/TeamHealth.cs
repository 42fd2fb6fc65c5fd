/// <summary>
/// The summed health of both teams in a battle, at the start and now. The percentages feed the
/// battle screen's team health bars (0 to 100).
/// </summary>
public class TeamHealth
{
    public float playerStartingOneHealth;
    public float currentPlayerOneHealth;
    public float playerStartingTwoHealth;
    public float currentPlayerTwoHealth;

    public float PlayerOnePercentageHealth
    {
        get { return Percentage(currentPlayerOneHealth, playerStartingOneHealth); }
    }

    public float PlayerTwoPercentageHealth
    {
        get { return Percentage(currentPlayerTwoHealth, playerStartingTwoHealth); }
    }

    private static float Percentage(float current, float starting)
    {
        if (starting <= 0f)
        {
            return 0f;
        }
        return UnityEngine.Mathf.Clamp(current / starting, 0f, 1f) * 100f;
    }
}
