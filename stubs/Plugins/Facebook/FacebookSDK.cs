// Stand-in for the Facebook SDK for the engine (FB, FBResult, Facebook.HttpMethod): nobody is
// signed in, so FB.UserId is empty, a Graph API call answers with a "not signed in" error, a
// payment is cancelled and no deep link is there. Callbacks come on a later frame, as the SDK's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text,string error=null)
	{
		Text=text;
		Error=error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public sealed class FB
{
	private const string NOT_SIGNED_IN="not signed in";

	public static string UserId
	{
		get { return string.Empty; }
	}

	public static void API(string query,Facebook.HttpMethod method,FacebookDelegate callback=null,Dictionary<string,string> formData=null)
	{
		if(callback!=null)
		{
			FacebookCallbacks.Post(delegate{ callback(new FBResult("{\"error\":{\"message\":\""+NOT_SIGNED_IN+"\"}}",NOT_SIGNED_IN)); });
		}
	}

	/// <summary>The game was not opened from a link, so the callback never comes.</summary>
	public static void GetDeepLink(FacebookDelegate callback)
	{
	}

	public sealed class Canvas
	{
		/// <summary>The payment dialog answers "cancelled": nothing is bought.</summary>
		public static void Pay(string product,string action="purchaseitem",int quantity=1,int? quantityMin=null,int? quantityMax=null,string requestId=null,string pricepointId=null,string testCurrency=null,FacebookDelegate callback=null)
		{
			if(callback!=null)
			{
				FacebookCallbacks.Post(delegate{ callback(new FBResult("{\"error_code\":\"1383010\",\"error_message\":\"User canceled the order.\"}","cancelled")); });
			}
		}
	}
}

/// <summary>Runs the social SDK stand-ins' answers on the next frame.</summary>
public class FacebookCallbacks : MonoBehaviour
{
	private static FacebookCallbacks instance;
	private readonly Queue<Action> pending=new Queue<Action>();

	public static void Post(Action answer)
	{
		if(instance==null)
		{
			instance=new GameObject("FacebookCallbacks").AddComponent<FacebookCallbacks>();
		}
		instance.pending.Enqueue(answer);
	}

	void Update()
	{
		int count=pending.Count;
		for(int i=0;i<count;i++)
		{
			pending.Dequeue()();
		}
	}
}
