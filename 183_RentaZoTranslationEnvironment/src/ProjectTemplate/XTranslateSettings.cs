/*
 * Holds the options of the XTranslate automated action as public fields: the scenario, the source
 * filter, the expected state after the run, and switches for context IDs, inserting empty
 * translations and auto-locking. The constructor sets the defaults, and Clone copies all six
 * fields into a new instance with the same scope. IsTheSame compares the six fields after a type
 * check and the base comparison.
 */
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public class XTranslateSettings : AutomatedActionSettingsBase
{
    public XTranslateScenario XTranslateScenario;

    public bool WorkWithContextIds;

    public XTranslateSourceFilter SelectedSourceType;

    public bool InsertEmptyTanslations;

    public ExpectedFinalTranslationState ExpectedStateAfterXtranslate;

    public bool AutoLock;



    public XTranslateSettings() : this(AutomatedActionScopes.Documents) {}

    /// <summary>
    /// Defaults: NewRevision scenario, AllTarget source filter, CopyFromSourceVersion final state
    /// and AutoLock on, with the other two switches off.
    /// </summary>
    public XTranslateSettings( AutomatedActionScopes scope ) : base(scope)
    {
        XTranslateScenario = XTranslateScenario.NewRevision;
        WorkWithContextIds = false;
        SelectedSourceType = XTranslateSourceFilter.AllTarget;
        InsertEmptyTanslations = false;
        ExpectedStateAfterXtranslate = ExpectedFinalTranslationState.CopyFromSourceVersion;
        AutoLock = true;
    }

    public override AutomatedActionSettingsBase Clone() => new XTranslateSettings(Scope)
    {
        XTranslateScenario = XTranslateScenario,
        WorkWithContextIds = WorkWithContextIds,
        SelectedSourceType = SelectedSourceType,
        InsertEmptyTanslations = InsertEmptyTanslations,
        ExpectedStateAfterXtranslate = ExpectedStateAfterXtranslate,
        AutoLock = AutoLock
    };

    public override bool IsTheSame( AutomatedActionSettingsBase originalData )
    {
        // Any other settings type, or null, compares as different before the base comparison runs.
        XTranslateSettings settingsToCompare = originalData as XTranslateSettings;
        if( settingsToCompare == null )
            return false;

        return base.IsTheSame(originalData) &&
                XTranslateScenario == settingsToCompare.XTranslateScenario &&
                WorkWithContextIds == settingsToCompare.WorkWithContextIds &&
                SelectedSourceType == settingsToCompare.SelectedSourceType &&
                InsertEmptyTanslations == settingsToCompare.InsertEmptyTanslations &&
                ExpectedStateAfterXtranslate == settingsToCompare.ExpectedStateAfterXtranslate &&
                AutoLock == settingsToCompare.AutoLock;
    }

    /// <summary>
    /// XTranslate settings never report as empty.
    /// </summary>
    public override bool IsEmpty => false;

}
