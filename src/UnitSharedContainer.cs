/*
 * Holds inspector-filled arrays of named prefabs and textures. Lookups scan them in order and
 * return the first exact name match, or null if none matches. AddTexture grows the texture array
 * by copying it into a new array one slot longer.
 */
using UnityEngine;

public class UnitSharedContainer : MonoBehaviour
{
    [System.Serializable]
    public struct NamedResource
    {
        public string name;
        public GameObject resource;
    };

	[System.Serializable]
	public struct NamedTexture
	{
		public string name;
		public Texture texture;
	};

    public NamedResource[] resources;

	public NamedTexture[] textures;

    public void AddTexture(string name, Texture texture)
	{
        // A null array is replaced by a one-element array holding the new entry.
        if(textures == null)
		{
            textures = new NamedTexture[1];
            textures[0] = new NamedTexture()
            {
                name = name,
                texture = texture
            };
        }
        else
        {
            for(int i = 0; i < textures.Length; ++i)
            {
                // Duplicates are detected by texture reference, not by name. The same texture
                // under a new name is ignored, and two textures may share a name, in which case
                // lookups return the earlier one.
                if(textures[i].texture == texture)
                {
                    return;
                }
            }

            int oldLength = textures.Length;
            int newLength = oldLength + 1;
            // Every add copies the whole array, so adding n textures one by one makes on the order
            // of n squared copies in total.
            NamedTexture[] copy = new NamedTexture[newLength];
            for(int i = 0; i < textures.Length; ++i)
            {
                copy[i] = textures[i];
            }
            copy[newLength - 1] = new NamedTexture()
            {
                name = name,
                texture = texture
            };
            textures = copy;
        }
    }

	public Texture GetTexture(string key)
	{
		foreach(NamedTexture texture in textures)
		{
			// String.Equals compares ordinally and is case-sensitive. For example, "Sword" does
			// not match "sword".
			if(texture.name.Equals(key))
			{
				return texture.texture;
			}
		}
		return null;
	}

    public GameObject GetPrefab(string key)
    {
        foreach (NamedResource resource in resources)
        {
            if (resource.name.Equals(key))
            {
                return resource.resource;
            }
        }
        return null;
    }
}
