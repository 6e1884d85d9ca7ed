namespace RentaZo.Project.Dialogs.LanguageTerminal.NewProjectWizard
{
	/// <summary>
	/// The project-information step of the Language Terminal new-project wizard (in no part; written from
	/// LTConversionExtensions, its only caller): the choices it offers for costing and time logging, which
	/// LTConversionExtensions.ToDto maps to the values sent to the server.
	/// </summary>
	public class LTProjectInformationViewModel
	{
		public enum CostCalculationMethods
		{
			OnlyFlat,
			FlatAndDetailed
		}

		public enum LoggingMethods
		{
			AllowLoggingForAll,
			AllowLoggingForInHouse,
			AllowLoggingForExternal
		}
	}
}
