/*
 * Shows a unit's thumbnail image, with its frame drawn into composite layer 0 of the same image.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatUnitSmartElements : Elements
{
	[HideInInspector]
	public iGUI.iGUIContainer Container;
	[HideInInspector]
	public iGUI.iGUIImage Thumbnail;
	
	private List<ResourceHandle> _resourceHandles = new List<ResourceHandle>();
	
	public void SetData(
		UnitDO unit,
		GameObject go = null)
	{
		// Previous handles are released and cleared before loading, so repeated SetData calls do
		// not accumulate textures.
		foreach (ResourceHandle handle in _resourceHandles)
		{
			handle.Release();
		}
		_resourceHandles.Clear();
		
		ResourceCacheUtil.LoadTextureIntoIGUIImage(unit.UnitDef.ThumbImage, Thumbnail, _resourceHandles);
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(unit.UnitDef.FrameImage, Thumbnail, 0, _resourceHandles);
	}
}
