namespace RentaZo.Common
{
	/// <summary>
	/// The settings of a pre-translation and statistics run (a template's automated action or the
	/// options of a run), handed to the screen that edits them.
	/// </summary>
	public interface IPreTranslateAndStatisticsSettings
	{
	}
}
