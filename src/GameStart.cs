using UnityEngine;

/// <summary>
/// The start behaviour of the first scene: binds the injector's interfaces to the classes that
/// serve them on this platform (the editor's plug-ins) and the frame counter to the systems
/// object's, starts the frame counter, and goes to the app entry-point state, BootupGS.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Awake()
    {
        Injector injector = Injector.Instance;
        injector.Bind<IGameContext, GameContext>();
        injector.Bind<IPlatformSupportPlugin, EditorPlatformSupportPlugin>();
        injector.Bind<IGameServicePlugin, EditorGameServicePlugin>();
        injector.Bind<IEmailAndSmsPlugin, EmailAndSmsEditorPlugin>();
        injector.Bind<PrototypeSynergyService, SynergyEmulation>();
        injector.Bind<ILocalNotificationPlugin>(LocalNotificationPluginFactory.GetPlugin() as ILocalNotificationPlugin);
        // The frame counter is the one on the systems object (the first scene's), started as a system.
        FPS fps = Singletonify.Systems<FPS>(null);
        injector.Bind<FPS>(fps);
        new Initializer(new IInitializable[] { fps }, null, null, true);
        ResourceCache.Instance.Initialize();
    }

    void Start()
    {
        StateController.Instance.Go<BootupGS>();
    }
}
