using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// View model for the setting editing form of the Batch Import wizard.
	/// </summary>
	public class TMXBatchSettingsModel {
		/// <summary>
		/// Null means the selected files hold differing values; GetModifiedImportSettings then
		/// keeps each file's own value instead of overwriting it.
		/// </summary>
		public bool? IntelligentTMMigrationTrados = null;
		/// <summary>
		/// Turned false in the constructor when any file has migration disabled, so one such file
		/// greys out the option for the whole selection.
		/// </summary>
		public bool IntelligentTMMigrationTradosEnabled = true;
		
		public bool? ImportRentaZoFormatting = null;
		public bool? ImportTuAsTags = null;
		public bool? CustomTags = null;
		
		/// <summary>
		/// Left unassigned when the files differ, so the field keeps the enum's zero value.
		/// GetModifiedImportSettings keeps each file's own value only for NotSet.
		/// </summary>
		public CustomFieldConflictBehavior NewPropertyBehavior;
		public CustomFieldConflictBehavior NewPickListValueBehavior;
		public CustomFieldConflictBehavior BadPropertyTypeBehavior;
		
		/// <summary>
		/// Holds a folder, not a file path. Empty means the files log to different folders, and
		/// each file then keeps its own log path.
		/// </summary>
		public string LogPath = string.Empty;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="settingsList">Import settings for each tmx import item, that is not in an import status.</param>
		/// <param name="logPaths">Log paths of each file in center list.</param>
		/// <param name="intelligentTMMigrationTradosEnabledValues">Value indicating whether Inelligent TM migration is enabled for each input file.</param>
		public TMXBatchSettingsModel(List<TMXImportSettings> settingsList, List<string> logPaths, List<bool> intelligentTMMigrationTradosEnabledValues) {
			// Element 0 of each list is the comparison base, so both lists must be non-empty. The
			// base setting is also visited by the loop, which only works because
			// CheckForSettingDifferences returns early on Equals.
			TMXBatchSettingsValueDifferenceChecker checker = new TMXBatchSettingsValueDifferenceChecker(settingsList[0], logPaths[0]);
			foreach (TMXImportSettings setting in settingsList) {
				checker.CheckForSettingDifferences(setting);
			}
			// Only values shared by every file are copied; a differing value leaves the field
			// null.
			if (!checker.IntelligentTMMigrationTradosValuesDiffer) IntelligentTMMigrationTrados = checker.BaseSetting.IntelligentTMMigrationTrados;
			if (!checker.ImportRentaZoFormattingValuesDiffer) ImportRentaZoFormatting = checker.BaseSetting.ImportRentaZoFormatting;
			if (!checker.ImportTuAsTagsValuesDiffer) ImportTuAsTags = checker.BaseSetting.ImportTuAsTags;
			if (!checker.CustomTagsValuesDiffer) CustomTags = checker.BaseSetting.CustomTags;
			if (!checker.NewPropertyBehaviorValuesDiffer) {
				// A storage value with no case here leaves the field unchanged. Bad property type
				// below has no Expand case.
				switch (checker.BaseSetting.TMStorageBehavior.NewPropertyBehavior) {
					case TMNewPropertyBehavior.Expand:
						NewPropertyBehavior = CustomFieldConflictBehavior.Expand;
						break;
					case TMNewPropertyBehavior.Ignore:
						NewPropertyBehavior = CustomFieldConflictBehavior.Ignore;
						break;
					case TMNewPropertyBehavior.Skip:
						NewPropertyBehavior = CustomFieldConflictBehavior.Skip;
						break;
				}
			}
			if (!checker.NewPickListValueBehaviorValuesDiffer) {
				switch (checker.BaseSetting.TMStorageBehavior.NewPickListValueBehavior) {
					case TMNewPickListValueBehavior.Expand:
						NewPickListValueBehavior = CustomFieldConflictBehavior.Expand;
						break;
					case TMNewPickListValueBehavior.Ignore:
						NewPickListValueBehavior = CustomFieldConflictBehavior.Ignore;
						break;
					case TMNewPickListValueBehavior.Skip:
						NewPickListValueBehavior = CustomFieldConflictBehavior.Skip;
						break;
				}
			}
			if (!checker.BadPropertyTypeBehaviorValuesDiffer) {
				switch (checker.BaseSetting.TMStorageBehavior.BadPropertyTypeBehavior) {
					case TMBadPropertyTypeBehavior.Ignore:
						BadPropertyTypeBehavior = CustomFieldConflictBehavior.Ignore;
						break;
					case TMBadPropertyTypeBehavior.Skip:
						BadPropertyTypeBehavior = CustomFieldConflictBehavior.Skip;
						break;
				}
			}
			// The checker compares directory names only: "C:\Logs\a.log" and "C:\Logs\b.log" count
			// as the same.
			foreach (string logPath in logPaths) {
				checker.CheckForLogPathDifferences(logPath);
			}
			if (!checker.LogPathValuesDiffer) LogPath = checker.BaseLogPath;
			// Any single false disables the option for all files; an empty list leaves it enabled.
			if (intelligentTMMigrationTradosEnabledValues.Any(value => !value)) {
				IntelligentTMMigrationTradosEnabled = false;
			}
		}

		/// <summary>
		/// Check if import settings and log file path were modified.
		/// </summary>
		/// <param name="currentSetting">Current import settings.</param>
		/// <param name="modifiedSettings">Modified import settings.</param>
		/// <param name="currentLogFilePath">Current import log file path.</param>
		/// <param name="modifiedLogFilePath">Modified import log file path.</param>
		public bool AnyChanges(TMXImportSettings currentSetting, TMXImportSettings modifiedSettings, string currentLogFilePath, string modifiedLogFilePath) {
			// The current values are the base, so a flag set here means the user changed that
			// field. Only the log folder is compared, so renaming the file within one folder is
			// not detected.
			TMXBatchSettingsValueDifferenceChecker checker = new TMXBatchSettingsValueDifferenceChecker(currentSetting, currentLogFilePath);
			checker.CheckForSettingDifferences(modifiedSettings);
			checker.CheckForLogPathDifferences(modifiedLogFilePath);
			return checker.AnyDifferences();
		}

		/// <summary>
		/// Gets the modified import settings based on the changes made by user.
		/// </summary>
		/// <param name="currentSetting">Current import settings.</param>
		/// <returns>Modified import settings.</returns>
		public TMXImportSettings GetModifiedImportSettings(TMXImportSettings currentSetting) {
			// NotSet keeps the file's current value; any value without a case throws.
			TMNewPropertyBehavior newPropertyBehavior;
			switch (NewPropertyBehavior) {
				case CustomFieldConflictBehavior.Expand:
					newPropertyBehavior = TMNewPropertyBehavior.Expand;
					break;
				case CustomFieldConflictBehavior.Ignore:
					newPropertyBehavior = TMNewPropertyBehavior.Ignore;
					break;
				case CustomFieldConflictBehavior.Skip:
					newPropertyBehavior = TMNewPropertyBehavior.Skip;
					break;
				case CustomFieldConflictBehavior.NotSet:
					newPropertyBehavior = currentSetting.TMStorageBehavior.NewPropertyBehavior;
					break;
				default:
					throw new Exception("Invalid value.");
			}
			TMNewPickListValueBehavior newPickListValueBehavior;
			switch (NewPickListValueBehavior) {
				case CustomFieldConflictBehavior.Expand:
					newPickListValueBehavior = TMNewPickListValueBehavior.Expand;
					break;
				case CustomFieldConflictBehavior.Ignore:
					newPickListValueBehavior = TMNewPickListValueBehavior.Ignore;
					break;
				case CustomFieldConflictBehavior.Skip:
					newPickListValueBehavior = TMNewPickListValueBehavior.Skip;
					break;
				case CustomFieldConflictBehavior.NotSet:
					newPickListValueBehavior = currentSetting.TMStorageBehavior.NewPickListValueBehavior;
					break;
				default:
					throw new Exception("Invalid value.");
			}
			TMBadPropertyTypeBehavior badPropertyTypeBehavior;
			// Only Ignore, Skip and NotSet are accepted for this field; any other value reaches
			// the throwing default branch.
			switch (BadPropertyTypeBehavior) {
				case CustomFieldConflictBehavior.Ignore:
					badPropertyTypeBehavior = TMBadPropertyTypeBehavior.Ignore;
					break;
				case CustomFieldConflictBehavior.Skip:
					badPropertyTypeBehavior = TMBadPropertyTypeBehavior.Skip;
					break;
				case CustomFieldConflictBehavior.NotSet:
					badPropertyTypeBehavior = currentSetting.TMStorageBehavior.BadPropertyTypeBehavior;
					break;
				default:
					throw new Exception("Invalid value.");
			}
			// A null flag means "mixed, untouched", so the file's current value is kept. The
			// storage behavior is always rebuilt through CreateImport.
			return new TMXImportSettings {
				IntelligentTMMigrationTrados = IntelligentTMMigrationTrados == null ? currentSetting.IntelligentTMMigrationTrados : IntelligentTMMigrationTrados.Value,
				ImportRentaZoFormatting = ImportRentaZoFormatting == null ? currentSetting.ImportRentaZoFormatting : ImportRentaZoFormatting.Value,
				ImportTuAsTags = ImportTuAsTags == null ? currentSetting.ImportTuAsTags : ImportTuAsTags.Value,
				CustomTags = CustomTags == null ? currentSetting.CustomTags : CustomTags.Value,
				TMStorageBehavior = TranslationMemory.Common.TMStorageBehavior.CreateImport(
					newPropertyBehavior,
					newPickListValueBehavior,
					badPropertyTypeBehavior
				)
			};
		}

		/// <summary>
		/// Gets modified log file path.
		/// </summary>
		/// <param name="currentLogFilePath">Current import log file path.</param>
		/// <returns>Modified log file path.</returns>
		public string GetModifiedLogFilePath(string currentLogFilePath) {
			// LogPath "C:\Logs" with current "D:\Old\a.log" gives "C:\Logs\a.log". An empty
			// LogPath returns the current path unchanged.
			if (this.LogPath != String.Empty)
				return Path.Combine(this.LogPath, Path.GetFileName(currentLogFilePath));
			return currentLogFilePath;
		}
	}


	/// <summary>
	/// Contains the value difference indicators for the TMX-related settings in the TMX Batch import wizard.
	/// </summary>
	public class TMXBatchSettingsValueDifferenceChecker {
		/// <summary>
		/// Indicates if the IntelligentTMMigrationTrados have different values among the selected files.
		/// Tthe BaseSetting.IntelligentTMMigrationTrados contains an arbitrary value of them.
		/// </summary>
		public bool IntelligentTMMigrationTradosValuesDiffer = false;
		/// <summary>
		/// Indicates if the ImportRentaZoFormatting have different values among the selected files.
		/// Tthe BaseSetting.ImportRentaZoFormatting contains an arbitrary value of them.
		/// </summary>
		public bool ImportRentaZoFormattingValuesDiffer = false;
		/// <summary>
		/// Indicates if the ImportTUAsTags have different values among the selected files.
		/// Tthe BaseSetting.ImportTUAsTags contains an arbitrary value of them.
		/// </summary>
		public bool ImportTuAsTagsValuesDiffer = false;
		/// <summary>
		/// Indicates if the CustomTags have different values among the selected files.
		/// Tthe BaseSetting.CustomTags contains an arbitrary value of them.
		/// </summary>
		public bool CustomTagsValuesDiffer = false;

		/// <summary>
		/// Indicates if the NewPropertyBehavior have different values among the selected files.
		/// Tthe BaseSetting.NewPropertyBehavior contains an arbitrary value of them.
		/// </summary>
		public bool NewPropertyBehaviorValuesDiffer = false;
		/// <summary>
		/// Indicates if the NewPickListValueBehavior have different values among the selected files.
		/// Tthe BaseSetting.NewPickListValueBehavior contains an arbitrary value of them.
		/// </summary>
		public bool NewPickListValueBehaviorValuesDiffer = false;
		/// <summary>
		/// Indicates if the BadPropertyTypeBehavior have different values among the selected files.
		/// Tthe BaseSetting.BadPropertyTypeBehavior contains an arbitrary value of them.
		/// </summary>
		public bool BadPropertyTypeBehaviorValuesDiffer = false;

		/// <summary>
		/// Indicates if the LogPath have different values among the selected files.
		/// Tthe BaseLogPath contains an arbitrary value of them.
		/// </summary>
		public bool LogPathValuesDiffer = false;

		/// <summary>
		/// Arbitrarily chosen setting from the list, to compare the others to.
		/// </summary>
		public TMXImportSettings BaseSetting;
		/// <summary>
		/// Arbitrarily chosen log path from the list, to compare the others to.
		/// </summary>
		public string BaseLogPath;

		/// <summary>
		/// Initializes a new instance of the <see cref="TMXBatchSettingsValueDifferenceChecker"/> class.
		/// </summary>
		/// <param name="setting">The base setting to compare all other settings to.</param>
		/// <param name="logPath">The base log path of the log file to compare all other log paths to.</param>
		public TMXBatchSettingsValueDifferenceChecker(TMXImportSettings setting, string logPath) {
			this.BaseSetting = setting;
			// Stores the directory of the log file, not the full path, so only folders are
			// compared later.
			this.BaseLogPath = Path.GetDirectoryName(logPath);
		}

		/// <summary>
		/// Checks if any of the field values differ from the BaseSetting's (or any other's) corresponding field.
		/// </summary>
		/// <param name="setting">The setting to check.</param>
		public void CheckForSettingDifferences(TMXImportSettings setting) {
			// If Equals reports the settings equal, no flag can change, so the per-field checks
			// are skipped.
			if (setting.Equals(this.BaseSetting)) return;
			// Flags are sticky: once set they stay true across later calls, so one checker
			// accumulates differences over a whole list.
			if (!this.IntelligentTMMigrationTradosValuesDiffer) {
				if (BaseSetting.IntelligentTMMigrationTrados != setting.IntelligentTMMigrationTrados)
					this.IntelligentTMMigrationTradosValuesDiffer = true;
			}
			if (!this.ImportRentaZoFormattingValuesDiffer) {
				if (BaseSetting.ImportRentaZoFormatting != setting.ImportRentaZoFormatting)
					this.ImportRentaZoFormattingValuesDiffer = true;
			}
			if (!this.ImportTuAsTagsValuesDiffer) {
				if (BaseSetting.ImportTuAsTags != setting.ImportTuAsTags)
					this.ImportTuAsTagsValuesDiffer = true;
			}
			if (!this.CustomTagsValuesDiffer) {
				if (BaseSetting.CustomTags != setting.CustomTags)
					this.CustomTagsValuesDiffer = true;
			}
			if (!this.NewPropertyBehaviorValuesDiffer) {
				if (BaseSetting.TMStorageBehavior.NewPropertyBehavior != setting.TMStorageBehavior.NewPropertyBehavior)
					this.NewPropertyBehaviorValuesDiffer = true;
			}
			if (!this.NewPickListValueBehaviorValuesDiffer) {
				if (BaseSetting.TMStorageBehavior.NewPickListValueBehavior != setting.TMStorageBehavior.NewPickListValueBehavior)
					this.NewPickListValueBehaviorValuesDiffer = true;
			}
			if (!this.BadPropertyTypeBehaviorValuesDiffer) {
				if (BaseSetting.TMStorageBehavior.BadPropertyTypeBehavior != setting.TMStorageBehavior.BadPropertyTypeBehavior)
					this.BadPropertyTypeBehaviorValuesDiffer = true;
			}
		}

		/// <summary>
		/// Checks if any of the log path values differ from the BaseLogPath (or any other's) corresponding field.
		/// </summary>
		/// <param name="logPath">The log path to check.</param>
		public void CheckForLogPathDifferences(string logPath) {
			if (!this.LogPathValuesDiffer) {
				// string.Equals is ordinal and case-sensitive, so "C:\Logs" and "c:\logs" count as
				// different folders.
				if (!Path.GetDirectoryName(logPath).Equals(this.BaseLogPath))
					this.LogPathValuesDiffer = true;
			}
		}

		/// <summary>
		/// Checks if there are any differences between the checked values (settings and log paths).
		/// </summary>
		/// <returns>Returns true if there are any differences between the checked values (settings and log paths).</returns>
		public bool AnyDifferences() {
			// True if even one setting field or the log folder differs from the base.
			return 	this.IntelligentTMMigrationTradosValuesDiffer ||
					this.ImportRentaZoFormattingValuesDiffer ||
					this.ImportTuAsTagsValuesDiffer ||
					this.CustomTagsValuesDiffer ||
					this.NewPropertyBehaviorValuesDiffer ||
					this.NewPickListValueBehaviorValuesDiffer ||
					this.BadPropertyTypeBehaviorValuesDiffer ||
					this.LogPathValuesDiffer;
		}
	}
}
