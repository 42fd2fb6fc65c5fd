using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On an environment prefab: the lightmaps it was baked with. The ResourceCache keeps them
/// referenced while the environment is shown; they are unloaded when it is released.
/// </summary>
public class EnvironmentLightmapIndices : MonoBehaviour
{
    public Texture2D[] Lightmaps = new Texture2D[0];

    public List<Texture2D> GetLightMapsInUse()
    {
        List<Texture2D> inUse = new List<Texture2D>();
        foreach (Texture2D lightmap in Lightmaps)
        {
            if (lightmap != null)
            {
                inUse.Add(lightmap);
            }
        }
        return inUse;
    }

    public void CleanRelevantLightmaps()
    {
        foreach (Texture2D lightmap in GetLightMapsInUse())
        {
            Resources.UnloadAsset(lightmap);
        }
    }
}
