/*
 * Holds the XML-serialised setup of workflow automation: a store that maps integer trigger keys to
 * lists of action infos and custom-code settings, plus settings and action-info classes for
 * several action kinds. Each action info pairs an action id with one settings object, and its
 * Clone also clones that settings object. Its HTML rendering casts Settings to the matching
 * settings type. Settings classes share a Scope from their base class and each implements Clone
 * and IsTheSame. These two must cover the same fields, or a copy will look changed or an edit
 * unchanged. Enablement is kept apart, as lists of disabled trigger keys, so turning a trigger off
 * keeps its configured actions.
 */
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// Root of the automation XML; every trigger is keyed by its enum value cast to int, so the
	/// keys in Actions, CustomCodeExecutionSettings and both disabled lists are interchangeable
	/// with AutomatedActionTriggers or CustomCodeExecutionTriggers values.
	/// </summary>
	[XmlRoot("AutomatedActions")]
	public class AutomatedActionStore
	{
		public XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// XmlAnyElement makes XmlSerializer collect elements it does not recognise into this array
		/// and write them out again, so content it cannot map survives a load and save;
		/// NonSerialized keeps the field out of formatter-based serialization.
		/// </summary>
		[NonSerialized]
		[XmlAnyElement]
		public XmlElement[] forwardCompatibleElements;

		/// <summary>
		/// Each key may map to an empty list; the Has* methods treat an empty list the same as a
		/// missing key.
		/// </summary>
		private SerializableDictionary<int, List<AutomatedActionInfo>> actions;
		private SerializableDictionary<int, List<CustomCodeExecutionSettings>> customCodeExecutionSettings;
		/// <summary>
		/// Disabling a trigger only records its key here and leaves its actions in place, so
		/// re-enabling restores them unchanged.
		/// </summary>
		private List<int> disabledTriggers;
		private List<int> disabledCustomCodeExecutionTriggers;

		public SerializableDictionary<int, List<AutomatedActionInfo>> Actions
		{
			get
			{
				return this.actions;
			}
			set
			{
				this.actions = value;
			}
		}

		public SerializableDictionary<int, List<CustomCodeExecutionSettings>> CustomCodeExecutionSettings
		{
			get
			{
				return this.customCodeExecutionSettings;
			}
			set
			{
				this.customCodeExecutionSettings = value;
			}
		}

		public List<int> DisabledTriggers
		{
			get
			{
				return this.disabledTriggers;
			}
			set
			{
				this.disabledTriggers = value;
			}
		}

		public List<int> DisabledCustomCodeExecutionTriggers
		{
			get
			{
				return this.disabledCustomCodeExecutionTriggers;
			}
			set
			{
				this.disabledCustomCodeExecutionTriggers = value;
			}
		}

		/// <summary>
		/// Returns true when every action key is disabled and every custom-code key is disabled;
		/// otherwise true only if all action lists and all custom-code lists are empty. Example:
		/// Actions {3: [a]} with DisabledTriggers [] fails the first test, and the non-empty list
		/// makes the result false. A freshly constructed store has no actions and two empty
		/// custom-code lists whose keys are not disabled, so it reaches the inner check and returns
		/// true.
		/// </summary>
		public bool IsAutomationTurnedOff()
		{
			if (!Actions.All(a => this.DisabledTriggers.Contains(a.Key)) || !CustomCodeExecutionSettings.All(p => this.DisabledCustomCodeExecutionTriggers.Contains(p.Key)))
			{
				if (Actions.All(a => a.Value.Count == 0))
				{
					return CustomCodeExecutionSettings.All(s => s.Value.Count == 0);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The ContainsKey guard makes a missing trigger return false instead of indexing a key
		/// that is absent.
		/// </summary>
		public bool HasActionsForTrigger(AutomatedActionTriggers trigger)
		{
			if (Actions.ContainsKey((int)trigger))
			{
				return Actions[(int)trigger].Count > 0;
			}
			return false;
		}

		/// <summary>
		/// Checks only for the key, not for entries, so keys 0 and 1, which the constructor seeds
		/// with empty lists, report true even when nothing is configured.
		/// </summary>
		public bool HasCustomCodeExecutionParametersForTrigger(CustomCodeExecutionTriggers trigger)
		{
			return this.customCodeExecutionSettings.ContainsKey((int)trigger);
		}

		/// <summary>
		/// Indexes directly with no presence check, unlike HasActionsForTrigger, so callers should
		/// confirm the trigger has an entry first.
		/// </summary>
		public List<AutomatedActionInfo> GetActionsOfTrigger(AutomatedActionTriggers trigger)
		{
			return this.Actions[(int)trigger];
		}

		/// <summary>
		/// A key that maps to an empty list does not count; the result is true only if at least one
		/// list has an entry.
		/// </summary>
		public bool HasAnyAction()
		{
			if (this.Actions.Count > 0)
			{
				return this.Actions.Any(a => a.Value.Count > 0);
			}
			return false;
		}

		/// <summary>
		/// Same rule as HasAnyAction: the seeded empty lists for keys 0 and 1 alone give false.
		/// </summary>
		public bool HasAnyCustomCodeExecution()
		{
			if (this.CustomCodeExecutionSettings.Count > 0)
			{
				return this.CustomCodeExecutionSettings.Any(s => s.Value.Count > 0);
			}
			return false;
		}

		/// <summary>
		/// Keys 0 and 1 always exist after construction; other trigger values are indexed without a
		/// check.
		/// </summary>
		public List<CustomCodeExecutionSettings> GetCustomCodeExecutionSettings(CustomCodeExecutionTriggers trigger)
		{
			return this.customCodeExecutionSettings[(int)trigger];
		}

		public bool TriggerIsDiabled(AutomatedActionTriggers trigger)
		{
			return this.DisabledTriggers.Contains((int)trigger);
		}

		public bool CustomCodeExecutionTriggerIsDisabled(CustomCodeExecutionTriggers trigger)
		{
			return this.DisabledCustomCodeExecutionTriggers.Contains((int)trigger);
		}

		/// <summary>
		/// Enabling removes the key, which does nothing if it is absent. Disabling adds it only
		/// when missing, so the list never holds duplicates and one Remove is enough to re-enable.
		/// </summary>
		public void SetTriggersEnabledState(AutomatedActionTriggers trigger, bool enabled)
		{
			if (enabled)
			{
				DisabledTriggers.Remove((int)trigger);
			}
			else
			{
				if (!DisabledTriggers.Contains((int)trigger))
				{
					DisabledTriggers.Add((int)trigger);
				}
			}
		}

		/// <summary>
		/// Same add-once and remove rule as SetTriggersEnabledState, applied to the custom-code
		/// disabled list.
		/// </summary>
		public void SetCustomCodeExecutionTriggersEnabledState(CustomCodeExecutionTriggers trigger, bool enabled)
		{
			if (enabled)
			{
				DisabledCustomCodeExecutionTriggers.Remove((int)trigger);
			}
			else
			{
				if (!DisabledCustomCodeExecutionTriggers.Contains((int)trigger))
				{
					DisabledCustomCodeExecutionTriggers.Add((int)trigger);
				}
			}
		}

		/// <summary>
		/// Every collection starts non-null, so the query methods can run on a new store without
		/// null checks; custom-code settings are pre-seeded with empty lists under keys 0 and 1.
		/// </summary>
		public AutomatedActionStore()
		{
			this.actions = new SerializableDictionary<int, List<AutomatedActionInfo>>();
			this.customCodeExecutionSettings = new SerializableDictionary<int, List<CustomCodeExecutionSettings>> { { 0, new List<CustomCodeExecutionSettings>() }, { 1, new List<CustomCodeExecutionSettings>() } };
			this.disabledTriggers = new List<int>();
			this.disabledCustomCodeExecutionTriggers = new List<int>();
		}
	}

	// XmlInclude names each concrete settings type so XmlSerializer can write and read a field
	// typed as this base as its real derived type; a new settings class must be added to this list
	// to round-trip.
	[XmlInclude(typeof(CreateAnalysisReportSettings))]
	[XmlInclude(typeof(PreTranslateSettings))]
	[XmlInclude(typeof(PreTranslateWithAiSettings))]
	[XmlInclude(typeof(CopySourceToTargetWhereEmptySettings))]
	[XmlInclude(typeof(CreateSnapshotSettings))]
	[XmlInclude(typeof(DeleteWorkingTMsSettings))]
	[XmlInclude(typeof(ExportSettings))]
	[XmlInclude(typeof(LockSegmentsSettings))]
	[XmlInclude(typeof(RunPostTranslationAnalysisSettings))]
	[XmlInclude(typeof(ConfirmAndUpdateSettings))]
	[XmlInclude(typeof(TwoColumnRTFExportSettings))]
	[XmlInclude(typeof(MQXLIFFExportSettings))]
	[XmlInclude(typeof(XTranslateSettings))]
	[XmlInclude(typeof(CreateProgressReportSettings))]
	[XmlInclude(typeof(AutoAssignSettings))]
	[XmlInclude(typeof(LaunchProjectSettings))]
	[XmlInclude(typeof(ReturnToSourceSettings))]
	[XmlInclude(typeof(PutUpForFirstAcceptSettings))]
	[XmlInclude(typeof(CalculateEditDistanceSettings))]
	[XmlInclude(typeof(SendToAOSettings))]
	[XmlInclude(typeof(ChangeWorkflowStatusSettings))]
	[XmlInclude(typeof(MidProjectExecuteCustomCodeSettings))]
	[XmlInclude(typeof(ServerSourceDocumentExportSettings))]
	[XmlInclude(typeof(ServerTargetDocumentExportSettings))]
	[XmlInclude(typeof(ServerMQXLIFFExportSettings))]
	[XmlInclude(typeof(ServerTwoColumnRTFExportSettings))]
	[XmlInclude(typeof(ServerTMExportSettings))]
	[XmlInclude(typeof(ServerTBExportSettings))]
	[XmlInclude(typeof(ServerLiveDocsExportSettings))]
	[XmlInclude(typeof(ServerLTExportSettings))]
	[XmlInclude(typeof(ServerQAReportExportSettings))]
	[XmlInclude(typeof(ServerLQAStatisticsExportSettings))]
	[XmlInclude(typeof(ServerLQAErrorListExportSettings))]
	[XmlInclude(typeof(ServerExportChangeTrackedReportSettings))]
	[XmlInclude(typeof(ServerCreateReviewerChangeReportSettings))]
	[XmlInclude(typeof(ServerExportContentToCGSettings))]
	[XmlInclude(typeof(ServerExportDeliveredCustomerPortalFilesSettings))]
	[XmlInclude(typeof(ServerDeliverToCustomerPortalSettings))]
	[XmlInclude(typeof(PopulateNumberOnlySegmentsSettings))]
	[XmlInclude(typeof(TableDocxExportSettings))]
	[XmlInclude(typeof(ServerTableDocxExportSettings))]
	[Serializable]
	public abstract class AutomatedActionSettingsBase
	{
		public XmlElement[] __forwardCompatibleElements;

		[NonSerialized]
		[XmlAnyElement]
		public XmlElement[] forwardCompatibleElements;

		// Shared by every settings type and compared by the base IsTheSame; derived parameterless
		// constructors default it to Documents.
		public AutomatedActionScopes Scope;

		public abstract AutomatedActionSettingsBase Clone();

		public AutomatedActionSettingsBase(AutomatedActionScopes scope)
		{
			Scope = scope;
		}

		public abstract bool IsEmpty { get; }

		// Compares Scope alone; overrides add their own fields and decide whether to include this
		// check.
		public virtual bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			return Scope == originalData.Scope;
		}
	}

	/// <summary>
	/// Edit-distance settings used by both edit-distance action infos; the word count mode,
	/// comment, export flag and path rule come from the base class and are copied and compared here
	/// as well.
	/// </summary>
	[Serializable]
	public class CalculateEditDistanceSettings : ExportableReportSettingsBase
	{
		public short DistanceMeasurement;
		public short VerionsToCompare;

		/// <summary>
		/// OptionalField lets formatter-based deserialization accept data that lacks this field,
		/// leaving it false.
		/// </summary>
		[OptionalField]
		public bool ShowResultsForEachFile;

		/// <summary>
		/// Parameterless constructor for serializers; it chains to the Documents scope so the
		/// defaults below still apply.
		/// </summary>
		public CalculateEditDistanceSettings() : this(AutomatedActionScopes.Documents) { }

		public CalculateEditDistanceSettings(AutomatedActionScopes scope)
			: base(scope)
		{
			this.WordCountMode = 1;
			this.VerionsToCompare = 0;
			this.DistanceMeasurement = 1;
			// The static path rules below are initialised before any instance constructor runs, so
			// this reads a ready value.
			this.ExportPathRule = DefaultInsertedMatchExportPathRule;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			// Copies the same seven fields that IsTheSame compares, plus Scope through the
			// constructor; a new field must go into both.
			return new CalculateEditDistanceSettings(Scope) { WordCountMode = this.WordCountMode, DistanceMeasurement = this.DistanceMeasurement, VerionsToCompare = this.VerionsToCompare, Comment = this.Comment, ExportToFile = this.ExportToFile, ExportPathRule = this.ExportPathRule, ShowResultsForEachFile = this.ShowResultsForEachFile };
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			CalculateEditDistanceSettings original = originalData as CalculateEditDistanceSettings;
			if (original == null)
			{
				return false;
			}
			// The base call covers Scope; the remaining tests compare each copied field, and
			// ShowResultsForEachFile decides the result only when all earlier ones match.
			if (base.IsTheSame(originalData) && this.WordCountMode == original.WordCountMode && this.VerionsToCompare == original.VerionsToCompare && this.DistanceMeasurement == original.DistanceMeasurement && this.Comment == original.Comment && this.ExportToFile == original.ExportToFile && this.ExportPathRule == original.ExportPathRule)
			{
				return this.ShowResultsForEachFile == original.ShowResultsForEachFile;
			}
			return false;
		}

		public override bool IsEmpty => false;
		/// <summary>
		/// Two default path rules for the same settings type; the constructor applies only the
		/// inserted-match one.
		/// </summary>
		public static readonly string DefaultInsertedMatchExportPathRule = GetDefaultExportPathRule("FolderName.InsertedMatchEditDistanceReports");
		public static readonly string DefaultReviewerExportPathRule = GetDefaultExportPathRule("FolderName.ReviewerEditDistanceReports");
	}

	#region Action Info

	/// <summary>
	/// Only Type differs from the reviewer variant; settings and rendering are shared through the
	/// base class.
	/// </summary>
	[Serializable]
	public class CalculateEditDistanceActionInfo : CalculateEditDistanceActionInfoBase
	{
		public CalculateEditDistanceActionInfo() { }
		public CalculateEditDistanceActionInfo(Guid actionId, CalculateEditDistanceSettings settings) : base(actionId, settings) { }
		public override AutomatedActionTypes Type => AutomatedActionTypes.CalculateEditDistance;
		public override AutomatedActionInfo Clone()
		{
			// Clones the settings so the copy can be edited without affecting this action; the
			// ActionId is kept, so both refer to the same action.
			return new CalculateEditDistanceActionInfo(this.ActionId, this.Settings.Clone() as CalculateEditDistanceSettings);
		}
	}

	[Serializable]
	public class CalculateReviewerEditDistanceActionInfo : CalculateEditDistanceActionInfoBase
	{
		public CalculateReviewerEditDistanceActionInfo() { }
		public CalculateReviewerEditDistanceActionInfo(Guid actionId, CalculateEditDistanceSettings settings) : base(actionId, settings) { }
		public override AutomatedActionTypes Type => AutomatedActionTypes.CalculateReviewerEditDistance;
		public override AutomatedActionInfo Clone()
		{
			return new CalculateReviewerEditDistanceActionInfo(this.ActionId, this.Settings.Clone() as CalculateEditDistanceSettings);
		}
	}

	/// <summary>
	/// Seals GetSettingsAsHtml so both edit-distance variants render their settings the same way.
	/// </summary>
	[Serializable]
	public abstract class CalculateEditDistanceActionInfoBase : AutomatedActionInfo
	{
		protected CalculateEditDistanceActionInfoBase() { }
		protected CalculateEditDistanceActionInfoBase(Guid actionId, AutomatedActionSettingsBase settings) : base(actionId, settings) { }
		public sealed override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			// The as-cast gives null if Settings holds another type, so the rendering call then
			// fails; constructors accept only the matching settings type.
			return (Settings as CalculateEditDistanceSettings).GetSettingsAsHtml(renderingParameters, renderingContext);
		}
	}
	#endregion

	[Serializable]
	public class ChangeWorkflowStatusSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// Values are positional, so their order fixes the integers they map to.
		/// </summary>
		public enum ChangeCriteria
		{
			Confirmed,
			InContextMatch,
			UnambiguousOutOfContextMatch,
			OutOfContextMatch,
		}

		public enum NextWorkflowStatus
		{
			TranslationNotStarted,
			NextWorkflowStep,
			WorkflowCompleted,
		}

		public ChangeCriteria Criteria;
		public NextWorkflowStatus WorkflowStatus;

		public ChangeWorkflowStatusSettings() : this(AutomatedActionScopes.Documents) { }
		public ChangeWorkflowStatusSettings(AutomatedActionScopes scope)
			: base(scope)
		{
			// Defaults give a new action a concrete criterion and target status instead of relying
			// on enum defaults.
			Criteria = ChangeCriteria.Confirmed;
			WorkflowStatus = NextWorkflowStatus.NextWorkflowStep;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new ChangeWorkflowStatusSettings(this.Scope)
			{
				Criteria = this.Criteria,
				WorkflowStatus = this.WorkflowStatus,
			};
		}

		/// <summary>
		/// Returns false for any other settings type; otherwise equal only when both criterion and
		/// target status match.
		/// </summary>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			var original = originalData as ChangeWorkflowStatusSettings;
			if (original == null)
			{
				return false;
			}
			return
				this.Criteria == original.Criteria &&
				this.WorkflowStatus == original.WorkflowStatus;
		}

		public override bool IsEmpty => false;
	}

	[Serializable]
	public class ChangeWorkflowStatusActionInfo : AutomatedActionInfo
	{
		public ChangeWorkflowStatusActionInfo() { }
		public ChangeWorkflowStatusActionInfo(Guid actionId, ChangeWorkflowStatusSettings settings) : base(actionId, settings) { }
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (Settings as ChangeWorkflowStatusSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type => AutomatedActionTypes.ChangeWorkflowStatus;

		public override AutomatedActionInfo Clone()
		{
			// Keeps the ActionId and clones the settings so the two infos do not share one
			// settings object.
			return new ChangeWorkflowStatusActionInfo(this.ActionId, this.Settings.Clone() as ChangeWorkflowStatusSettings);
		}
	}

	[Serializable]
	public class ConfirmAndUpdateActionInfo : AutomatedActionInfo
	{
		public ConfirmAndUpdateActionInfo() { }
		public ConfirmAndUpdateActionInfo(Guid actionId, ConfirmAndUpdateSettings settings) : base(actionId, settings) { }
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (Settings as ConfirmAndUpdateSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type => AutomatedActionTypes.ConfirmAndUpdate;
		public override AutomatedActionInfo Clone()
		{
			// Same pattern as the other infos: same id, independent settings copy.
			return new ConfirmAndUpdateActionInfo(this.ActionId, this.Settings.Clone() as ConfirmAndUpdateSettings);
		}
	}

	[Serializable]
	public class AutoAssignActionInfo : AutomatedActionInfo
	{
		public AutoAssignActionInfo() { }
		public AutoAssignActionInfo(Guid actionId, AutoAssignSettings settings) : base(actionId, settings) { }
		public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext)
		{
			return (this.Settings as AutoAssignSettings).GetSettingsAsHtml(renderingParameters);
		}

		public override AutomatedActionTypes Type => AutomatedActionTypes.AutoAssignUsersToDocuments;
		public override AutomatedActionInfo Clone()
		{
			// AutoAssignSettings.Clone also clones the three deadlines, so the copy shares no
			// mutable state with this action.
			return new AutoAssignActionInfo(this.ActionId, (Settings.Clone() as AutoAssignSettings));
		}
	}

	[Serializable]
	public class AutoAssignSettings : AutomatedActionSettingsBase
	{
		/// <summary>
		/// The three flags and three deadlines together are what IsTheSame and Clone must both
		/// cover.
		/// </summary>
		public bool UseWeightedWordCount;
		public bool ChangeAlreadyAssigned;
		public bool SkipForCompletedDocuments;

		public AutoAssignDeadline TranslatorDeadline;
		public AutoAssignDeadline Reviewer1Deadline;
		public AutoAssignDeadline Reviewer2Deadline;

		public AutoAssignSettings() : this(AutomatedActionScopes.Documents) { }
		public AutoAssignSettings(AutomatedActionScopes scope)
			: base(scope)
		{
			this.ChangeAlreadyAssigned = false;
			this.UseWeightedWordCount = true;
			this.SkipForCompletedDocuments = true;
			// Deadlines default to 1, 2 and 3 weekdays for translator, first reviewer and second
			// reviewer, stored in FromNowValue.
			this.TranslatorDeadline = AutoAssignDeadline.CreateStartOfBusinessWeekdays(1);
			this.Reviewer1Deadline = AutoAssignDeadline.CreateStartOfBusinessWeekdays(2);
			this.Reviewer2Deadline = AutoAssignDeadline.CreateStartOfBusinessWeekdays(3);
		}

		/// <summary>
		/// Deadlines are compared field by field through AutoAssignDeadline.IsTheSame rather than
		/// by reference, so a cloned deadline counts as equal.
		/// </summary>
		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			var original = originalData as AutoAssignSettings;
			if (original == null)
			{
				return false;
			}
			return
				original.UseWeightedWordCount == this.UseWeightedWordCount &&
				original.ChangeAlreadyAssigned == this.ChangeAlreadyAssigned &&
				original.SkipForCompletedDocuments == this.SkipForCompletedDocuments &&
				original.TranslatorDeadline.IsTheSame(this.TranslatorDeadline) && 
				original.Reviewer1Deadline.IsTheSame(this.Reviewer1Deadline) &&
				original.Reviewer2Deadline.IsTheSame(this.Reviewer2Deadline);
		}

		/// <summary>
		/// Each deadline is cloned rather than shared, since AutoAssignDeadline's fields are public
		/// and mutable.
		/// </summary>
		public override AutomatedActionSettingsBase Clone()
		{
			return new AutoAssignSettings(this.Scope)
			{
				UseWeightedWordCount = this.UseWeightedWordCount,
				ChangeAlreadyAssigned = this.ChangeAlreadyAssigned,
				SkipForCompletedDocuments = this.SkipForCompletedDocuments,
				TranslatorDeadline = this.TranslatorDeadline.Clone(),
				Reviewer1Deadline = this.Reviewer1Deadline.Clone(),
				Reviewer2Deadline = this.Reviewer2Deadline.Clone(),
			};
		}

		public override bool IsEmpty => false;
	}

	/// <summary>
	/// A deadline rule: Mode chooses which nullable fields carry meaning, and the factory methods
	/// set only those, leaving the rest null.
	/// </summary>
	[Serializable]
	public class AutoAssignDeadline
	{
		public enum DeadlineModes
		{
			Fixed,
			WorkingHoursFromNow,
			StartOfBusinessWeekdays,
			StartOfBusinessWeeks,
			DailyCapacity,
		}

		/// <summary>
		/// The public parameterless constructor leaves this as Fixed, the first enum value, with
		/// every value field null.
		/// </summary>
		public DeadlineModes Mode;
		public DateTime? Fixed;
		/// <summary>
		/// Shared by three modes: hours for WorkingHoursFromNow, weekdays for
		/// StartOfBusinessWeekdays, weeks for StartOfBusinessWeeks.
		/// </summary>
		public int? FromNowValue;

		/// <summary>
		/// Set only by CreateFromDailyCapacity, together with DailyCapacityWeightedCounts.
		/// </summary>
		public int? DailyCapacityWords;
		public bool? DailyCapacityWeightedCounts;

		public AutoAssignDeadline() { }

		/// <summary>
		/// Private so callers go through the factories, which pair each mode with its fields; Clone
		/// also uses it to copy all five values.
		/// </summary>
		private AutoAssignDeadline(DeadlineModes mode, DateTime? fixedDeadline = null, int? fromNowValue = null, int? dailyCapacityWords = null, bool? dailyCapacityWeightedCounts = null)
		{
			Mode = mode;
			Fixed = fixedDeadline;
			FromNowValue = fromNowValue;
			DailyCapacityWords = dailyCapacityWords;
			DailyCapacityWeightedCounts = dailyCapacityWeightedCounts;
		}

		public static AutoAssignDeadline CreateFixed(DateTime deadline)
		{
			// Stores UTC: a local value is converted and a Utc value stays as is, while an
			// Unspecified value is treated as local by ToUniversalTime.
			return new AutoAssignDeadline(DeadlineModes.Fixed, fixedDeadline: deadline.ToUniversalTime());
		}

		public static AutoAssignDeadline CreateWorkingHoursFromNow(int workingHoursFromNow)
		{
			return new AutoAssignDeadline(DeadlineModes.WorkingHoursFromNow, fromNowValue: workingHoursFromNow);
		}

		/// <summary>
		/// Example: CreateStartOfBusinessWeekdays(2) gives Mode StartOfBusinessWeekdays,
		/// FromNowValue 2, and null Fixed and capacity fields.
		/// </summary>
		public static AutoAssignDeadline CreateStartOfBusinessWeekdays(int numberOfWeekdays)
		{
			return new AutoAssignDeadline(DeadlineModes.StartOfBusinessWeekdays, fromNowValue: numberOfWeekdays);
		}

		public static AutoAssignDeadline CreateStartOfBusinessWeeks(int numberOfWeeks)
		{
			return new AutoAssignDeadline(DeadlineModes.StartOfBusinessWeeks, fromNowValue: numberOfWeeks);
		}

		public static AutoAssignDeadline CreateFromDailyCapacity(int wordsPerDay, bool useWeightedWordCounts)
		{
			return new AutoAssignDeadline(DeadlineModes.DailyCapacity, dailyCapacityWords: wordsPerDay, dailyCapacityWeightedCounts: useWeightedWordCounts);
		}

		/// <summary>
		/// Nullable comparisons are lifted: two nulls are equal, and null against a value is not.
		/// So deadlines with the same mode but different unused fields compare as different.
		/// </summary>
		internal bool IsTheSame(AutoAssignDeadline other)
		{
			return
				this.Mode == other.Mode &&
				this.Fixed == other.Fixed &&
				this.FromNowValue == other.FromNowValue &&
				this.DailyCapacityWords == other.DailyCapacityWords &&
				this.DailyCapacityWeightedCounts == other.DailyCapacityWeightedCounts;
		}

		/// <summary>
		/// All fields are value types or nullable value types, so copying them produces a fully
		/// independent deadline.
		/// </summary>
		internal AutoAssignDeadline Clone()
		{
			return new AutoAssignDeadline(Mode, Fixed, FromNowValue, DailyCapacityWords, DailyCapacityWeightedCounts);
		}
	}

	/// <summary>
	/// Holds the compared versions, grouping and target language for a change-tracked report; the
	/// constructor requires all three.
	/// </summary>
	[Serializable]
	public class ChangeTrackReportSettings
	{
		public RentaZo.TranslationEnvironment.ProjectTemplate.ChangeTrackedReportComparedVersions ComparedVersions;
		public RentaZo.TranslationEnvironment.ProjectTemplate.ChangeTrackedReportDocumentGrouping ReportGrouping;
		/// <summary>
		/// Kept as a plain string; the constructor stores it without checking it.
		/// </summary>
		public string TargetLanguageCode;

		public ChangeTrackReportSettings(
			RentaZo.TranslationEnvironment.ProjectTemplate.ChangeTrackedReportComparedVersions comparedVersion,
			RentaZo.TranslationEnvironment.ProjectTemplate.ChangeTrackedReportDocumentGrouping reportGrouping,
			string targetLanguageCode)
		{
			ComparedVersions = comparedVersion;
			ReportGrouping = reportGrouping;
			TargetLanguageCode = targetLanguageCode;
		}
	}
}
