// Stand-in for the iGUI library's iGUIContainer: an element whose child GameObjects carry its
// child elements. Laying it out (refreshRect) collects and sets up the children.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUIContainer : iGUIElement
	{
		public RectOffset padding=new RectOffset();
		public GUIStyle style=new GUIStyle();
		public RectOffset itemsMargin=new RectOffset();

		/// <summary>The area children are laid out in: the rect less the padding.</summary>
		protected virtual Rect getChildArea()
		{
			return new Rect(rect.x+padding.left,rect.y+padding.top,rect.width-padding.left-padding.right,rect.height-padding.top-padding.bottom);
		}

		protected override void afterInit()
		{
			fetchItems();
			Rect childArea=getChildArea();
			for(int i=0;i<itemCount;i++)
			{
				if(items[i]!=null)
				{
					items[i].baseRect=baseRect;
					items[i].isRectStatic=childrenStatic();
					items[i].init(this,childArea);
				}
			}
			layoutItems();
		}

		/// <summary>Whether the children's rects stay where they are laid out (false when they scroll).</summary>
		protected virtual bool childrenStatic()
		{
			return isRectStatic;
		}

		/// <summary>Places the children after they are set up; a plain container leaves them where they are.</summary>
		protected virtual void layoutItems()
		{
		}

		/// <summary>Creates a new child element of type T on a new child GameObject.</summary>
		public T addElement<T>(Rect positionAndSize) where T:iGUIElement
		{
			GameObject child=new GameObject(typeof(T).Name);
			child.transform.parent=transform;
			T element=child.AddComponent<T>();
			element.positionAndSize=positionAndSize;
			element.onCreate();
			fetchItems();
			element.init(this,getChildArea());
			return element;
		}

		/// <summary>Takes the element out of this container and destroys its GameObject.</summary>
		public void removeElement(iGUIElement element)
		{
			removeElementSilent(element);
			refreshRect();
		}

		public void removeElementSilent(iGUIElement element)
		{
			if(element==null)
			{
				return;
			}
			element.transform.parent=null;
			UnityEngine.Object.Destroy(element.gameObject);
			fetchItems();
		}

		/// <summary>Destroys every child element.</summary>
		public void removeAll()
		{
			removeAllSilent();
			refreshRect();
		}

		public void removeAllSilent()
		{
			List<GameObject> children=new List<GameObject>();
			foreach(iGUIElement item in allItems)
			{
				if(item!=null && !children.Contains(item.gameObject))
				{
					children.Add(item.gameObject);
				}
			}
			foreach(GameObject child in children)
			{
				child.transform.parent=null;
				UnityEngine.Object.Destroy(child);
			}
			fetchItems();
		}

		public override Vector2 getXYDiff(bool self)
		{
			if(container==null)
			{
				return Vector2.zero;
			}
			return container.getXYDiff(false);
		}
	}

	/// <summary>A container drawn with a panel background.</summary>
	public class iGUIPanel : iGUIContainer
	{
	}

	/// <summary>A container drawn as a window with a title (its label).</summary>
	public class iGUIWindow : iGUIContainer
	{
	}

	/// <summary>Base of containers that adjust themselves before their children draw; nothing draws here.</summary>
	public class iGUICustomContainer : iGUIContainer
	{
		protected virtual void beforeDrawItems()
		{
		}
	}
}
