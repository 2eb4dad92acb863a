/// Setting for the type of zones to configure.
public enum ADCVideoZoneType
{
	/// <summary>
	/// No zone type is configured.
	/// </summary>
	None,
	Interstitial,
	V4VC
}
