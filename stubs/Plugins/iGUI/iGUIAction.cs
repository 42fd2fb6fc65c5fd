// Stand-in for the iGUI library's actions: an action is a component an element runs on an event;
// tween actions animate the element through iTweeniGUI and then run their onComplete actions.
using System.Collections;
using UnityEngine;

namespace iGUI
{
	public class iGUIAction : MonoBehaviour
	{
		public iGUIElement[] targets=new iGUIElement[0];
		public float delay;

		protected iGUIElement owner;

		public virtual void init(iGUIElement element)
		{
			owner=element;
			if(targets==null || targets.Length==0)
			{
				targets=new iGUIElement[1]{element};
			}
		}

		public virtual void refresh(iGUIElement element)
		{
			init(element);
		}

		public void startActRoutine(iGUIElement caller)
		{
			if(delay>0f)
			{
				StartCoroutine(delayedAct(caller));
			}
			else
			{
				act(caller);
			}
		}

		private IEnumerator delayedAct(iGUIElement caller)
		{
			yield return new WaitForSeconds(delay);
			act(caller);
		}

		public virtual void act(iGUIElement caller)
		{
		}
	}

	public class iGUITweenActionBase : iGUIAction
	{
		public float time=0.5f;
		public iTweeniGUI.EaseType easeType=iTweeniGUI.EaseType.linear;
		public iGUIAction[] onComplete=new iGUIAction[0];

		/// <summary>Runs the chained actions; called by the tween when it ends.</summary>
		protected void complete(iGUIElement caller)
		{
			if(onComplete==null)
			{
				return;
			}
			foreach(iGUIAction action in onComplete)
			{
				if(action!=null)
				{
					action.startActRoutine(caller);
				}
			}
		}
	}

	/// <summary>Fades its targets from one opacity to another.</summary>
	public class iGUIOpacityAnimation : iGUITweenActionBase
	{
		public float from=0f;
		public float to=1f;

		public override void act(iGUIElement caller)
		{
			foreach(iGUIElement target in targets)
			{
				if(target!=null)
				{
					target.fadeTo(from,to,0f,time,easeType);
				}
			}
			StartCoroutine(completeAfter(caller));
		}

		private IEnumerator completeAfter(iGUIElement caller)
		{
			yield return new WaitForSeconds(time);
			complete(caller);
		}
	}

	/// <summary>Ends an enable animation: the element is shown and the animation flag cleared.</summary>
	public class iGUIEnableCompletedAction : iGUIAction
	{
		public override void act(iGUIElement caller)
		{
			foreach(iGUIElement target in targets)
			{
				if(target!=null)
				{
					target.isEnableAnimRunning=false;
				}
			}
		}
	}

	/// <summary>Ends a disable animation: the element is switched off once the slowest tween ends.</summary>
	public class iGUIDisableCompletedAction : iGUIAction
	{
		public override void act(iGUIElement caller)
		{
			foreach(iGUIElement target in targets)
			{
				if(target!=null)
				{
					target.isDisableAnimRunning=false;
					target.enabled=false;
				}
			}
		}
	}
}
