using UnityEngine;

public class EmailAndSmsPluginFactory
{
	private const string PLUGIN_GO_NAME = "EmailAndSmsPlugin";
	
	public static IEmailAndSmsPlugin GetPlugin()
	{
		// The plugin is the injector's one, which the metadata service configures (the platform
		// plugins no longer derive from EmailAndSmsPlugin).
		return Injector.Instance.Get<IEmailAndSmsPlugin>();
	}
}
