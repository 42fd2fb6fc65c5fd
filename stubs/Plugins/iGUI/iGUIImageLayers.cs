// Stand-in for the iGUI library's layered images: extra textures an iGUIImage shows on numbered
// layers beside its main image. They are kept per image; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace iGUI
{
	public static class iGUIImageLayers
	{
		private static readonly ConditionalWeakTable<iGUIImage,Dictionary<int,Texture>> layers=new ConditionalWeakTable<iGUIImage,Dictionary<int,Texture>>();

		/// <summary>Sets (or with null clears) the texture on a layer of the image.</summary>
		public static void SetLayer(this iGUIImage image,int layer,Texture texture)
		{
			Dictionary<int,Texture> imageLayers=layers.GetOrCreateValue(image);
			if(texture==null)
			{
				imageLayers.Remove(layer);
			}
			else
			{
				imageLayers[layer]=texture;
			}
		}
	}
}
