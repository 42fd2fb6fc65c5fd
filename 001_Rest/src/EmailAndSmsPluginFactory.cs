using UnityEngine;

public class EmailAndSmsPluginFactory
{
	private const string PLUGIN_GO_NAME = "EmailAndSmsPlugin";
	private static EmailAndSmsPlugin _plugin;
	
	public static EmailAndSmsPlugin GetPlugin()
	{
		// The plugin is created once on first request and cached; later calls return the same
		// instance.
		if (null == _plugin)
		{
			// Only the Android implementation is ever created here, whatever the platform.
			_plugin = Singletonify.Instance<EmailAndSmsAndroidPlugin>(_plugin as EmailAndSmsAndroidPlugin, PLUGIN_GO_NAME, true);
		}
		
		return _plugin;
	}
}
