// Stand-in for iTween as bundled with iGUI (iTweeniGUI): tweens values, positions and rotations of
// a GameObject frame by frame on the engine stand-in's frame loop, calling the named onupdate and
// oncomplete methods through SendMessage. Only the calls and arguments the project's files use.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds a new iTweeniGUI component that keeps its arguments with lowercased keys. It
/// waits out the delay, takes its start values on the first frame after that, and then applies the
/// eased percentage every frame. At the end a loop restarts and a ping-pong reverses; any other
/// tween puts a shake back at its origin, destroys itself and sends oncomplete. Stop destroys every
/// one of these components on an object.
/// </summary>
public class iTweeniGUI : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		// Names some callers use for the same curves.
		Linear=linear,
		EaseOutQuad=easeOutQuad,
		bounceOut=easeOutBounce
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	private enum Kind
	{
		Value,
		Move,
		Rotate,
		Shake
	}

	private Kind kind;
	private Hashtable args;
	private float duration;
	private float delay;
	private float elapsed;
	private EaseType easeType=EaseType.easeOutExpo;
	private LoopType loopType=LoopType.none;
	private bool reverse;
	private bool isLocal;
	private bool started;
	private object from;
	private object to;
	private Vector3 shakeOrigin;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable=new Hashtable(args.Length/2);
		if(args.Length%2!=0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for(int i=0;i<args.Length-1;i+=2)
		{
			hashTable.Add(args[i],args[i+1]);
		}
		return hashTable;
	}

	public static void ValueTo(GameObject target,Hashtable args)
	{
		launch(target,args,Kind.Value);
	}

	public static void MoveTo(GameObject target,Vector3 position,float time)
	{
		launch(target,Hash("position",position,"time",time),Kind.Move);
	}

	public static void MoveTo(GameObject target,Hashtable args)
	{
		launch(target,args,Kind.Move);
	}

	public static void RotateTo(GameObject target,Hashtable args)
	{
		launch(target,args,Kind.Rotate);
	}

	public static void ShakePosition(GameObject target,Vector3 amount,float time)
	{
		launch(target,Hash("amount",amount,"time",time),Kind.Shake);
	}

	/// <summary>Stops and removes every tween on the object.</summary>
	public static void Stop(GameObject target)
	{
		if(target==null)
		{
			return;
		}
		foreach(iTweeniGUI tween in target.GetComponents<iTweeniGUI>())
		{
			tween.dispose();
		}
	}

	public static void Stop(GameObject target,bool includechildren)
	{
		Stop(target);
		if(includechildren && target!=null)
		{
			foreach(Transform child in target.transform)
			{
				Stop(child.gameObject,true);
			}
		}
	}

	private static void launch(GameObject target,Hashtable args,Kind kind)
	{
		if(target==null || args==null)
		{
			return;
		}
		Hashtable clean=new Hashtable();
		foreach(DictionaryEntry entry in args)
		{
			clean[entry.Key.ToString().ToLowerInvariant()]=entry.Value;
		}
		iTweeniGUI tween=target.AddComponent<iTweeniGUI>();
		tween.setup(clean,kind);
	}

	private void setup(Hashtable args,Kind kind)
	{
		this.args=args;
		this.kind=kind;
		duration=args.Contains("time")?Convert.ToSingle(args["time"]):1f;
		delay=args.Contains("delay")?Convert.ToSingle(args["delay"]):0f;
		isLocal=args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
		if(args.Contains("easetype"))
		{
			object ease=args["easetype"];
			easeType=ease is EaseType?(EaseType)ease:(EaseType)Enum.Parse(typeof(EaseType),ease.ToString(),true);
		}
		else if(kind==Kind.Shake)
		{
			easeType=EaseType.linear;
		}
		if(args.Contains("looptype"))
		{
			object loop=args["looptype"];
			loopType=loop is LoopType?(LoopType)loop:(LoopType)Enum.Parse(typeof(LoopType),loop.ToString(),true);
		}
	}

	private void begin()
	{
		started=true;
		switch(kind)
		{
		case Kind.Value:
			from=args["from"];
			to=args["to"];
			break;
		case Kind.Move:
			from=isLocal?transform.localPosition:transform.position;
			to=targetVector("position",(Vector3)from);
			break;
		case Kind.Rotate:
			from=isLocal?transform.localEulerAngles:transform.eulerAngles;
			to=targetVector("rotation",(Vector3)from);
			break;
		case Kind.Shake:
			shakeOrigin=isLocal?transform.localPosition:transform.position;
			break;
		}
		// Only a move turns speed into a duration here, while iTween also takes speed for
		// RotateTo.
		if(args.Contains("speed") && kind==Kind.Move)
		{
			float speed=Convert.ToSingle(args["speed"]);
			duration=speed>0f?Vector3.Distance((Vector3)from,(Vector3)to)/speed:0f;
		}
		sendMessage("onstart","onstarttarget","onstartparams",null);
	}

	private Vector3 targetVector(string key,Vector3 current)
	{
		Vector3 result=current;
		if(args.Contains(key))
		{
			object value=args[key];
			if(value is Transform)
			{
				result=isLocal?((Transform)value).localPosition:((Transform)value).position;
			}
			else
			{
				result=(Vector3)value;
			}
		}
		if(args.Contains("x")) result.x=Convert.ToSingle(args["x"]);
		if(args.Contains("y")) result.y=Convert.ToSingle(args["y"]);
		if(args.Contains("z")) result.z=Convert.ToSingle(args["z"]);
		return result;
	}

	void Update()
	{
		if(args==null)
		{
			return;
		}
		if(delay>0f)
		{
			delay-=Time.deltaTime;
			return;
		}
		if(!started)
		{
			begin();
		}
		elapsed+=Time.deltaTime;
		float percentage=duration>0f?Mathf.Clamp01(elapsed/duration):1f;
		apply(reverse?1f-percentage:percentage);
		if(percentage>=1f)
		{
			switch(loopType)
			{
			case LoopType.loop:
				elapsed=0f;
				break;
			case LoopType.pingPong:
				elapsed=0f;
				reverse=!reverse;
				break;
			default:
				if(kind==Kind.Shake)
				{
					setPosition(shakeOrigin);
				}
				Hashtable finished=args;
				dispose();
				args=finished;
				sendMessage("oncomplete","oncompletetarget","oncompleteparams",null);
				args=null;
				break;
			}
		}
	}

	private void apply(float percentage)
	{
		float t=ease(easeType,percentage);
		switch(kind)
		{
		case Kind.Value:
			sendMessage("onupdate","onupdatetarget",null,interpolate(from,to,t));
			break;
		case Kind.Move:
			setPosition(Vector3.Lerp((Vector3)from,(Vector3)to,t));
			sendMessage("onupdate","onupdatetarget","onupdateparams",null);
			break;
		case Kind.Rotate:
			// Euler angles are interpolated component by component as read, so going from 350 to
			// 10 turns back through 340 degrees, while iTween takes the shorter turn. Rotate and
			// Shake send no onupdate here, though iTween calls onupdate every frame for every
			// tween type.
			Vector3 angles=Vector3.Lerp((Vector3)from,(Vector3)to,t);
			if(isLocal)
			{
				transform.localEulerAngles=angles;
			}
			else
			{
				transform.eulerAngles=angles;
			}
			break;
		case Kind.Shake:
			Vector3 amount=args.Contains("amount")?(Vector3)args["amount"]:Vector3.zero;
			float strength=1f-t;
			Vector3 offset=new Vector3(UnityEngine.Random.Range(-amount.x,amount.x)*strength,UnityEngine.Random.Range(-amount.y,amount.y)*strength,UnityEngine.Random.Range(-amount.z,amount.z)*strength);
			setPosition(shakeOrigin+offset);
			break;
		}
	}

	private void setPosition(Vector3 position)
	{
		if(isLocal)
		{
			transform.localPosition=position;
		}
		else
		{
			transform.position=position;
		}
	}

	private static object interpolate(object from,object to,float t)
	{
		if(to is Rect)
		{
			Rect a=(Rect)from,b=(Rect)to;
			return new Rect(Mathf.Lerp(a.x,b.x,t),Mathf.Lerp(a.y,b.y,t),Mathf.Lerp(a.width,b.width,t),Mathf.Lerp(a.height,b.height,t));
		}
		if(to is Color)
		{
			return Color.Lerp((Color)from,(Color)to,t);
		}
		if(to is Vector3)
		{
			return Vector3.Lerp((Vector3)from,(Vector3)to,t);
		}
		if(to is Vector2)
		{
			return Vector2.Lerp((Vector2)from,(Vector2)to,t);
		}
		float f=Convert.ToSingle(from),e=Convert.ToSingle(to);
		return f+(e-f)*t;
	}

	private void sendMessage(string methodKey,string targetKey,string paramsKey,object value)
	{
		if(args==null || !args.Contains(methodKey))
		{
			return;
		}
		GameObject target=args.Contains(targetKey)?(GameObject)args[targetKey]:gameObject;
		if(target==null)
		{
			return;
		}
		if(paramsKey!=null && args.Contains(paramsKey))
		{
			value=args[paramsKey];
		}
		object method=args[methodKey];
		if(method is Action<object>)
		{
			((Action<object>)method)(value);
		}
		else if(value!=null)
		{
			target.SendMessage(method.ToString(),value,SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			target.SendMessage(method.ToString(),SendMessageOptions.DontRequireReceiver);
		}
	}

	private void dispose()
	{
		args=null;
		Destroy(this);
	}

	private static float ease(EaseType type,float t)
	{
		switch(type)
		{
		case EaseType.linear: return t;
		case EaseType.easeInQuad: return t*t;
		case EaseType.easeOutQuad: return -t*(t-2f);
		case EaseType.easeInOutQuad: return t<0.5f?2f*t*t:-1f+(4f-2f*t)*t;
		case EaseType.easeInCubic: return t*t*t;
		case EaseType.easeOutCubic: { float u=t-1f; return u*u*u+1f; }
		case EaseType.easeInOutCubic: return t<0.5f?4f*t*t*t:(t-1f)*(2f*t-2f)*(2f*t-2f)+1f;
		case EaseType.easeInSine: return 1f-Mathf.Cos(t*Mathf.PI*0.5f);
		case EaseType.easeOutSine: return Mathf.Sin(t*Mathf.PI*0.5f);
		case EaseType.easeInOutSine: return -0.5f*(Mathf.Cos(Mathf.PI*t)-1f);
		case EaseType.easeInExpo: return t<=0f?0f:Mathf.Pow(2f,10f*(t-1f));
		case EaseType.easeOutExpo: return t>=1f?1f:1f-Mathf.Pow(2f,-10f*t);
		case EaseType.easeInOutExpo:
			if(t<=0f || t>=1f) return t;
			return t<0.5f?0.5f*Mathf.Pow(2f,20f*t-10f):1f-0.5f*Mathf.Pow(2f,-20f*t+10f);
		case EaseType.easeInCirc: return 1f-Mathf.Sqrt(1f-t*t);
		case EaseType.easeOutCirc: { float u=t-1f; return Mathf.Sqrt(1f-u*u); }
		case EaseType.easeInOutCirc:
			return t<0.5f?0.5f*(1f-Mathf.Sqrt(1f-4f*t*t)):0.5f*(Mathf.Sqrt(1f-(2f*t-2f)*(2f*t-2f))+1f);
		case EaseType.spring:
			return (Mathf.Sin(t*Mathf.PI*(0.2f+2.5f*t*t*t))*Mathf.Pow(1f-t,2.2f)+t)*(1f+(1.2f*(1f-t)));
		case EaseType.easeOutBounce: return bounceOut(t);
		case EaseType.easeInBounce: return 1f-bounceOut(1f-t);
		case EaseType.easeInOutBounce: return t<0.5f?0.5f*(1f-bounceOut(1f-2f*t)):0.5f*bounceOut(2f*t-1f)+0.5f;
		case EaseType.easeInBack: return t*t*(2.70158f*t-1.70158f);
		case EaseType.easeOutBack: { float u=t-1f; return u*u*(2.70158f*u+1.70158f)+1f; }
		case EaseType.easeInOutBack:
			return t<0.5f?2f*t*t*(3.5949095f*2f*t-2.5949095f):1f+2f*(t-1f)*(t-1f)*(3.5949095f*2f*(t-1f)+2.5949095f);
		case EaseType.easeInElastic:
			if(t<=0f || t>=1f) return t;
			return -Mathf.Pow(2f,10f*(t-1f))*Mathf.Sin((t-1.075f)*2f*Mathf.PI/0.3f);
		case EaseType.easeOutElastic:
			if(t<=0f || t>=1f) return t;
			return Mathf.Pow(2f,-10f*t)*Mathf.Sin((t-0.075f)*2f*Mathf.PI/0.3f)+1f;
		case EaseType.easeInOutElastic:
			if(t<=0f || t>=1f) return t;
			return t<0.5f?0.5f*ease(EaseType.easeInElastic,2f*t):0.5f*ease(EaseType.easeOutElastic,2f*t-1f)+0.5f;
		}
		return t;
	}

	private static float bounceOut(float t)
	{
		if(t<1f/2.75f) return 7.5625f*t*t;
		if(t<2f/2.75f) { t-=1.5f/2.75f; return 7.5625f*t*t+0.75f; }
		if(t<2.5f/2.75f) { t-=2.25f/2.75f; return 7.5625f*t*t+0.9375f; }
		t-=2.625f/2.75f;
		return 7.5625f*t*t+0.984375f;
	}
}
