/*
 * Wraps one GameObject resource for the cache: it enables the object, disables it and parents it
 * under the cache's own object, and unloads it through the cache's factory on destroy. When _set
 * receives an archetype, it works out two memory estimates and keeps them. The base estimate adds
 * a fixed cost per object, the main textures of its renderers' materials and its shared mesh
 * vertices, summed over the whole hierarchy. The instance estimate is only the fixed cost per
 * object. Each estimate is computed only while its stored value is still zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Object = UnityEngine.Object;

public class PrefabResourceHandle : ResourceHandle
{   
    protected const int GameObjectSizeBytes = 100; // Unknown -- this estimation is much too small. Fixing this would require the ability to inspect Unity scripts.
    protected const int ComponentSizeBytes = 100; // Unknown -- this estimation is much too small. Fixing this would require the ability to inspect Unity scripts.
    protected const int PixelSizeBytes = 4;
    protected const int VertexSizeBytes = 12;

    protected uint baseMemEstimateBytes;
    protected uint instanceMemEstimateBytes;
    
    protected GameObject resource;
    /// <summary>
    /// Holds the textures, mesh filters and child objects already counted in the current base
    /// estimate, so a texture shared by several materials or objects is added only once. It is
    /// shared across the recursive calls and cleared in _set before each archetype estimate.
    /// </summary>
    private List<Object> _alreadyEstimatedObjects = new List<Object>();

    public PrefabResourceHandle(string name, InternalResourceCache internalResourceCache) :
        base(name, internalResourceCache)
    {
    }
    
    public GameObject Resource
    {
        get 
        {
            return resource;
        }
    }
    
    public override Object Get()
    {
        return resource;
    }
    
    public override void _destroy()
    {
        // A handle with no resource has nothing to unload, so the factory is not called.
        if (resource == null)
        {
            return;
        }

        // Unload the resource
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
        // On disable the resource is parented under the cache's GameObject; if that object is
        // null, the resource keeps its current parent.
        GameObject go = internalResourceCache.ResourceCache.gameObject;
        resource.SetActive(false);
        if (go != null)
        {
            resource.transform.parent = go.transform;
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
    
    public override void _set(Object resource, bool isArchetype = false)
    {
        this.resource = (GameObject)resource;
        
        if (isArchetype)
        {
            GameObject go = this.resource;

            _alreadyEstimatedObjects.Clear();

            // The estimates are set only while zero, so the first nonzero result stays for later
            // archetype calls. A null archetype gives 0, so a later call computes it again.
            if (baseMemEstimateBytes == 0)
            {
                baseMemEstimateBytes = EstimateBaseMemBytes(go);
            }
            
            if (instanceMemEstimateBytes == 0)
            {
                instanceMemEstimateBytes = EstimateInstanceMemBytes(go);
            }
        }
    }

    public override uint GetBaseSizeBytes()
    {
        return baseMemEstimateBytes;
    }
    
    public override uint GetInstanceSizeBytes()
    {
        return instanceMemEstimateBytes;
    }

    protected uint EstimateBaseMemBytes(GameObject go)
    {
        if (go == null) 
        {
            return (0);
        }

        // Every object in the hierarchy starts at the fixed 100 bytes, before its textures and
        // meshes are added.
        uint estimate = GameObjectSizeBytes;

        Renderer[] renderers = go.GetComponents<Renderer>();

        foreach (Renderer r in renderers)
        {
            foreach (Material m in r.sharedMaterials)
            {
                if (m == null)
                {
                    continue;
                }

                // Only a material's main texture is counted. Materials with no _MainTex property
                // or no texture assigned add nothing.
                if (!m.HasProperty("_MainTex"))
                {
                    continue;
                }

                if (m.mainTexture == null)
                {
                    continue;
                }

                Texture tex = m.mainTexture;
                if (tex == null)
                {
                    continue;
                }

                if (_alreadyEstimatedObjects.Contains(tex))
                {
                    continue;
                }

                _alreadyEstimatedObjects.Add(tex);

                uint texSize = 0;

                Texture2D tex2D = tex as Texture2D;
                if (tex2D != null)
                {
                    // Bytes per pixel chosen by format; any format not listed keeps 4. For
                    // example, a 512x512 DXT1 texture gives 262144 * 0.25 = 65536 bytes.
                    float alphaBits = PixelSizeBytes; // default to 4 bytes per pixel
                    if (tex2D.format == TextureFormat.RGBA4444)
                        alphaBits = 2.0f;
                    if (tex2D.format == TextureFormat.ATC_RGB4)
                        alphaBits = 0.5f;
                    if (tex2D.format == TextureFormat.ATC_RGBA8)
                        alphaBits = 1.0f;
                    if (tex2D.format == TextureFormat.RGB24)
                        alphaBits = 3.0f;
                    if (tex2D.format == TextureFormat.RGB565)
                        alphaBits = 2.0f;
                    if (tex2D.format == TextureFormat.Alpha8)
                        alphaBits = 1.0f;
                    if (tex2D.format == TextureFormat.PVRTC_RGBA4)
                        alphaBits = 0.5f;
                    if (tex2D.format == TextureFormat.PVRTC_RGBA2)
                        alphaBits = 0.25f;
                    if (tex2D.format == TextureFormat.PVRTC_RGB4)
                        alphaBits = 0.5f;       
                    if (tex2D.format == TextureFormat.PVRTC_RGB2)
                        alphaBits = 0.25f;
                    if (tex2D.format == TextureFormat.DXT1)
                        alphaBits = 0.25f;
                    if (tex2D.format == TextureFormat.DXT5)
                        alphaBits = 0.5f;
                    if (tex2D.format == TextureFormat.ETC_RGB4)
                        alphaBits = 0.5f;
                    
                    texSize = (uint)(Mathf.CeilToInt(tex2D.width * tex2D.height * alphaBits));
                    
                    // Mipmapped textures add a third. The 65536-byte example becomes 65536 +
                    // 21845.33, truncated by the cast to 87381.
                    if (tex2D.mipmapCount > 1)
                    {
                        texSize = (uint)(texSize + (texSize * 0.33333333333f));
                    }
                }
                else
                {
                    // Textures that are not Texture2D always count 4 bytes per pixel, with no
                    // format or mipmap adjustment.
                    texSize = (uint)(tex.width * tex.height * PixelSizeBytes);
                }
                
                estimate += texSize;
            }
        }

        MeshFilter[] mfs = go.GetComponents<MeshFilter>();

        foreach (MeshFilter mf in mfs)
        {
            if (_alreadyEstimatedObjects.Contains(mf))
            {
                continue;
            }

            _alreadyEstimatedObjects.Add(mf);

            // The shared mesh is counted once: vertex count times 12 bytes, for example 1000
            // vertices give 12000 bytes. Only positions are covered.
            if (null != mf.sharedMesh)
            {
                estimate += (uint)mf.sharedMesh.vertexCount * VertexSizeBytes;
            }
        }

        // Children are visited recursively with the same shared list, so a texture already counted
        // in the parent is skipped in the children.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            if (_alreadyEstimatedObjects.Contains(go.transform.GetChild(i).gameObject))
            {
                continue;
            }

            _alreadyEstimatedObjects.Add(go.transform.GetChild(i).gameObject);

            estimate += EstimateBaseMemBytes(go.transform.GetChild(i).gameObject);
        }

        return estimate;
    }

    /// <summary>
    /// Counts only the fixed 100 bytes per object. For example, a root with two children, one of
    /// which has a child of its own, gives 400 bytes.
    /// </summary>
    protected uint EstimateInstanceMemBytes(GameObject go)
    {
        if (go == null) 
        {
            return (0);
        }

        uint estimate = GameObjectSizeBytes;

        for (int i = 0; i < go.transform.childCount; i++)
        {
            estimate += EstimateInstanceMemBytes(go.transform.GetChild(i).gameObject);
        }

        return estimate;
    }
}
