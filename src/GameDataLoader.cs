using System;

/// <summary>
/// Start-up step that fetches the game data (unit, rune and battle environment definitions,
/// interstitials) through GetGameDataService, which hands the reply to DataReceived.
/// </summary>
public class GameDataLoader : IInitializable, ILoggable
{
    public static GameDataLoader Instance
    {
        get { return Injector.Instance.Get<GameDataLoader>(); }
    }

    public void Initialize(Action initializedCallback = null)
    {
        Injector.Instance.Get<GetGameDataService>().Call(new ServiceActions
        {
            Succeeded = () =>
            {
                if (initializedCallback != null)
                {
                    initializedCallback();
                }
            },
            Failed = error =>
            {
                this.LogError("Game data request failed: " + error);
                MessageManager.Instance.ShowGeneralErrorMessageAndQuit();
            }
        }, new Protos.GameDataRequest());
    }

    public void DataReceived(Protos.GameDataRequest request, Protos.GameDataResponse response, byte[] responseBytes)
    {
        GameDataHelper.UpdateDomain(response);
    }
}
