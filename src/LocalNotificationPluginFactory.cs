/*
 * Creates the Android notification plugin through Singletonify on the first GetPlugin call, then
 * returns the cached instance.
 */
using UnityEngine;

public class LocalNotificationPluginFactory
{
	private const string PLUGIN_GO_NAME = "LocalNotificationPlugin";
	private static LocalNotificationPlugin _plugin;
	
	public static LocalNotificationPlugin GetPlugin()
	{
		if (null == _plugin)
		{
			_plugin = Singletonify.Instance<LocalNotificationAndroidPlugin>(_plugin as LocalNotificationAndroidPlugin, PLUGIN_GO_NAME, true);
		}
		
		return _plugin;
	}
}
