// Stand-in for the iGUI library's scrolling containers: iGUIScrollView, iGUIListBox (lays its
// children out one after another), iGUIRecyclingListBox and the ExposedBeforeDraw variants. They
// keep the scroll position and content size for real; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace iGUI
{
	public delegate void ScrollRegionFirstIndexChanged(int newFirstIndex);

	public class iGUIScrollView : iGUIContainer
	{
		public Vector2 scrollPosition=Vector2.zero;
		public bool isLocked;
		public bool hideScrollBars;
		public bool enableVerticalSliderbar=true;
		/// <summary>Content size; as for positionAndSize, values in (-2, 2) are fractions of the view.</summary>
		public float areaWidth=1f;
		public float areaHeight=1f;
		private bool areaWidthRelative=true;
		private bool areaHeightRelative=true;
		public bool isAreaWidthRelative
		{
			get { return areaWidthRelative; }
			set { areaWidthRelative=value; }
		}
		public iGUILayout layout=iGUILayout.none;
		[NonSerialized, HideInInspector]
		public iGUIEventCallback scrollCompletedCallback;
		[NonSerialized, HideInInspector]
		public Action OnDrag;

		protected Rect contentArea;
		private Coroutine scrollRoutine;

		/// <summary>Children are laid out in the content's own space, whose origin is the view's top left.</summary>
		protected override Rect getChildArea()
		{
			Rect view=base.getChildArea();
			contentArea=new Rect(0f,0f,areaValue(view.width,areaWidth,areaWidthRelative),areaValue(view.height,areaHeight,areaHeightRelative));
			return contentArea;
		}

		private static float areaValue(float viewValue,float value,bool relative)
		{
			return relative?inputValueToRectValue(viewValue,value):value;
		}

		/// <summary>Content space to screen: the view's position less the scroll position.</summary>
		public override Vector2 getXYDiff(bool self)
		{
			return base.getXYDiff(false)+new Vector2(rect.x,rect.y)-scrollPosition;
		}

		protected override bool childrenStatic()
		{
			return false;
		}

		/// <summary>A horizontal or vertical layout puts the enabled children one after another.</summary>
		protected override void layoutItems()
		{
			float offset=0f;
			foreach(iGUIElement item in items)
			{
				if(layout==iGUILayout.none || item==null || !item.enabled)
				{
					continue;
				}
				Rect itemRect=item.rect;
				if(layout==iGUILayout.horizontal)
				{
					itemRect.x=offset;
					offset+=itemRect.width;
				}
				else
				{
					itemRect.y=offset;
					offset+=itemRect.height;
				}
				item.updateRect(itemRect);
			}
		}

		protected override void afterInit()
		{
			base.afterInit();
			clampScrollPosition();
		}

		/// <summary>The size of the scrolled content.</summary>
		public virtual Rect GetScrollArea()
		{
			return new Rect(0f,0f,contentArea.width,contentArea.height);
		}

		/// <summary>The visible part of the view.</summary>
		public Rect getScrollRect()
		{
			return rect;
		}

		public Vector2 getScrollPosition()
		{
			return scrollPosition;
		}

		public Vector2 GetMaxScrollPosition()
		{
			Rect area=GetScrollArea();
			return new Vector2(Mathf.Max(0f,area.width-rect.width),Mathf.Max(0f,area.height-rect.height));
		}

		public float getVerticalScrollPosition()
		{
			return scrollPosition.y;
		}

		public float getHorizontalScrollPosition()
		{
			return scrollPosition.x;
		}

		public void setScrollPosition(Vector2 position)
		{
			scrollPosition=position;
			clampScrollPosition();
			onScrolled();
		}

		public void setVerticalScrollPosition(float y)
		{
			setScrollPosition(new Vector2(scrollPosition.x,y));
		}

		public void setHorizontalScrollPosition(float x)
		{
			setScrollPosition(new Vector2(x,scrollPosition.y));
		}

		/// <summary>Sets the content height, as a fraction of the view (relative) or in pixels.</summary>
		public void setAreaHeight(bool relative,float areaHeight)
		{
			this.areaHeight=areaHeight;
			areaHeightRelative=relative;
			refreshRect();
		}

		public void setAreaWidth(bool relative,float areaWidth)
		{
			this.areaWidth=areaWidth;
			areaWidthRelative=relative;
			refreshRect();
		}

		public void scrollTo(Vector2 position)
		{
			setScrollPosition(position);
			if(scrollCompletedCallback!=null)
			{
				scrollCompletedCallback(this);
			}
		}

		/// <summary>Scrolls to the position over time, then calls scrollCompletedCallback.</summary>
		public void scrollTo(Vector2 position,float time)
		{
			if(scrollRoutine!=null)
			{
				StopCoroutine(scrollRoutine);
			}
			scrollRoutine=StartCoroutine(scrollRoutineTo(position,time));
		}

		public void scrollToVertical(float y,float time)
		{
			scrollTo(new Vector2(scrollPosition.x,y),time);
		}

		public void scrollToHorizontal(float x,float time)
		{
			scrollTo(new Vector2(x,scrollPosition.y),time);
		}

		private IEnumerator scrollRoutineTo(Vector2 position,float time)
		{
			Vector2 start=scrollPosition;
			float elapsed=0f;
			while(elapsed<time)
			{
				yield return null;
				elapsed+=Time.deltaTime;
				setScrollPosition(Vector2.Lerp(start,position,Mathf.Clamp01(elapsed/time)));
			}
			setScrollPosition(position);
			scrollRoutine=null;
			if(scrollCompletedCallback!=null)
			{
				scrollCompletedCallback(this);
			}
		}

		private void clampScrollPosition()
		{
			Vector2 max=GetMaxScrollPosition();
			scrollPosition.x=Mathf.Clamp(scrollPosition.x,0f,max.x);
			scrollPosition.y=Mathf.Clamp(scrollPosition.y,0f,max.y);
		}

		protected virtual void onScrolled()
		{
		}
	}

	/// <summary>Lays its enabled children out one after another in its direction, with itemsMargin around each.</summary>
	public class iGUIListBox : iGUIScrollView
	{
		public iGUIListDirection direction=iGUIListDirection.TopToBottom;
		public bool reverseOrder;
		/// <summary>When set, items sit in a grid of cells of this size instead of one line.</summary>
		public Vector2 cellItemDims=Vector2.zero;

		protected override void layoutItems()
		{
			bool horizontal=direction==iGUIListDirection.LeftToRight || direction==iGUIListDirection.RightToLeft;
			Rect view=new Rect(padding.left,padding.top,rect.width-padding.left-padding.right,rect.height-padding.top-padding.bottom);
			float offset=0f;
			float across=0f;
			List<iGUIElement> ordered=new List<iGUIElement>(items);
			if(reverseOrder)
			{
				ordered.Reverse();
			}
			if(cellItemDims.x>0f && cellItemDims.y>0f)
			{
				layoutGrid(ordered,view,horizontal);
				return;
			}
			foreach(iGUIElement item in ordered)
			{
				if(item==null || !item.enabled)
				{
					continue;
				}
				Rect itemRect=item.rect;
				if(horizontal)
				{
					offset+=itemsMargin.left;
					itemRect.x=view.x+offset;
					itemRect.y=view.y+itemsMargin.top;
					offset+=itemRect.width+itemsMargin.right;
					across=Mathf.Max(across,itemRect.height+itemsMargin.top+itemsMargin.bottom);
				}
				else
				{
					offset+=itemsMargin.top;
					itemRect.x=view.x+itemsMargin.left;
					itemRect.y=view.y+offset;
					offset+=itemRect.height+itemsMargin.bottom;
					across=Mathf.Max(across,itemRect.width+itemsMargin.left+itemsMargin.right);
				}
				item.updateRect(itemRect);
			}
			contentArea=horizontal?new Rect(view.x,view.y,offset,Mathf.Max(across,view.height)):new Rect(view.x,view.y,Mathf.Max(across,view.width),offset);
		}

		/// <summary>Cells fill a row (or a column when horizontal) before the next one starts.</summary>
		private void layoutGrid(List<iGUIElement> ordered,Rect view,bool horizontal)
		{
			float cellWidth=cellItemDims.x+itemsMargin.left+itemsMargin.right;
			float cellHeight=cellItemDims.y+itemsMargin.top+itemsMargin.bottom;
			int perLine=Mathf.Max(1,Mathf.FloorToInt(horizontal?view.height/cellHeight:view.width/cellWidth));
			int index=0;
			foreach(iGUIElement item in ordered)
			{
				if(item==null || !item.enabled)
				{
					continue;
				}
				int line=index/perLine;
				int place=index%perLine;
				float x=horizontal?line*cellWidth:place*cellWidth;
				float y=horizontal?place*cellHeight:line*cellHeight;
				item.updateRect(new Rect(view.x+x+itemsMargin.left,view.y+y+itemsMargin.top,cellItemDims.x,cellItemDims.y));
				index++;
			}
			int lines=(index+perLine-1)/perLine;
			contentArea=horizontal?new Rect(view.x,view.y,lines*cellWidth,view.height):new Rect(view.x,view.y,view.width,lines*cellHeight);
		}

		protected override bool needsRefresh()
		{
			return true;
		}
	}

	/// <summary>
	/// A list box that shows a long list through a few reused children: when the first visible
	/// entry changes it reports the new first index, and the caller rebinds the children.
	/// </summary>
	public class iGUIRecyclingListBox : iGUIListBox
	{
		private ScrollRegionFirstIndexChanged firstIndexChanged;
		private int entryCount=-1;
		private int firstIndex;

		public void setupVirtualScrollRegionForInfiniteScrolling(ScrollRegionFirstIndexChanged indexChangedCallback)
		{
			firstIndexChanged=indexChangedCallback;
			entryCount=-1;
			firstIndex=0;
		}

		public void setupVirtualScrollRegionForFiniteScrolling(int entryCount,ScrollRegionFirstIndexChanged indexChangedCallback)
		{
			firstIndexChanged=indexChangedCallback;
			this.entryCount=entryCount;
			firstIndex=0;
		}

		public void reset()
		{
			firstIndex=0;
			scrollPosition=Vector2.zero;
		}

		private float entryExtent()
		{
			foreach(iGUIElement item in items)
			{
				if(item!=null && item.enabled)
				{
					bool horizontal=direction==iGUIListDirection.LeftToRight || direction==iGUIListDirection.RightToLeft;
					return horizontal?item.rect.width+itemsMargin.left+itemsMargin.right:item.rect.height+itemsMargin.top+itemsMargin.bottom;
				}
			}
			return 0f;
		}

		public override Rect GetScrollArea()
		{
			Rect area=base.GetScrollArea();
			if(entryCount>=0)
			{
				float extent=entryExtent();
				bool horizontal=direction==iGUIListDirection.LeftToRight || direction==iGUIListDirection.RightToLeft;
				if(horizontal)
				{
					area.width=extent*entryCount;
				}
				else
				{
					area.height=extent*entryCount;
				}
			}
			return area;
		}

		protected override void onScrolled()
		{
			float extent=entryExtent();
			if(extent<=0f || firstIndexChanged==null)
			{
				return;
			}
			bool horizontal=direction==iGUIListDirection.LeftToRight || direction==iGUIListDirection.RightToLeft;
			int newFirstIndex=Mathf.FloorToInt((horizontal?scrollPosition.x:scrollPosition.y)/extent);
			if(entryCount>=0)
			{
				newFirstIndex=Mathf.Clamp(newFirstIndex,0,Mathf.Max(0,entryCount-itemCount));
			}
			if(newFirstIndex!=firstIndex)
			{
				firstIndex=newFirstIndex;
				firstIndexChanged(firstIndex);
			}
		}
	}
}
