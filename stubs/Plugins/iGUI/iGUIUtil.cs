// Stand-in for the iGUI library's helpers iGUIUtil and TypeHelper.
using System;
using System.Reflection;
using UnityEngine;

namespace iGUI
{
	public static class iGUIUtil
	{
		public static Rect scaleRect(Rect source,Vector2 center,float scale)
		{
			if(Mathf.Approximately(scale,1f))
			{
				return source;
			}
			return new Rect(center.x+(source.x-center.x)*scale,center.y+(source.y-center.y)*scale,source.width*scale,source.height*scale);
		}

		public static Vector2 scalePoint(Vector2 point,Vector2 center,float scale)
		{
			return new Vector2(center.x+(point.x-center.x)*scale,center.y+(point.y-center.y)*scale);
		}
	}

	public static class TypeHelper
	{
		public static Type findType(string typeName)
		{
			if(string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type=assembly.GetType(typeName);
				if(type!=null)
				{
					return type;
				}
			}
			return null;
		}
	}
}
