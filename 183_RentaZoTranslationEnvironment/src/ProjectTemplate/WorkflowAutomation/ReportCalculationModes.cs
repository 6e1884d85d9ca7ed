/*
 * Names the three report calculation bases as short constants and turns one of them into its
 * localized label. A value outside 0 to 2 throws ArgumentOutOfRangeException naming the
 * calculationMode parameter.
 */
using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation;

public class ReportCalculationModes
{
    public const short Segments = 0;
    public const short Words = 1;
    public const short Characters = 2;

    /// <summary>
    /// Each case reads the localized string through the resource manager singleton again on every
    /// call.
    /// </summary>
    public static string GetLocalizedCalculationMode( short calculationMode )
    {
        switch (calculationMode)
        {
            case Segments:
                return RentaZoResourceManager.Instance.GetTrickyString("AutomatedActionSettings.ExportableReports.CalculationBase.Segments" );

            case Words:
                return RentaZoResourceManager.Instance.GetTrickyString("AutomatedActionSettings.ExportableReports.CalculationBase.Words" );

            case Characters:
                return RentaZoResourceManager.Instance.GetTrickyString("AutomatedActionSettings.ExportableReports.CalculationBase.Characters" );

            default:
                throw new ArgumentOutOfRangeException(nameof(calculationMode));
        }
    }
}
