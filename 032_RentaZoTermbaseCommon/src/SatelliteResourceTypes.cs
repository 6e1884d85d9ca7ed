namespace RentaZo.Termbase.Common;

/// <summary>
/// Interpretation of the satellite resource: image, ...
/// </summary>
public enum SatelliteResourceTypes
{
	/// <summary>
	/// None is the default value of the enum.
	/// </summary>
	None,		// value could not be determined
	Image		// value is an image
}
