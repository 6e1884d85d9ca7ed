/*
 * Maps the new-project wizard's view-model enums for cost calculation and logging onto the
 * matching server DTO enums, so project settings can be sent to the server.
 */
#region using


using RentaZo.Networking.Common.LanguageTerminal;

#endregion

namespace RentaZo.Project.Dialogs.LanguageTerminal.NewProjectWizard
{
	public static class LTConversionExtensions
	{
		public static LTServerProjectModificationInfo.CostCalculationMethods ToDto(this LTProjectInformationViewModel.CostCalculationMethods vm)
		{
			switch (vm)
			{
				case LTProjectInformationViewModel.CostCalculationMethods.OnlyFlat:
					return LTServerProjectModificationInfo.CostCalculationMethods.OnlyFlat;
				case LTProjectInformationViewModel.CostCalculationMethods.FlatAndDetailed:
				// Any value not listed, including values added later, maps to FlatAndDetailed.
				default:
					return LTServerProjectModificationInfo.CostCalculationMethods.FlatAndDetailed;
			}
		}

		public static LTServerProjectModificationInfo.LoggingMethods ToDto(this LTProjectInformationViewModel.LoggingMethods vm)
		{
			switch (vm)
			{
				case LTProjectInformationViewModel.LoggingMethods.AllowLoggingForAll:
					return LTServerProjectModificationInfo.LoggingMethods.AllowLoggingForAll;
				case LTProjectInformationViewModel.LoggingMethods.AllowLoggingForInHouse:
					return LTServerProjectModificationInfo.LoggingMethods.AllowLoggingForInHouse;
				case LTProjectInformationViewModel.LoggingMethods.AllowLoggingForExternal:
				// Any value not listed maps to AllowLoggingForExternal, the same result as that
				// explicit case.
				default:
					return LTServerProjectModificationInfo.LoggingMethods.AllowLoggingForExternal;
			}
		}
	}
}
