using UnityEngine;

/// <summary>
/// What the client knows of the device it runs on, and the server-adjusted clock (in seconds) that
/// the domain objects compare their times with.
/// </summary>
public class DeviceInfoDO : DomainObject
{
    TimeInfo _timeInfo;

    public DeviceInfoDO(TimeInfo timeInfo)
    {
        _timeInfo = timeInfo;
    }

    public long ServerAdjustedCurrentTime
    {
        get { return _timeInfo.ServerAdjustedCurrentTime; }
    }

    private TexFormat _TexFormat; public TexFormat TexFormat { get { return _TexFormat; } set { _TexFormat = value; Change(); } }
    private Platform _SystemPlatform; public Platform SystemPlatform { get { return _SystemPlatform; } set { _SystemPlatform = value; Change(); } }
    private SystemLanguage _SystemLanguage; public SystemLanguage SystemLanguage { get { return _SystemLanguage; } set { _SystemLanguage = value; Change(); } }
    private float _Dpi; public float Dpi { get { return _Dpi; } set { _Dpi = value; Change(); } }
}
