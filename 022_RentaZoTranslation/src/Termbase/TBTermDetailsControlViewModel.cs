/*
 * View model for a single term in a termbase entry's details. It exposes the term's text, example,
 * meta rows and expansion state, plus two commands that update the term's example, one from the
 * active segment and one from concordance. At construction it decides whether the term is on the
 * document's source side, restores or derives its expansion from the shared expanded container,
 * works out once whether updating is allowed, and subscribes to the example updater's enable
 * events. Dispose disposes the updater and removes those subscriptions.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.Translation.Termbase.Interfaces;
using RentaZo.Translation.Termbase.Messages;
using RentaZo.Translation.Termbase.Models;
using System;
using System.Collections.Generic;
using System.Linq;
namespace RentaZo.Translation.Termbase;

public class TBTermDetailsControlViewModel : MenuSupportedViewModelBase, IDisposable
{
	/// <summary>
	/// The member name is appended to the tooltip resource key, so renaming a value changes which
	/// string gets looked up.
	/// </summary>
	private enum DisabledReason
	{
		ReadOnly,
		Permission,
		ReadOnlyAndPermission,
		None,
		MajorLanguageMismatch
	}

	private readonly ITBTermExpandedContainer tbTermExpandedContainer;

	private readonly ITBExampleUpdater tbExampleUpdater;

	private readonly string language;

	private readonly string documentSourceLanguage;

	private readonly string documentTargetLanguage;

	/// <summary>
	/// Set once by handleLinkLabelStates; both link label getters report false unless it is true.
	/// </summary>
	private bool canUpdate;

	private TBTerm tbTerm;

	private bool expanded;

	private bool isUpdateFromActiveSegmentLinkLabelEnabled;

	private bool isUpdateFromConcordanceLinkLabelEnabled;

	private string linkLabelToolTipText;

	public TBTerm TBTerm
	{
		get
		{
			return tbTerm;
		}
		set
		{
			// Each derived property reads the term, so all of them are re-raised when the term
			// changes.
			Set("TBTerm", ref tbTerm, value);
			RaisePropertyChanged("IsForbidden");
			RaisePropertyChanged("Text");
			RaisePropertyChanged("Example");
			RaisePropertyChanged("CustomMetas");
			RaisePropertyChanged("Expanded");
		}
	}

	public bool IsForbidden => TBTerm.IsForbidden;

	public string Text => TBTerm.Text;

	public string Example
	{
		get
		{
			// A null or empty example shows as a dash.
			if (!string.IsNullOrEmpty(TBTerm.Example))
			{
				return TBTerm.Example;
			}
			return "-";
		}
	}

	public TBMeta[] CustomMetas
	{
		get
		{
			// The three grammar rows are localized and then dropped when their value comes out
			// null or empty, so a blank or unknown grammar value never shows a row.
			List<TBMeta> customMetas = new List<TBMeta>
			{
				new TBMeta(TbEntryHtmlStringProvider.Instance.MetaGrammarGender, getLocalizedMetaValue(tbTerm.GrammarGender)),
				new TBMeta(TbEntryHtmlStringProvider.Instance.MetaGrammarNumber, getLocalizedMetaValue(tbTerm.GrammarNumber)),
				new TBMeta(TbEntryHtmlStringProvider.Instance.MetaGrammarPartOfSpeech, getLocalizedMetaValue(tbTerm.GrammarPartOfSpeech))
			}.Where((TBMeta meta) => !string.IsNullOrEmpty(meta.Value)).ToList();
			// Custom metas are appended after the grammar rows in their stored order, but only
			// those holding a TBStringValue; other value kinds are skipped.
			TBTerm.CustomMetas.MetaInfos.Where((TBMetaInfo metaInfo) => metaInfo.Value is TBStringValue).ToList().ForEach(delegate(TBMetaInfo metaInfo)
			{
				customMetas.Add(new TBMeta(metaInfo.Name, ((TBStringValue)metaInfo.Value).ValueAsObject!.ToString()));
			});
			return customMetas.ToArray();
		}
	}

	public bool Expanded
	{
		get
		{
			return expanded;
		}
		set
		{
			// The container is updated even when the value is unchanged, which keeps it in step
			// with this flag.
			Set("Expanded", ref expanded, value);
			if (Expanded)
			{
				tbTermExpandedContainer.AddTerm(tbTerm);
			}
			else
			{
				tbTermExpandedContainer.RemoveTerm(tbTerm);
			}
		}
	}

	public bool IsUpdateFromActiveSegmentLinkLabelEnabled
	{
		get
		{
			// The updater's flag is combined with canUpdate, so a read-only, unauthorized or
			// language-mismatched term keeps the link disabled whatever the updater reports.
			if (isUpdateFromActiveSegmentLinkLabelEnabled)
			{
				return canUpdate;
			}
			return false;
		}
		set
		{
			Set("IsUpdateFromActiveSegmentLinkLabelEnabled", ref isUpdateFromActiveSegmentLinkLabelEnabled, value);
		}
	}

	public bool IsUpdateFromConcordanceLinkLabelEnabled
	{
		get
		{
			if (isUpdateFromConcordanceLinkLabelEnabled)
			{
				return canUpdate;
			}
			return false;
		}
		set
		{
			Set("IsUpdateFromConcordanceLinkLabelEnabled", ref isUpdateFromConcordanceLinkLabelEnabled, value);
		}
	}

	/// <summary>
	/// True when the term sits on the document's source side, as decided by determineUpdateSource;
	/// it selects which updater events apply and is passed to both update commands.
	/// </summary>
	public bool IsSourceTerm { get; private set; }

	public string LinkLabelToolTipText
	{
		get
		{
			return linkLabelToolTipText;
		}
		set
		{
			Set("LinkLabelToolTipText", ref linkLabelToolTipText, value);
		}
	}

	public TBTermDetailsControlViewModel(ITBTermExpandedContainer tbTermExpandedContainer, TBTerm tbTerm, TBHit tbHit, string language, string documentSourceLanguage, string documentTargetLanguage)
		: base(tbHit)
	{
		this.tbTermExpandedContainer = tbTermExpandedContainer;
		tbExampleUpdater = DependencyCollector.GetDependency<ITBExampleUpdater>("TBExampleUpdater");
		this.language = language;
		this.documentSourceLanguage = documentSourceLanguage;
		this.documentTargetLanguage = documentTargetLanguage;
		// The term must be set before Expanded is computed, because the default rule compares Text
		// with the hit's terms.
		TBTerm = tbTerm;
		determineUpdateSource();
		// A term marked as updated keeps the expansion recorded in the container, and the mark is
		// consumed so that only this construction sees it.
		if (tbTermExpandedContainer.MarkedAsUpdated(TBTerm))
		{
			Expanded = tbTermExpandedContainer.IsExpanded(TBTerm);
			tbTermExpandedContainer.UnMarkAsUpdated(TBTerm);
		}
		else
		{
			// Otherwise the term starts expanded only when it is the hit's own source or target
			// term in the matching language.
			Expanded = (tbHit.SourceTerm == Text && tbHit.SourceLanguage == language) || (tbHit.TargetTerm == Text && tbHit.TargetLanguage == language);
		}
		handleLinkLabelStates();
		registerEventHandlers();
		// Handlers are attached before StartEvents so that any notification it raises reaches this
		// view model.
		tbExampleUpdater.StartEvents();
	}

	/// <summary>
	/// Each read returns a new command. The entry's terms are marked before the update, so view
	/// models constructed for them afterwards keep their expansion. BusyHandler keeps the hit busy
	/// until the await finishes and clears it even if the update throws.
	/// </summary>
	public RelayCommand UpdateFromActiveSegmentCommand => new RelayCommand(async delegate
	{
		tbTermExpandedContainer.MarkTermsAsUpdated(TBHit.Entry);
		using (new BusyHandler(TBHit))
		{
			await tbExampleUpdater.UpdateExampleFromTranslationRow(IsSourceTerm, TBTerm, TBHit);
		}
	});

	public RelayCommand UpdateFromConcordanceCommand => new RelayCommand(async delegate
	{
		tbTermExpandedContainer.MarkTermsAsUpdated(TBHit.Entry);
		using (new BusyHandler(TBHit))
		{
			await tbExampleUpdater.UpdateExampleFromConcordance(IsSourceTerm, TBTerm, TBHit);
		}
	});

	private string getLocalizedMetaValue(string metaValueName)
	{
		// A blank name yields an empty string, which CustomMetas then filters out.
		if (string.IsNullOrEmpty(metaValueName))
		{
			return "";
		}
		// The value name picks a property by reflection, so a value X reads MetaValueX from the
		// string provider; a missing property or a null value gives null.
		return typeof(TbEntryHtmlStringProvider).GetProperty("MetaValue" + metaValueName)?.GetValue(TbEntryHtmlStringProvider.Instance)?.ToString();
	}

	private void determineUpdateSource()
	{
		// An exact match on exactly one side decides. For example, with source en-US, target de-DE
		// and term de-DE, the checks give false and true, the XOR holds, and IsSourceTerm is
		// false.
		if ((documentSourceLanguage == this.language) ^ (documentTargetLanguage == this.language))
		{
			IsSourceTerm = documentSourceLanguage == this.language;
			return;
		}
		// When neither side or both sides match exactly, the major languages decide in the same
		// way; if that is also ambiguous, the term is treated as a target term.
		Language language = new Language(documentSourceLanguage);
		Language language2 = new Language(documentTargetLanguage);
		Language language3 = new Language(this.language);
		if ((language.MajorLang == language3.MajorLang) ^ (language2.MajorLang == language3.MajorLang))
		{
			IsSourceTerm = language.MajorLang == language3.MajorLang;
		}
		else
		{
			IsSourceTerm = false;
		}
	}

	private void handleLinkLabelStates()
	{
		DisabledReason disabledReason;
		bool isLocal = TBHit.ProjectInfo.GlobalInfo.IsLocal();
		bool readOnly = TBHit.ProjectInfo.GlobalInfo.ReadOnly;
		// Local termbases skip the permission check, while others need PermissionHelper to
		// authorize the value 2 against the project permission.
		bool flag = !isLocal && !PermissionHelper.IsAuthorized(TBHit.ProjectInfo.Permission, 2);
		if (readOnly && flag)
		{
			disabledReason = DisabledReason.ReadOnlyAndPermission;
		}
		else if (readOnly)
		{
			disabledReason = DisabledReason.ReadOnly;
		}
		else if (flag)
		{
			disabledReason = DisabledReason.Permission;
		}
		else
		{
			disabledReason = DisabledReason.None;
		}
		Language language = new Language(this.language);
		Language language2 = new Language(documentSourceLanguage);
		Language language3 = new Language(documentTargetLanguage);
		// A major language that matches neither document language overrides every other reason.
		if (language.MajorLang != language2.MajorLang && language.MajorLang != language3.MajorLang)
		{
			disabledReason = DisabledReason.MajorLanguageMismatch;
		}
		canUpdate = disabledReason == DisabledReason.None;
		if (disabledReason != DisabledReason.None)
		{
			// The key is built from the enum name, for example
			// TBTermDetailsControl.LinkToolTip.ReadOnly; when there is no reason, the tooltip is
			// left unchanged.
			LinkLabelToolTipText = RentaZoResourceManager.Instance.GetTrickyString("TBTermDetailsControl.LinkToolTip." + disabledReason);
		}
	}

	private void registerEventHandlers()
	{
		tbExampleUpdater.OnUpdateFromActiveSegmentLinkLabelEnabledChanged += tbExampleUpdater_OnUpdateFromActiveSegmentLinkLabelEnabledChanged;
		tbExampleUpdater.OnUpdateFromConcordanceLinkLabelEnabledChanged += tbExampleUpdater_OnUpdateFromConcordanceLinkLabelEnabledChanged;
	}

	private void tbExampleUpdater_OnUpdateFromConcordanceLinkLabelEnabledChanged(bool source, bool enabled)
	{
		// The updater reports for one side at a time, so only view models on the matching side
		// react.
		if (source == IsSourceTerm)
		{
			IsUpdateFromConcordanceLinkLabelEnabled = enabled;
		}
	}

	private void tbExampleUpdater_OnUpdateFromActiveSegmentLinkLabelEnabledChanged(bool source, bool enabled)
	{
		if (source == IsSourceTerm)
		{
			IsUpdateFromActiveSegmentLinkLabelEnabled = enabled;
		}
	}

	private void unRegisterEventHandlers()
	{
		tbExampleUpdater.OnUpdateFromActiveSegmentLinkLabelEnabledChanged -= tbExampleUpdater_OnUpdateFromActiveSegmentLinkLabelEnabledChanged;
		tbExampleUpdater.OnUpdateFromConcordanceLinkLabelEnabledChanged -= tbExampleUpdater_OnUpdateFromConcordanceLinkLabelEnabledChanged;
	}

	public void Dispose()
	{
		tbExampleUpdater.Dispose();
		unRegisterEventHandlers();
	}
}
