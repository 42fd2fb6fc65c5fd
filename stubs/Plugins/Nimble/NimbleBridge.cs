// Stand-in for the C# side of the platform SDK bridge (the NimbleBridge_* classes the project's
// NimbleBridge_Identity and NimbleNetworkUtils call). There is no native SDK: nobody is signed in,
// no authenticator exists, no native callback or notification ever arrives, and the network is
// reported as the machine's: up, on a local network.
using System;
using System.Collections.Generic;

/// <summary>A handler the native side calls back by the id it was registered under.</summary>
public interface NimbleBridge_Callback
{
	void Callback(IntPtr id);
}

/// <summary>Hands out callback ids and keeps the callbacks until the native side completes them.</summary>
public class NimbleBridge_CallbackHelper
{
	private static NimbleBridge_CallbackHelper s_instance;
	private readonly Dictionary<IntPtr,NimbleBridge_Callback> callbacks=new Dictionary<IntPtr,NimbleBridge_Callback>();
	private long nextId=1;

	public static NimbleBridge_CallbackHelper Get()
	{
		return s_instance??(s_instance=new NimbleBridge_CallbackHelper());
	}

	public IntPtr AddCallback(NimbleBridge_Callback callback)
	{
		IntPtr id=new IntPtr(nextId++);
		callbacks[id]=callback;
		return id;
	}

	public void NotifyCallbackComplete(IntPtr id,IntPtr data)
	{
		callbacks.Remove(id);
	}
}

public class NimbleBridge_Authenticator
{
	public delegate void ServerAuthCodeCallback(string authCode,string error);

	private readonly IntPtr handle;

	public NimbleBridge_Authenticator(IntPtr handle)
	{
		this.handle=handle;
	}

	/// <summary>No native array is ever handed out, so there is nothing to release.</summary>
	public static void NimbleBridge_IdentityAuthenticator_deleteAuthenticatorArray(IntPtr array)
	{
	}

	/// <summary>Turns the native completion into the game's callback: no code, "not signed in".</summary>
	public class ServerAuthCodeCallbackConverter : NimbleBridge_Callback
	{
		private readonly ServerAuthCodeCallback callback;

		public ServerAuthCodeCallbackConverter(ServerAuthCodeCallback callback)
		{
			this.callback=callback;
		}

		public void Callback(IntPtr id)
		{
			try
			{
				if(callback!=null)
				{
					callback(null,"not signed in");
				}
			}
			finally
			{
				NimbleBridge_CallbackHelper.Get().NotifyCallbackComplete(id,IntPtr.Zero);
			}
		}
	}
}

public interface NimbleBridge_AuthenticationConductor
{
}

public interface NimbleBridge_PlainAuthenticationConductor : NimbleBridge_AuthenticationConductor
{
	void HandleLogin();
	void HandleLogout();
}

public interface NimbleBridge_GenericAuthenticationConductor : NimbleBridge_AuthenticationConductor
{
	void HandleLogin(NimbleBridge_GenericLoginResolver resolver);
	void HandleLogout(NimbleBridge_GenericLogoutResolver resolver);
}

public interface NimbleBridge_AuthenticationDrivenMigrationConductor : NimbleBridge_AuthenticationConductor
{
	void HandleLogin(NimbleBridge_MigrationLoginResolver resolver);
	void HandleLogout();
	void HandlePendingMigration(NimbleBridge_PendingMigrationResolver resolver);
}

public class NimbleBridge_GenericLoginResolver
{
	private readonly IntPtr handle;

	public NimbleBridge_GenericLoginResolver(IntPtr handle)
	{
		this.handle=handle;
	}
}

public class NimbleBridge_GenericLogoutResolver
{
	private readonly IntPtr handle;

	public NimbleBridge_GenericLogoutResolver(IntPtr handle)
	{
		this.handle=handle;
	}
}

public class NimbleBridge_MigrationLoginResolver
{
	private readonly IntPtr handle;

	public NimbleBridge_MigrationLoginResolver(IntPtr handle)
	{
		this.handle=handle;
	}
}

public class NimbleBridge_PendingMigrationResolver
{
	private readonly IntPtr handle;

	public NimbleBridge_PendingMigrationResolver(IntPtr handle)
	{
		this.handle=handle;
	}
}

public static class MarshalUtility
{
	/// <summary>No native dictionary is ever handed out: the result is empty.</summary>
	public static Dictionary<string,string> ConvertPtrToDictionary(IntPtr dictionary)
	{
		return new Dictionary<string,string>();
	}
}

public delegate void NotificationCallback(string name,Dictionary<string,object> userData,NimbleBridge_NotificationListener listener);

public class NimbleBridge_NotificationListener
{
	private readonly NotificationCallback callback;

	public NimbleBridge_NotificationListener(NotificationCallback callback)
	{
		this.callback=callback;
	}
}

/// <summary>Keeps listeners; no native notification is ever posted.</summary>
public static class NimbleBridge_NotificationCenter
{
	private static readonly Dictionary<string,List<NimbleBridge_NotificationListener>> listeners=new Dictionary<string,List<NimbleBridge_NotificationListener>>();

	public static void RegisterListener(string name,NimbleBridge_NotificationListener listener)
	{
		List<NimbleBridge_NotificationListener> list;
		if(!listeners.TryGetValue(name,out list))
		{
			list=new List<NimbleBridge_NotificationListener>();
			listeners[name]=list;
		}
		list.Add(listener);
	}
}

public class NimbleBridge_Network
{
	public enum NimbleBridge_Network_Status
	{
		STATUS_UNKNOWN,
		STATUS_NONE,
		STATUS_DEAD,
		STATUS_OK
	}

	private static NimbleBridge_Network s_instance;

	public static NimbleBridge_Network GetComponent()
	{
		return s_instance??(s_instance=new NimbleBridge_Network());
	}

	public NimbleBridge_Network_Status GetNetworkStatus()
	{
		return NimbleBridge_Network_Status.STATUS_OK;
	}

	public bool IsNetworkWifi()
	{
		return true;
	}
}

/// <summary>The SDK's record of the signed-in game account; with no SDK it keeps nothing.</summary>
public class NimbleBridge_SynergyIdManager
{
	private static NimbleBridge_SynergyIdManager s_instance;

	public static NimbleBridge_SynergyIdManager GetComponent()
	{
		return s_instance??(s_instance=new NimbleBridge_SynergyIdManager());
	}

	public void Login(string synergyId,string authenticatorId)
	{
	}
}
