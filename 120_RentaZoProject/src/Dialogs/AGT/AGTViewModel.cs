/*
 * View model for the AGT pre-translation settings dialog, holding scope, overwrite, lookup, match
 * count, term base and formality choices. The bool constructor fills fixed defaults for an
 * interactive run, while the settings constructor copies a PreTranslateWithAiSettings object into
 * the properties, and StoreGuiInAutomatedActionSettings writes them back. Each of the three
 * nullable Raw numbers is validated on every set: its validator clears and re-adds its own entry
 * in errorsByProperty, raises ErrorsChanged for INotifyDataErrorInfo, republishes its error list
 * property and recomputes IsFormValid from all entries. The non-nullable wrappers read the Raw
 * value or fall back to the range minimum.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Project.ProjectOperations.AGT;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;

namespace RentaZo.Project.Dialogs.AGT
{
    public class AGTViewModel : ViewModelBase, INotifyDataErrorInfo
    {
        private const string agtDocumentationUrl = @"https://helpcenter.vendor.example/hc/en-us/sections/13571122006418-Start-translating-with-AGT";
        /// <summary>
        /// A help file name rather than an address; ShowHelp passes it to HelpHelper.ShowHelp and
        /// it is not exposed as a property.
        /// </summary>
        private const string agtHelpDocument = "pre-translate-with-agt.html";
        private const string agtConfigUrl = @"https://agt.vendor.example";
        private const string settingsHelpUrl = @"https://docs.vendor.example/helpcenter/Products/AGT/Use-cases.htm";

        /// <summary>
        /// Inclusive ranges for the validators and the error message; each Min value is also what
        /// the non-nullable wrapper returns when its Raw value is null.
        /// </summary>
        private const int overwriteSegmentMatchRateThresholdMinValue = 0;
        private const int overwriteSegmentMatchRateThresholdMaxValue = 100;

        /// <summary>
        /// A null RawMaxMatches reads as 2 through MaxMatches, and anything from 2 to 20 passes
        /// validation.
        /// </summary>
        private const int maxMatchesMinValue = 2;
        private const int maxMatchesMaxValue = 20;

        private const int lookupThresholdMinValue = 50;
        private const int lookupThresholdMaxValue = 95;

        /// <summary>
        /// Not bound to the scope selector by this class; AGTWindow copies the selector's Scope
        /// into it when OK is accepted.
        /// </summary>
        private Scope scope;

        private bool shouldOverwriteSegmentBelowMatchRate;
        /// <summary>
        /// Null means no number entered; each validator decides whether that is an error, and the
        /// wrappers map null to the range minimum.
        /// </summary>
        private int? rawOverwriteSegmentMatchRateThreshold;
        private int? rawLookupThreshold;
        private int? rawMaxMatches;
        private bool shouldSkipSegmentsWithoutLookupResults;
        private bool preferTBHits;
        private bool omitShorterTBHits;
        private AGTFormalityParameter formality;

        /// <summary>
        /// A key exists only while its property has at least one message: AddError creates the key
        /// together with a message and ClearError removes the whole key. HasErrors can therefore
        /// just test whether any key is present.
        /// </summary>
        private readonly Dictionary<string, List<string>> errorsByProperty = new Dictionary<string, List<string>>();

        /// <summary>
        /// Each validator replaces its list with a new instance after every check, so Set always
        /// sees a different reference and raises a property change.
        /// </summary>
        private List<string> maxMatchesErrors = new List<string>();
        private List<string> lookupThresholdErrors = new List<string>();
        private List<string> overwriteSegmentMatchRateThresholdErrors = new List<string>();
        /// <summary>
        /// Set only by the validators. The bool constructor assigns fields directly and runs none,
        /// so there it stays false until a validated property changes.
        /// </summary>
        private bool isFormValid;

        private PreTranslateWithAiSettings automatedActionSettings;

        /// <summary>
        /// Interactive mode: defaults go straight into the backing fields, which skips validation
        /// and change notifications. The defaults 85, 60 and 5 all lie inside their ranges. The
        /// title resource is chosen by whether AGT is available.
        /// </summary>
        public AGTViewModel(bool isAGTAvailable)
        {
            scope = Scope.AllFilesAndTargetGeneratingFilters;
            shouldOverwriteSegmentBelowMatchRate = true;
            rawOverwriteSegmentMatchRateThreshold = 85;
            rawLookupThreshold = 60;
            rawMaxMatches = 5;
            shouldSkipSegmentsWithoutLookupResults = true;
            preferTBHits = false;
            omitShorterTBHits = true;
            formality = AGTFormalityParameter.Formal;
            IsAGTAvailable = isAGTAvailable;
            IsInAutomationContext = false;
            AGTWindowTitle = IsAGTAvailable ? RentaZoResourceManager.Instance.GetString("AGTWindow.DefaultTitle") : RentaZoResourceManager.Instance.GetString("AGTWindow.NoAgtTitle");
            HelpCommand = new RelayCommand(ShowHelp);
            OpenUrlCommand = new RelayCommand(OpenUrl);
            AGTConfigUrl = agtConfigUrl;
            AGTDocumentationUrl = agtDocumentationUrl;
            SettingsHelpUrl = settingsHelpUrl;
        }

        /// <summary>
        /// Automation mode: AGT is treated as available, and assigning AutomatedActionSettings
        /// copies the stored values through the public setters, so every number is validated at
        /// once. The settings object must not be null, because the copy dereferences it.
        /// </summary>
        public AGTViewModel(PreTranslateWithAiSettings automatedActionSettings)
        {
            IsInAutomationContext = true;
            IsAGTAvailable = true;

            AGTWindowTitle = RentaZoResourceManager.Instance.GetString("AGTWindow.AutomationTitle");
            AutomatedActionSettings = automatedActionSettings;

            HelpCommand = new RelayCommand(ShowHelp);
            OpenUrlCommand = new RelayCommand(OpenUrl);
            AGTConfigUrl = agtConfigUrl;
            AGTDocumentationUrl = agtDocumentationUrl;
            SettingsHelpUrl = settingsHelpUrl;
        }

        public List<string> MaxMatchesErrors { get => maxMatchesErrors; set => Set(ref maxMatchesErrors, value); }

        public List<string> LookupThresholdErrors { get => lookupThresholdErrors; set => Set(ref lookupThresholdErrors, value); }

        public List<string> OverwriteSegmentMatchRateThresholdErrors { get => overwriteSegmentMatchRateThresholdErrors; set => Set(ref overwriteSegmentMatchRateThresholdErrors, value); }

        public bool IsFormValid
        {
            get => isFormValid;

            set => Set(ref isFormValid, value);
        }

        public Scope Scope
        {
            get
            {
                return scope;
            }

            set
            {
                Set(ref scope, value);
            }
        }

        public bool ShouldOverwriteSegmentBelowMatchRate
        {
            get
            {
                return shouldOverwriteSegmentBelowMatchRate;
            }

            set
            {
                Set(ref shouldOverwriteSegmentBelowMatchRate, value);
                // Revalidates the threshold because a null threshold is an error only while
                // overwriting is enabled; turning overwriting off clears that error.
                ValidateRawOverwriteSegmentMatchRateThreshold();
            }
        }

        public int? RawOverwriteSegmentMatchRateThreshold
        {
            get
            {
                return rawOverwriteSegmentMatchRateThreshold;
            }

            set
            {
                Set(ref rawOverwriteSegmentMatchRateThreshold, value);
                ValidateRawOverwriteSegmentMatchRateThreshold();
            }
        }

        /// <summary>
        /// A null threshold reads as 0. Setting this goes through
        /// RawOverwriteSegmentMatchRateThreshold, so the value is stored, notified and validated
        /// there.
        /// </summary>
        public int OverwriteSegmentMatchRateThreshold
        {
            get
            {
                return rawOverwriteSegmentMatchRateThreshold ?? overwriteSegmentMatchRateThresholdMinValue;
            }

            set
            {
                RawOverwriteSegmentMatchRateThreshold = value;
            }
        }

        public int? RawLookupThreshold
        {
            get
            {
                return rawLookupThreshold;
            }

            set
            {
                Set(ref rawLookupThreshold, value);
                ValidateRawLookupThreshold();
            }
        }

        /// <summary>
        /// A null lookup threshold reads as 50; a set is routed through RawLookupThreshold for
        /// validation.
        /// </summary>
        public int LookupThreshold
        {
            get
            {
                return rawLookupThreshold ?? lookupThresholdMinValue;
            }

            set
            {
                RawLookupThreshold = value;
            }
        }

        /// <summary>
        /// Fixed at 1 and not checked by any validator.
        /// </summary>
        public int MinMatches
        {
            get
            {
                return 1;
            }
        }

        public int? RawMaxMatches
        {
            get
            {
                return rawMaxMatches;
            }

            set
            {
                Set(ref rawMaxMatches, value);
                ValidateRawMaxMatches();
            }
        }

        /// <summary>
        /// A null RawMaxMatches reads as 2; a set is routed through RawMaxMatches for validation.
        /// </summary>
        public int MaxMatches
        {
            get
            {
                return RawMaxMatches ?? maxMatchesMinValue;
            }

            set
            {
                RawMaxMatches = value;
            }
        }

        public bool ShouldSkipSegmentsWithoutLookupResults
        {
            get
            {
                return shouldSkipSegmentsWithoutLookupResults;
            }

            set
            {
                Set(ref shouldSkipSegmentsWithoutLookupResults, value);
            }
        }

        public bool PreferTBHits
        {
            get
            {
                return preferTBHits;
            }

            set
            {
                Set(ref preferTBHits, value);
            }
        }

        public bool OmitShorterTBHits
        {
            get
            {
                return omitShorterTBHits;
            }

            set
            {
                Set(ref omitShorterTBHits, value);
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification, and IsMTSettingsConfigsEnabled is
        /// derived from it, so neither raises PropertyChanged when it is assigned.
        /// </summary>
        public bool IsMTSettingsPredefined { get; set; }

        public bool IsAGTAvailable { get; }

        public ICommand HelpCommand { get; }

        public ICommand OpenUrlCommand { get; }

        public string AGTConfigUrl { get; }

        public string AGTDocumentationUrl { get; }

        public string AGTWindowTitle { get; }

        public string SettingsHelpUrl { get; }

        public AGTFormalityParameter Formality
        {
            get => formality;
            set => Set(ref formality, value);
        }

        public bool IsInAutomationContext { get; }

        public bool IsMTSettingsConfigsEnabled => !IsMTSettingsPredefined;

        /// <summary>
        /// Raised only with the Raw property names, so errors reach bindings on those names and not
        /// on the non-nullable wrappers.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Write-only: it keeps the reference and at once copies its values into the properties.
        /// Edits made in the dialog reach the object only when StoreGuiInAutomatedActionSettings is
        /// called.
        /// </summary>
        public PreTranslateWithAiSettings AutomatedActionSettings
        {
            set
            {
                automatedActionSettings = value;

                StoreAutomatedActionSettingsInGui();
            }
        }

        public bool HasErrors => errorsByProperty.Any();

        /// <summary>
        /// ShouldOverwriteSegmentBelowMatchRate is set before the threshold, so the threshold's own
        /// validation runs last and uses the final flag. The int setters never pass null, so only
        /// range errors can arise here; for example, a stored lookup threshold of 40 is below 50
        /// and adds an error. Formality is cast between two enum types by underlying value.
        /// </summary>
        private void StoreAutomatedActionSettingsInGui()
        {
            ShouldOverwriteSegmentBelowMatchRate = automatedActionSettings.ShouldOverwriteSegmentBelowMatchRate;
            OverwriteSegmentMatchRateThreshold = automatedActionSettings.OverwriteSegmentMatchRateThreshold;
            LookupThreshold = automatedActionSettings.FuzzyLookupThreshold;
            MaxMatches = automatedActionSettings.MaxFuzzyHitCountToSend;
            ShouldSkipSegmentsWithoutLookupResults = automatedActionSettings.ShouldSkipSegmentsWithoutLookupResults;
            PreferTBHits = automatedActionSettings.PreferTBHits;
            OmitShorterTBHits = automatedActionSettings.OmitShorterTBHits;
            Formality = (AGTFormalityParameter)automatedActionSettings.Formality;
        }

        /// <summary>
        /// Null Raw values are written as their range minimum through the non-nullable getters; for
        /// example, overwriting disabled with an empty threshold writes 0. After the bool
        /// constructor automatedActionSettings is null, so this throws there. AGTWindow calls it
        /// only in automation mode and only when HasErrors is false.
        /// </summary>
        public void StoreGuiInAutomatedActionSettings()
        {
            automatedActionSettings.ShouldOverwriteSegmentBelowMatchRate = ShouldOverwriteSegmentBelowMatchRate;
            automatedActionSettings.OverwriteSegmentMatchRateThreshold = OverwriteSegmentMatchRateThreshold;
            automatedActionSettings.FuzzyLookupThreshold = LookupThreshold;
            automatedActionSettings.MaxFuzzyHitCountToSend = MaxMatches;
            automatedActionSettings.ShouldSkipSegmentsWithoutLookupResults = ShouldSkipSegmentsWithoutLookupResults;
            automatedActionSettings.PreferTBHits = PreferTBHits;
            automatedActionSettings.OmitShorterTBHits = OmitShorterTBHits;
            automatedActionSettings.Formality = (PreTranslateWithAGTFormality)Formality;
        }

        /// <summary>
        /// Returns the stored list itself, or null for a name with no errors. A null name makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            return errorsByProperty.ContainsKey(propertyName) ? errorsByProperty[propertyName] : null;
        }

        /// <summary>
        /// Copies the messages into a new list, or returns an empty list when there are none, so
        /// the published error property never shares the dictionary's list.
        /// </summary>
        private List<string> GetErrorList(string propertyName)
        {
            return GetErrors(propertyName)?.Cast<string>().ToList() ?? new List<string>();
        }

        private void ShowHelp()
        {
            HelpHelper.ShowHelp(agtHelpDocument);
        }

        private void OpenUrl()
        {
            // The command ignores any parameter and always passes settingsHelpUrl to
            // Process.Start.
            Process.Start(settingsHelpUrl);
        }

        /// <summary>
        /// The two checks exclude each other. A null value fails only while overwriting is enabled,
        /// and a non-null value must lie in 0 to 100 even when overwriting is disabled. For
        /// example, an empty value with overwriting on fails, an empty value with overwriting off
        /// passes, and 120 fails either way.
        /// </summary>
        private void ValidateRawOverwriteSegmentMatchRateThreshold()
        {
            ClearError(nameof(RawOverwriteSegmentMatchRateThreshold));

            if (ShouldOverwriteSegmentBelowMatchRate && RawOverwriteSegmentMatchRateThreshold is null)
            {
                AddError(nameof(RawOverwriteSegmentMatchRateThreshold), ComposeRangeValidationErrorMessage(overwriteSegmentMatchRateThresholdMinValue, overwriteSegmentMatchRateThresholdMaxValue));
            }

            if (RawOverwriteSegmentMatchRateThreshold is not null && !IsBetweenInclusively(RawOverwriteSegmentMatchRateThreshold.Value, overwriteSegmentMatchRateThresholdMinValue, overwriteSegmentMatchRateThresholdMaxValue))
            {
                AddError(nameof(RawOverwriteSegmentMatchRateThreshold), ComposeRangeValidationErrorMessage(overwriteSegmentMatchRateThresholdMinValue, overwriteSegmentMatchRateThresholdMaxValue));
            }

            OverwriteSegmentMatchRateThresholdErrors = GetErrorList(nameof(RawOverwriteSegmentMatchRateThreshold));
            // HasErrors covers every property, so an error on another field still leaves the form
            // invalid.
            IsFormValid = !HasErrors;
        }

        /// <summary>
        /// Unlike the threshold, null is always an error here; for example, 1 or 21 fails, while 2
        /// and 20 pass.
        /// </summary>
        private void ValidateRawMaxMatches()
        {
            ClearError(nameof(RawMaxMatches));
            if (RawMaxMatches is null || !IsBetweenInclusively(RawMaxMatches.Value, maxMatchesMinValue, maxMatchesMaxValue))
            {
                AddError(nameof(RawMaxMatches), ComposeRangeValidationErrorMessage(maxMatchesMinValue, maxMatchesMaxValue));
            }

            MaxMatchesErrors = GetErrorList(nameof(RawMaxMatches));
            IsFormValid = !HasErrors;
        }

        /// <summary>
        /// Null or any value outside 50 to 95 fails; for example, 96 adds the message and 95 clears
        /// it.
        /// </summary>
        private void ValidateRawLookupThreshold()
        {
            ClearError(nameof(RawLookupThreshold));
            if (RawLookupThreshold is null || !IsBetweenInclusively(RawLookupThreshold.Value, lookupThresholdMinValue, lookupThresholdMaxValue))
            {
                AddError(nameof(RawLookupThreshold), ComposeRangeValidationErrorMessage(lookupThresholdMinValue, lookupThresholdMaxValue));
            }

            LookupThresholdErrors = GetErrorList(nameof(RawLookupThreshold));
            IsFormValid = !HasErrors;
        }

        private static bool IsBetweenInclusively(int value, int fromValue, int toValue)
        {
            return value >= fromValue && value <= toValue;
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Creates the list on first use and skips a message that is already present, raising
        /// ErrorsChanged only when a message is actually added.
        /// </summary>
        private void AddError(string propertyName, string errorMessage)
        {
            if (!errorsByProperty.ContainsKey(propertyName))
            {
                errorsByProperty[propertyName] = new List<string>();
            }

            if (!errorsByProperty[propertyName].Contains(errorMessage))
            {
                errorsByProperty[propertyName].Add(errorMessage);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Drops all messages for the property at once and raises ErrorsChanged only if there were
        /// any. Revalidating an invalid value therefore fires the event twice, once for the clear
        /// and once for the add.
        /// </summary>
        private void ClearError(string propertyName)
        {
            if (errorsByProperty.ContainsKey(propertyName))
            {
                errorsByProperty.Remove(propertyName);
                OnErrorsChanged(propertyName);
            }
        }

        /// <summary>
        /// Formats the localized template with min and max as its arguments; a null value and an
        /// out-of-range value get the same message.
        /// </summary>
        private string ComposeRangeValidationErrorMessage(int min, int max)
        {
            return string.Format(RentaZoResourceManager.Instance.GetString("AGTSettingDialogWindow.InvalidInputLength"), min, max);
        }
    }
}
