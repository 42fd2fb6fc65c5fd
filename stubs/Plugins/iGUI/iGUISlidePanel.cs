// Stand-in for the iGUI library's iGUISlidePanel: a container whose children are pages laid side
// by side, one of them active; changing the page calls panelChangeCallback.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public class iGUISlidePanel : iGUIContainer
	{
		public GUIStyle seperatorStyle=new GUIStyle();
		public GUIStyle selectedStyle=new GUIStyle();
		public GUIStyle nonSelectedStyle=new GUIStyle();
		public bool enableHorizontalScrollingByWheel;
		public iGUIAction[] onPanelChange=new iGUIAction[0];
		[NonSerialized, HideInInspector]
		public iGUIEventCallback panelChangeCallback;

		private int m_activePanel;
		public int activePanel
		{
			get
			{
				return m_activePanel;
			}
		}

		public override List<string> getEventNames()
		{
			base.getEventNames();
			eventNames.Add("PanelChange");
			return eventNames;
		}

		/// <summary>Pages sit one panel width apart, the active one in view.</summary>
		protected override void afterInit()
		{
			initActions(onPanelChange);
			base.afterInit();
		}

		protected override void layoutItems()
		{
			for(int i=0;i<itemCount;i++)
			{
				if(items[i]!=null)
				{
					Rect itemRect=items[i].rect;
					itemRect.x+=(i-m_activePanel)*rect.width;
					items[i].updateRect(itemRect);
				}
			}
		}

		/// <summary>Shows the page at index (kept within the pages) and reports the change.</summary>
		public void setActivePanel(int index)
		{
			index=Mathf.Clamp(index,0,Mathf.Max(0,itemCount-1));
			if(index==m_activePanel)
			{
				return;
			}
			m_activePanel=index;
			refreshRect();
			triggerEvent("PanelChange");
		}

		public void removePanel(iGUIElement panel)
		{
			removeElement(panel);
			if(m_activePanel>=itemCount)
			{
				m_activePanel=Mathf.Max(0,itemCount-1);
			}
		}

		/// <summary>Moves a page in without laying the panel out; addPanelBulkDone follows the batch.</summary>
		public void addPanelBulk(iGUIElement panel)
		{
			panel.transform.parent=transform;
		}

		/// <summary>Lays the pages out once after a batch of pages was moved in.</summary>
		public void addPanelBulkDone()
		{
			refreshRect();
		}
	}
}
