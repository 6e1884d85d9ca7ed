/*
 * Tracks the import wizard's problems in three WarningAndErrorContainer instances: source
 * language, target language and settings. Callers report typed errors and warnings, and each one
 * is turned into a localized message in the container for its area. The matching change delegate
 * is raised only when that container reports a change. Read-only properties work out per-area and
 * overall flags, totals, icon paths and tooltips from the containers' State, lists and Tooltip. A
 * list item model can fill a new handler through the model-based constructor once its reading has
 * finished.
 */
using RentaZo.Controls.WPF;
using RentaZo.Common;

namespace RentaZo.TranslationMemory.GUI.Import
{
    public class ImportTMFilesWarningAndErrorHandler
    {
        // Step project
        private WarningAndErrorContainer SourceLanguageWarningAndErrorContainer;
        /// <summary>
        /// Source-language and target-language problems sit in separate containers, so a problem on
        /// one side never changes the other side's state, icon or tooltip.
        /// </summary>
        private WarningAndErrorContainer TargetLanguageWarningAndErrorContainer;
        // Step settings
        private WarningAndErrorContainer SettingsWarningAndErrorContainer;

        /// <summary>
        /// These are WPF resource paths into this assembly. getIcon hands them out, and because
        /// they are public static, a change applies to every handler.
        /// </summary>
        public static string WarningIcon = "/RentaZo.TranslationMemory.GUI;component/Import/BatchImportWizard/Resources/Warning_64.png";
        public static string ErrorIcon = "/RentaZo.TranslationMemory.GUI;component/Import/BatchImportWizard/Resources/Error_64.png";
        /// <summary>
        /// getIcon returns this for any container state other than Warning or Error.
        /// </summary>
        public static string DefaultIcon = string.Empty;

        /// <summary>
        /// The on… helpers invoke these delegates, always with true as the first argument and the
        /// caller's alertList as the second.
        /// </summary>
        public WaringAndErrorContainerChanged SourceLanguageWarningAndErrorChanged;
        public WaringAndErrorContainerChanged TargetLanguageWarningAndErrorChanged;
        public WaringAndErrorContainerChanged SettingsWarningAndErrorChanged;
        /// <summary>
        /// The null check is needed because invoking a delegate with no subscribers would throw a
        /// NullReferenceException.
        /// </summary>
        private void onSourceLanguageWarningAndErrorChanged(bool alertList = false)
        {
            if (SourceLanguageWarningAndErrorChanged != null)
                SourceLanguageWarningAndErrorChanged.Invoke(true, alertList);
        }

        private void onTargetLanguageWarningAndErrorChanged(bool alertList = false)
        {
            if (TargetLanguageWarningAndErrorChanged != null)
                TargetLanguageWarningAndErrorChanged.Invoke(true, alertList);
        }

        private void onSettingsWarningAndErrorChanged(bool alertList = false)
        {
            if (SettingsWarningAndErrorChanged != null)
                SettingsWarningAndErrorChanged.Invoke(true, alertList);
        }

        /// <summary>
        /// Every property and Add/Remove method dereferences these three containers, so they must
        /// exist before any other member is used.
        /// </summary>
        public ImportTMFilesWarningAndErrorHandler()
        {
            this.SourceLanguageWarningAndErrorContainer = new WarningAndErrorContainer();
            this.TargetLanguageWarningAndErrorContainer = new WarningAndErrorContainer();
            this.SettingsWarningAndErrorContainer = new WarningAndErrorContainer();
        }

        /// <summary>
        /// Chaining to this() creates the containers before the model receives this handler and
        /// starts adding problems to it. If ReadingFinished is false, the handler stays empty.
        /// </summary>
        public ImportTMFilesWarningAndErrorHandler(ImportTMFilesListItemModelBase model)
            : this()
        {
            if (model.ReadingFinished)
            {
                model.CheckForErrorsAndWarnings(this);
            }
        }

        /// <summary>
        /// Each error type maps to exactly one container and one resource key. The delegate fires
        /// only when the container's AddError returns true, so a call it reports as no change
        /// raises nothing. Unlisted enum values fall through to default and are ignored.
        /// </summary>
        public void AddError(ImportTMFilesErrorType type, bool alertList)
        {
            switch (type)
            {
                // NoSourceLanguage and InvalidSourceLanguage both go to the source container but
                // use different message keys.
                case ImportTMFilesErrorType.NoSourceLanguage:
                    if (SourceLanguageWarningAndErrorContainer.AddError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.NoSourceLanguage")))
                        onSourceLanguageWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesErrorType.NoTargetLanguage:
                    if (TargetLanguageWarningAndErrorContainer.AddError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.NoTargetLanguage")))
                        onTargetLanguageWarningAndErrorChanged(alertList);
                    break;
                // This is the only error type that goes to the settings container.
                case ImportTMFilesErrorType.SourceAndTargetNotSelected:
                    if (SettingsWarningAndErrorContainer.AddError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.SourceAndTargetNotSelected")))
                        onSettingsWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesErrorType.InvalidSourceLanguage:
                    if (SourceLanguageWarningAndErrorContainer.AddError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.InvalidLanguage")))
                        onSourceLanguageWarningAndErrorChanged(alertList);
                    break;
                // InvalidSourceLanguage and InvalidTargetLanguage share the InvalidLanguage
                // message text and differ only in the container that gets it.
                case ImportTMFilesErrorType.InvalidTargetLanguage:
                    if (TargetLanguageWarningAndErrorContainer.AddError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.InvalidLanguage")))
                        onTargetLanguageWarningAndErrorChanged(alertList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors AddError case for case. A message is removed by the same resource string it was
        /// added with, so a key changed in one method must be changed in the other as well.
        /// </summary>
        public void RemoveError(ImportTMFilesErrorType type, bool alertList)
        {
            switch (type)
            {
                case ImportTMFilesErrorType.NoSourceLanguage:
                    if (SourceLanguageWarningAndErrorContainer.RemoveError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.NoSourceLanguage")))
                        onSourceLanguageWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesErrorType.NoTargetLanguage:
                    if (TargetLanguageWarningAndErrorContainer.RemoveError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.NoTargetLanguage")))
                        onTargetLanguageWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesErrorType.SourceAndTargetNotSelected:
                    if (SettingsWarningAndErrorContainer.RemoveError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.SourceAndTargetNotSelected")))
                        onSettingsWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesErrorType.InvalidSourceLanguage:
                    if (SourceLanguageWarningAndErrorContainer.RemoveError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.InvalidLanguage")))
                        onSourceLanguageWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesErrorType.InvalidTargetLanguage:
                    if (TargetLanguageWarningAndErrorContainer.RemoveError(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.InvalidLanguage")))
                        onTargetLanguageWarningAndErrorChanged(alertList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both warning types go to the source or target container. No warning type here touches
        /// the settings container.
        /// </summary>
        public void AddWarning(ImportTMFilesWarningType type, bool alertList)
        {
            switch (type)
            {
                case ImportTMFilesWarningType.SourceLanguageMismatch:
                    if (SourceLanguageWarningAndErrorContainer.AddWarning(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.SourceLanguageMismatch")))
                        onSourceLanguageWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesWarningType.TargetLanguageMismatch:
                    if (TargetLanguageWarningAndErrorContainer.AddWarning(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.TargetLanguageMismatch")))
                        onTargetLanguageWarningAndErrorChanged(alertList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors AddWarning and uses the same resource keys, so the message that was added is the
        /// one removed.
        /// </summary>
        public void RemoveWarning(ImportTMFilesWarningType type, bool alertList)
        {
            switch (type)
            {
                case ImportTMFilesWarningType.SourceLanguageMismatch:
                    if (SourceLanguageWarningAndErrorContainer.RemoveWarning(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.SourceLanguageMismatch")))
                        onSourceLanguageWarningAndErrorChanged(alertList);
                    break;
                case ImportTMFilesWarningType.TargetLanguageMismatch:
                    if (TargetLanguageWarningAndErrorContainer.RemoveWarning(RentaZoResourceManager.Instance.GetString("TM.Import.BatchImportWizardViewModel.ImportTMFilesWarningAndErrorHandler.TargetLanguageMismatch")))
                        onTargetLanguageWarningAndErrorChanged(alertList);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This tests the container's single State value. When State is Error it returns false,
        /// whatever the Warnings list holds.
        /// </summary>
        public bool HasSourceLanguageWarning
        {
            get
            {
                return this.SourceLanguageWarningAndErrorContainer.State == WarningAndErrorContainerState.Warning;
            }
        }

        public bool HasSourceLanguageError
        {
            get
            {
                return this.SourceLanguageWarningAndErrorContainer.State == WarningAndErrorContainerState.Error;
            }
        }

        /// <summary>
        /// This is true when State is either Warning or Error.
        /// </summary>
        public bool HasSourceLanguageWarningOrError
        {
            get
            {
                return this.HasSourceLanguageWarning || this.HasSourceLanguageError;
            }
        }

        public bool HasTargetLanguageWarning
        {
            get
            {
                return this.TargetLanguageWarningAndErrorContainer.State == WarningAndErrorContainerState.Warning;
            }
        }

        public bool HasTargetLanguageError
        {
            get
            {
                return this.TargetLanguageWarningAndErrorContainer.State == WarningAndErrorContainerState.Error;
            }
        }

        public bool HasTargetLanguageWarningOrError
        {
            get
            {
                return this.HasTargetLanguageWarning || this.HasTargetLanguageError;
            }
        }

        public bool HasSettingsWarning
        {
            get
            {
                return this.SettingsWarningAndErrorContainer.State == WarningAndErrorContainerState.Warning;
            }
        }

        public bool HasSettingsError
        {
            get
            {
                return this.SettingsWarningAndErrorContainer.State == WarningAndErrorContainerState.Error;
            }
        }

        public bool HasSettingsWarningOrError
        {
            get
            {
                return this.HasSettingsWarning || this.HasSettingsError;
            }
        }

        /// <summary>
        /// This combines the three per-area Warning states, so one warning in any area is enough.
        /// </summary>
        public bool HasWarning
        {
            get { return this.HasSourceLanguageWarning || this.HasTargetLanguageWarning || this.HasSettingsWarning; }
        }

        public bool HasError
        {
            get { return this.HasSourceLanguageError || this.HasTargetLanguageError || this.HasSettingsError; }
        }

        /// <summary>
        /// This sums list sizes rather than states. For example, one source warning plus one target
        /// warning gives 2, even if the target container's State is Error.
        /// </summary>
        public int WarningCount
        {
            get
            {
                return this.SourceLanguageWarningAndErrorContainer.Warnings.Count +
                    this.TargetLanguageWarningAndErrorContainer.Warnings.Count +
                    this.SettingsWarningAndErrorContainer.Warnings.Count;
            }
        }

        public int ErrorCount
        {
            get
            {
                return this.SourceLanguageWarningAndErrorContainer.Errors.Count +
                    this.TargetLanguageWarningAndErrorContainer.Errors.Count +
                    this.SettingsWarningAndErrorContainer.Errors.Count;
            }
        }

        /// <summary>
        /// The icon path follows the container State through getIcon. The tooltip properties below
        /// pass the container's Tooltip through unchanged.
        /// </summary>
        public string SourceLanguageProblemIcon
        {
            get
            {
                return this.getIcon(this.SourceLanguageWarningAndErrorContainer.State);
            }
        }

        public string TargetLanguageProblemIcon
        {
            get
            {
                return this.getIcon(this.TargetLanguageWarningAndErrorContainer.State);
            }
        }

        public string SettingsProblemIcon
        {
            get
            {
                return this.getIcon(this.SettingsWarningAndErrorContainer.State);
            }
        }

        /// <summary>
        /// Warning maps to WarningIcon and Error maps to ErrorIcon. Every other state maps to
        /// DefaultIcon.
        /// </summary>
        private string getIcon(WarningAndErrorContainerState state)
        {
            switch (state)
            {
                case WarningAndErrorContainerState.Warning:
                    return ImportTMFilesWarningAndErrorHandler.WarningIcon;
                case WarningAndErrorContainerState.Error:
                    return ImportTMFilesWarningAndErrorHandler.ErrorIcon;
                default:
                    return ImportTMFilesWarningAndErrorHandler.DefaultIcon;
            }
        }

        public string SourceLanguageProblemTooltip
        {
            get
            {
                return this.SourceLanguageWarningAndErrorContainer.Tooltip;
            }
        }

        public string TargetLanguageProblemTooltip
        {
            get
            {
                return this.TargetLanguageWarningAndErrorContainer.Tooltip;
            }
        }

        public string SettingsProblemTooltip
        {
            get
            {
                return this.SettingsWarningAndErrorContainer.Tooltip;
            }
        }

        /// <summary>
        /// Because this enum is nested, code outside the class refers to it as
        /// ImportTMFilesWarningAndErrorHandler.ImportTMFilesErrorType.
        /// </summary>
        public enum ImportTMFilesErrorType
        {
            NoSourceLanguage,
            NoTargetLanguage,
            SourceAndTargetNotSelected,
            InvalidSourceLanguage,
            InvalidTargetLanguage,
        }

        /// <summary>
        /// There is no settings warning type, so AddWarning can only reach the source and target
        /// containers.
        /// </summary>
        public enum ImportTMFilesWarningType
        {
            SourceLanguageMismatch,
            TargetLanguageMismatch,
        }
    }
}
