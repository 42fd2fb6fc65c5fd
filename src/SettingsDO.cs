/// <summary>
/// Where the client finds the server and its assets in this run (FullAssetPath is worked out from
/// AssetPath and the server's asset subpath), and switches of the build.
/// </summary>
public class SettingsDO : DomainObject
{
    private string _Endpoint; public string Endpoint { get { return _Endpoint; } set { _Endpoint = value; Change(); } }
    private string _AssetPath; public string AssetPath { get { return _AssetPath; } set { _AssetPath = value; Change(); } }
    private string _AssetSubPath; public string AssetSubPath { get { return _AssetSubPath; } set { _AssetSubPath = value; Change(); } }
    private string _FullAssetPath; public string FullAssetPath { get { return _FullAssetPath; } set { _FullAssetPath = value; Change(); } }
    private string _FacebookAppId; public string FacebookAppId { get { return _FacebookAppId; } set { _FacebookAppId = value; Change(); } }
    private bool _AllowSkipFtue; public bool AllowSkipFtue { get { return _AllowSkipFtue; } set { _AllowSkipFtue = value; Change(); } }
}
