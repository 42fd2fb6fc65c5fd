// Stand-in for Prime31's Facebook plug-in for Android (FacebookAndroid, FacebookManager,
// Prime31.Facebook, Prime31.HTTPVerb): there is no session, a login is cancelled, a dialog fails
// and a Graph request answers "not signed in". Answers come on a later frame.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST,
		PUT,
		DELETE
	}

	public class Facebook
	{
		private const string NOT_SIGNED_IN="not signed in";
		private static Facebook s_instance;

		public static Facebook instance
		{
			get { return s_instance??(s_instance=new Facebook()); }
		}

		public void graphRequest(string path,Action<string,object> completionHandler)
		{
			graphRequest(path,HTTPVerb.GET,null,completionHandler);
		}

		public void graphRequest(string path,HTTPVerb verb,Action<string,object> completionHandler)
		{
			graphRequest(path,verb,null,completionHandler);
		}

		public void graphRequest(string path,HTTPVerb verb,Dictionary<string,object> parameters,Action<string,object> completionHandler)
		{
			if(completionHandler!=null)
			{
				// Nothing is sent, unlike Prime31, which sends the request to the Graph API: the
				// handler gets the error "not signed in" and a null result on a later frame.
				FacebookCallbacks.Post(delegate{ completionHandler(NOT_SIGNED_IN,null); });
			}
		}

		public void postMessage(string message,Action<string,object> completionHandler)
		{
			graphRequest("me/feed",HTTPVerb.POST,null,completionHandler);
		}
	}
}

public static class FacebookAndroid
{
	public static void init(bool printKeyHash)
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static string getAccessToken()
	{
		return string.Empty;
	}

	/// <summary>The login dialog is cancelled.</summary>
	public static void loginWithReadPermissions(string[] permissions)
	{
		FacebookCallbacks.Post(delegate{ FacebookManager.raiseLoginFailed("cancelled"); });
	}

	public static void logout()
	{
	}

	public static void showDialog(string dialogType,Dictionary<string,string> options)
	{
		FacebookCallbacks.Post(delegate{ FacebookManager.raiseDialogFailed("cancelled"); });
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;

	internal static void raiseLoginFailed(string error)
	{
		if(loginFailedEvent!=null)
		{
			loginFailedEvent(error);
		}
	}

	internal static void raiseDialogFailed(string error)
	{
		if(dialogFailedEvent!=null)
		{
			dialogFailedEvent(error);
		}
	}
}
