/// <summary>
/// Carries the asset, store and units version values; each setter calls Change() after storing.
/// </summary>
public class VersionDO : DomainObject
{
	public VersionDO() {}

	private int _AssetVersion; public int AssetVersion { get { return _AssetVersion; } set { _AssetVersion=value; Change(); } }
	private string _StoreVersion; public string StoreVersion { get { return _StoreVersion; } set { _StoreVersion=value; Change(); } }
	private string _UnitsVersion; public string UnitsVersion { get { return _UnitsVersion; } set { _UnitsVersion=value; Change(); } }
}
