/// <summary>
/// The graphics quality tiers DeviceGraphicsTester estimates from the measured frame rate, lowest
/// first.
/// </summary>
public enum QualityEnum
{
	Low,
	Medium,
	High,
	Ultra
}
