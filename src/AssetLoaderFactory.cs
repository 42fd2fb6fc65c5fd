/*
 * Creates one hidden GameObject named "_AssetLoader" in the static constructor and attaches the
 * loader component that matches Client's asset mode: web, local Resources or editor. GetLoader
 * returns that single shared loader. For any other mode only an error is logged, and GetLoader
 * returns null.
 */
using UnityEngine;

public class AssetLoaderFactory
{
    private static readonly AssetLoader assetLoader;
    private static readonly GameObject assetLoaderGO;
        
    static AssetLoaderFactory ()
    {
        // GameObject to attach this script to
        assetLoaderGO = new GameObject("_AssetLoader");
        assetLoaderGO.hideFlags = HideFlags.HideInHierarchy;

        AssetMode assetMode = Client.Instance.GetAssetMode();

        if (assetMode == AssetMode.WEB_ASSETS)
        {
            assetLoader = assetLoaderGO.AddComponent<WebAssetLoader>();
        }
        else if (assetMode == AssetMode.LOCAL_ASSETS)
        {
			assetLoader = assetLoaderGO.AddComponent<LocalAssetLoader>();
        }
        else if (assetMode == AssetMode.EDITOR_ASSETS)
        {
			assetLoader = assetLoaderGO.AddComponent<EditorAssetLoader>();
        }
        else
        {
            // Reached when the mode matches none of the three, so assetLoader stays null.
            Debug.LogError("~~~!!!----+ DANGER! WARNING! YOU ARE ASKING FOR A BUNDLE LOADER BUT YOUR COMPILER SYMBOLS ARE GONE! MAKE SURE gmcs.rsp AND smcs.rsp ARE WRITEABLE, ACTIVATE THE PROPER SCRIPT, AND RECOMPILE YOUR PROJECT +----!!!~~~");
        }
    }

    public static AssetLoader GetLoader()
	{
		return assetLoader;
	}
}
