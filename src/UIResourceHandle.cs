/*
 * Wraps one instantiated UI GameObject for the resource cache and keeps rough memory estimates for
 * it. _set stores the object handed over by the factory. Disable deactivates it and moves it under
 * the cache's GameObject, Enable turns it back on, and _destroy unloads it through the owning
 * cache's factory. Estimates are taken only when an archetype is set, and are then fixed.
 */
using System;

using UnityEngine;

public class UIResourceHandle : ResourceHandle
{
    protected GameObject resource;

    #region constructors

    public UIResourceHandle(string name, InternalResourceCache internalResourceCache) : base(name, internalResourceCache)
    {
    }
    #endregion

    #region public methods

    public GameObject Resource
    {
        get
        {
            return resource;
        }
    }

    public override UnityEngine.Object Get()
    {
        return resource;
    }

    public override void _destroy()
    {
        if (resource == null)
        {
            return;
        }
        // An empty handle is skipped; otherwise the owning cache's current factory performs the
        // unload.
        internalResourceCache.GetFactory().Unload(this);
    }

    public override void Clean()
    {
    }

    public override void Disable()
    {
        if (resource == null)
        {
            return;
        }
        GameObject resourcesParentGo = internalResourceCache.ResourceCache.gameObject;
        resource.SetActive(false);

        if(resourcesParentGo != null)
        {
            // Reparenting happens only when the cache object exists; the object is deactivated
            // either way.
            resource.transform.parent = resourcesParentGo.transform;
        }
    }

    public override void Enable()
    {
        if (resource == null)
        {
            return;
        }
        resource.SetActive(true);
    }

	protected const int GameObjectSizeBytes = 100;
	protected const int ComponentSizeBytes = 100;
	protected const int PixelSizeBytes = 4;
	protected const int VertexSizeBytes = 12;
	protected uint baseMemEstimateBytes = 0;
	protected uint instanceMemEstimateBytes = 0;

    public override void _set(UnityEngine.Object resource, bool isArchetype = false)
	{
		// A non-GameObject argument makes this cast throw; null simply empties the handle.
		this.resource = (GameObject)resource;
		if (isArchetype)
		{
			GameObject prefabGo = this.resource;
			// The zero checks make each estimate a one-time value. Only a null archetype, which
			// yields 0, lets a later archetype set compute it again.
			if(this.baseMemEstimateBytes == 0)
			{
				this.baseMemEstimateBytes = EstimateBaseMemBytes(prefabGo);
			}
			if(this.instanceMemEstimateBytes == 0)
			{
				this.instanceMemEstimateBytes = EstimateInstanceMemBytes(prefabGo);
			}
		}
	}

    public override uint GetBaseSizeBytes()
	{
		return this.baseMemEstimateBytes;
	}

    public override uint GetInstanceSizeBytes()
	{
		return this.instanceMemEstimateBytes;
	}

	/// <summary>
	/// Recursive estimate: 100 bytes for the object, plus the main textures of its renderers'
	/// shared materials, plus 12 bytes per vertex of each shared mesh, plus the same for every
	/// child.
	/// </summary>
	protected uint EstimateBaseMemBytes(GameObject go)
	{
		if(go == null)
		{
			return 0;
		}
		uint size = GameObjectSizeBytes;
		
		// Find the Main Texture.
		// This won't catch used shared textures, but whatever. It still gives us an estimate.
		Renderer[] renderers = go.GetComponents<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			foreach(Material material in renderer.sharedMaterials)
			{
				if(material != null && material.HasProperty("_MainTex") && material.mainTexture != null)
				{
					Texture tex = material.mainTexture;
					if(tex == null) { continue; }
					uint texSize = 0;
					Texture2D tex2d = tex as Texture2D;
					
					if(tex2d != null)
					{
						// Starts at 4 bytes per pixel, which stays for any Texture2D format
						// missing from the chain below.
						float pixelSize = PixelSizeBytes;
						if(tex2d.format == TextureFormat.RGBA4444)
						{
							pixelSize = 2f;
						}
						else if(tex2d.format == TextureFormat.ATC_RGB4)
						{
							pixelSize = 0.5f;
						}
						else if(tex2d.format == TextureFormat.ATC_RGBA8)
						{
							pixelSize = 1f;
						}
						else if(tex2d.format == TextureFormat.RGB24)
						{
							pixelSize = 3f;
						}
						else if(tex2d.format == TextureFormat.RGB565)
						{
							pixelSize = 2f;
						}
						else if(tex2d.format == TextureFormat.Alpha8)
						{
							pixelSize = 1;
						}
						else if(tex2d.format == TextureFormat.PVRTC_RGBA4)
						{
							pixelSize = 0.5f;
						}
						else if(tex2d.format == TextureFormat.PVRTC_RGBA2)
						{
							pixelSize = 0.25f;
						}
						else if(tex2d.format == TextureFormat.PVRTC_RGB4)
						{
							pixelSize = 0.5f;
						}
						else if(tex2d.format == TextureFormat.PVRTC_RGB2)
						{
							pixelSize = 0.25f;
						}
						else if(tex2d.format == TextureFormat.DXT1)
						{
							pixelSize = 0.25f;
						}
						else if(tex2d.format == TextureFormat.DXT5)
						{
							pixelSize = 0.5f;
						}
						else if(tex2d.format == TextureFormat.ETC_RGB4)
						{
							pixelSize = 0.5f;
						}
						// Example: a 256x256 RGBA4444 texture gives 256*256*2 = 131072 bytes, or
						// 174762 once the mipmap third is added.
						texSize = (uint)Mathf.CeilToInt(tex2d.width * tex2d.height * pixelSize);
						if(tex2d.mipmapCount > 1) // Mipmap adds ~1/3 to the size.
						{
							texSize = (uint)((float)texSize + ((float)texSize * 0.33333333333f));
						}
					}
					else
					{
						// Other Texture types are counted at a flat 4 bytes per pixel.
						texSize = (uint)(tex.width * tex.height * PixelSizeBytes);
					}
					size += texSize;
				}
			}
		}
		
		// Calculate the size of any meshes in this object.
		MeshFilter[] meshfilters = go.GetComponents<MeshFilter>();
		foreach(MeshFilter meshfilter in meshfilters)
		{
			// The sharedMesh adds 12 bytes per vertex.
			if(meshfilter.sharedMesh != null)
			{
				// Example: 500 vertices add 6000 bytes.
				size += (uint)(meshfilter.sharedMesh.vertexCount * VertexSizeBytes);
			}
		}
		for(int i = 0; i < go.transform.childCount; i++)
		{
			size += EstimateBaseMemBytes(go.transform.GetChild(i).gameObject);
		}
		
		return size;
	}
	
	/// <summary>
	/// Counts 100 bytes for each GameObject in the hierarchy and nothing for its components or
	/// assets, so three objects give 300.
	/// </summary>
	protected uint EstimateInstanceMemBytes(GameObject go)
	{
		if(go == null)
		{
			return 0;
		}
		uint size = GameObjectSizeBytes;
		
		for(int i = 0; i < go.transform.childCount; i++)
		{
			size += EstimateInstanceMemBytes(go.transform.GetChild(i).gameObject);
		}
		
		return size;
	}

    #endregion
}
