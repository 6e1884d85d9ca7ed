/*
 * Extends the analysis report settings with options for pre-translation acceptance and for which
 * translation memories and corpora take part. IsTMIncluded decides from three flags whether a
 * given memory counts. Clone copies every base field and own field into a new instance with the
 * same scope, and IsTheSame adds the own fields to the base comparison.
 */
using System;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;

[Serializable]
public class CreateAnalysisReportWithMtSettings : CreateAnalysisReportSettings
{
    public CreateAnalysisReportWithMtSettings()
        : this(AutomatedActionScopes.Documents)
    {
        
    }

    public PreTranslateAcceptance Acceptance;

    public bool OnlyUnambiguousMatches;

    /// <summary>
    /// Field initializers run before the base constructor, so these four flags start true in every
    /// instance.
    /// </summary>
    public bool UseWorkingTM = true;

    public bool UseMasterTM = true;

    public bool UseReferenceTMs = true;

    public bool UseLiveDocsCorpora = true;

    /// <summary>
    /// A memory is included if it is primary and UseWorkingTM is set, or if it is master and
    /// UseMasterTM is set. Only a memory that is neither primary nor master falls back to
    /// UseReferenceTMs. Example: isPrimary true, isMaster false, UseWorkingTM false and
    /// UseReferenceTMs true gives false. A memory flagged both primary and master is included if
    /// either of the first two flags is set.
    /// </summary>
    public bool IsTMIncluded( bool isPrimary, bool isMaster )
    {
        if( isPrimary && UseWorkingTM )
            return true;

        if( isMaster && UseMasterTM )
            return true;

        return !isPrimary && !isMaster && UseReferenceTMs;
    }


    public CreateAnalysisReportWithMtSettings( AutomatedActionScopes scope )
        : base( scope )
    {
        // Constructor defaults: any match is accepted and OnlyUnambiguousMatches is off.
        Acceptance = PreTranslateAcceptance.AnyMatch;
        OnlyUnambiguousMatches = false;
    }

    /// <summary>
    /// The base fields are listed by hand here, so a field added to the base class but not listed
    /// keeps its constructor default in the copy.
    /// </summary>
    public override AutomatedActionSettingsBase Clone() => new CreateAnalysisReportWithMtSettings(Scope)
    {
                                                                  UseProjectTMsAndCorpora = UseProjectTMsAndCorpora,
                                                                  CalculateHomogenity = CalculateHomogenity,
                                                                  DisableCrossFileRepetition = DisableCrossFileRepetition,
                                                                  IncludeLockedRows = IncludeLockedRows,
                                                                  TagWordWeight = TagWordWeight,
                                                                  TagCharWeight = TagCharWeight,
                                                                  IncludeSpacesInCharCounts = IncludeSpacesInCharCounts,
                                                                  ShowWeightedCounts = ShowWeightedCounts,
                                                                  RepetitionPreferenceOver100 = RepetitionPreferenceOver100,
                                                                  WordCountMode = WordCountMode,
                                                                  Comment = Comment,
                                                                  ExportToFile = ExportToFile,
                                                                  SeparateFiles = SeparateFiles,
                                                                  ExportFormat = ExportFormat,
                                                                  ExportPathRule = ExportPathRule,
                                                                  ReportCalculationMode = ReportCalculationMode,
                                                                  Acceptance = Acceptance,
                                                                  OnlyUnambiguousMatches = OnlyUnambiguousMatches ,
                                                                  UseWorkingTM = UseWorkingTM,
                                                                  UseMasterTM = UseMasterTM,
                                                                  UseReferenceTMs = UseReferenceTMs,
                                                                  UseLiveDocsCorpora = UseLiveDocsCorpora
    };

    public override bool IsTheSame( AutomatedActionSettingsBase originalData )
    {
        CreateAnalysisReportWithMtSettings settingsToCompare = originalData as CreateAnalysisReportWithMtSettings;

        // base.IsTheSame runs first. When originalData is not a
        // CreateAnalysisReportWithMtSettings, the null check then returns false before any own
        // field is read.
        return base.IsTheSame( originalData ) &&
               settingsToCompare != null &&
               Acceptance == settingsToCompare.Acceptance &&
               OnlyUnambiguousMatches == settingsToCompare.OnlyUnambiguousMatches &&
               UseWorkingTM == settingsToCompare.UseWorkingTM &&
               UseMasterTM == settingsToCompare.UseMasterTM &&
               UseReferenceTMs == settingsToCompare.UseReferenceTMs &&
               UseLiveDocsCorpora == settingsToCompare.UseLiveDocsCorpora;
    }
}
