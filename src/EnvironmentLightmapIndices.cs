using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On an environment prefab: the lightmaps it was baked with, by name under Resources. They are
/// loaded when the environment is made (PopulateRelevantLightmaps), kept referenced by the
/// ResourceCache while it is shown, and unloaded when it is released.
/// </summary>
public class EnvironmentLightmapIndices : MonoBehaviour
{
    public string[] LightmapNames = new string[0];
    public Texture2D[] Lightmaps = new Texture2D[0];

    public void PopulateRelevantLightmaps()
    {
        Lightmaps = new Texture2D[LightmapNames.Length];
        for (int i = 0; i < LightmapNames.Length; i++)
        {
            Lightmaps[i] = Resources.Load(LightmapNames[i], typeof(Texture2D)) as Texture2D;
        }
    }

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
        Lightmaps = new Texture2D[0];
    }
}
