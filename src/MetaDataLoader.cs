using System;

/// <summary>
/// Start-up step that asks the server for its metadata (server time, content versions, asset
/// paths, config) through GetMetadataService. Start-up cannot go on without it: when the request
/// fails, the general error is shown and the game quits.
/// </summary>
public class MetaDataLoader : IInitializable, ILoggable
{
    public static MetaDataLoader Instance
    {
        get { return Injector.Instance.Get<MetaDataLoader>(); }
    }

    public void Initialize(Action initializedCallback = null)
    {
        Injector.Instance.Get<GetMetadataService>().Call(new ServiceActions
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
                this.LogError("Metadata request failed: " + error);
                MessageManager.Instance.ShowGeneralErrorMessageAndQuit();
            }
        }, new Protos.MetadataRequest());
    }
}
