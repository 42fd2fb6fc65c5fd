using System.IO;
using UnityEngine;

/// <summary>
/// The localization bundle the server has (its version comes with the metadata) and the copy of
/// it kept on the device.
/// </summary>
public class LocalizationDO : DomainObject
{
    const string LOCALIZATION_BUNDLE_FOLDER = "localization";

    private int _LatestLocalizationBundleVersion; public int LatestLocalizationBundleVersion { get { return _LatestLocalizationBundleVersion; } set { _LatestLocalizationBundleVersion = value; Change(); } }

    /// <summary>
    /// Keeps the bundle under the data folder, one file per version.
    /// </summary>
    public void WriteLocalizationBundlesToDisk(byte[] localizationBundle, int version)
    {
        string folder = Path.Combine(Application.persistentDataPath, LOCALIZATION_BUNDLE_FOLDER);
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, "bundle-" + version + ".bytes"), localizationBundle ?? new byte[0]);
    }
}
