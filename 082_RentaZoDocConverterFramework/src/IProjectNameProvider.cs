namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// What the older filter settings screens (064's ConverterConfigForm and MultiAlignDocFilterSettingsControl, 120's
	/// import controllers) are handed to name the project a filter imports into; written from its callers, which
	/// keep and pass it on but call no member of it.
	/// </summary>
	public interface IProjectNameProvider
	{
	}
}
