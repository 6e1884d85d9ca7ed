/*
 * Works out which operation scopes can be offered and which one to preselect, from the state of
 * the client application and from choices made by the host of the control. Each scope has a
 * protected "enabled" flag, which UpdateEnabledStates recomputes from the open project, the active
 * document and its selection, and most scopes also have a public "IsAvailable" flag set by the
 * host; the public properties combine the two. UpdateOnSelection then decides how the view choice
 * behaves for the chosen option, and SelectDefault reads the flags to pick a Scope, so
 * UpdateEnabledStates should run first. Shared instances are exposed through static Instance
 * properties, and two server-project subclasses hard-code the flags.
 */
using System;
using System.Windows;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Translation;
using static RentaZo.TranslationMemory.TMFunctions;
using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// Handles logic behind the options provided by the ScopeUI user control.
	/// </summary>
	public class ScopeSelector
	{
		#region Enums

		/// <summary>
		/// Provides symbolic names for the scope options of the control.
		/// </summary>
		public enum SelectedRB
		{
			/// <summary>
			/// For the 'Whole project' scope.
			/// </summary>
			Project,
			/// <summary>
			/// For the 'Document(s) selected in Project documents' scope.
			/// </summary>
			SelectedDoc,
			/// <summary>
			/// For the 'All openned documents' scope.
			/// </summary>
			OpennedDoc,
			/// <summary>
			/// For the 'Active document' scope.
			/// </summary>
			ActiveDoc,
			/// <summary>
			/// For the 'Selection' scope.
			/// </summary>
			Selection,
			/// <summary>
			/// For the 'From cursor' scope.
			/// </summary>
			FromCursor,
			/// <summary>
			/// For the TM scope; UpdateOnSelection treats it like the single-document options and
			/// clears both view flags.
			/// </summary>
			TM
		};

		#endregion

		#region Public properties
		/// <summary>
		/// Returns the shared instance built by the static field initializer; the subclasses hide
		/// this with their own Instance, while this one keeps returning the base instance.
		/// </summary>
		public static ScopeSelector Instance
		{
			get
			{
				return __instance;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a newly created ScopeSelector instance.
		/// </summary>
		public ScopeSelector()
		{
			// In the designer the predicate stays null, which is harmless because
			// UpdateEnabledStates also skips its work there.
			if (DesignHelper.IsDesigning()) return;
			// By default the active document counts only if it is an editable translation
			// document; the host may replace the predicate, for example with docIsISearchable.
			ActiveDocumentAvailablePredicate = docIsTranslationDoc;
		}

		#endregion

		#region Public and protected fields

		/// <summary>
		/// Flags computed from the application context; they start true so every option stays
		/// enabled until UpdateEnabledStates first runs.
		/// </summary>
		protected bool activeDocEnabled = true;
		protected bool selectionEnabled = true;
		protected bool fromCursorEnabled = true;
		protected bool selectedDocsEnabled = true;
		protected bool projectEnabled = true;
		protected bool opennedDocsEnabled = true;
		protected bool projectViewsEnabled = true;
		protected bool selectedViewsEnabled = true;
		protected bool opennedViewsEnabled = true;
		protected bool viewChangeEnabled = true;

		/// <summary>
		/// TM starts disabled, unlike the other scopes, until UpdateEnabledStates finds translation
		/// memory information.
		/// </summary>
		protected bool tmEnabled = false;

		/// <summary>
		/// Set by the host to withhold an option; the matching property ANDs it with the context
		/// flag, and includeViewsIsAvailable gates all four view properties.
		/// </summary>
		public bool activeDocIsAvailable = true;
		public bool selectionIsAvailable = true;
		public bool fromCursorIsAvailable = true;
		public bool selectedDocsIsAvailable = true;
		public bool projectIsAvailable = true;
		public bool opennedDocsIsAvailable = true;
		public bool includeViewsIsAvailable = true;

		/// <summary>
		/// Invoked without a null check in UpdateEnabledStates, so it must be set outside design
		/// mode; it receives the active document, which may be null.
		/// </summary>
		public Predicate<Document> ActiveDocumentAvailablePredicate = null;

		/// <summary>
		/// Whether views are included in the chosen scope; set by UpdateOnSelection or
		/// SetViewSelected.
		/// </summary>
		protected bool viewSelected = false;
		#endregion

		#region GUI logic
		/// <summary>
		/// Unlike most neighbours, ActiveDocEnabled and TMEnabled return the context flag alone,
		/// with no availability flag.
		/// </summary>
		public bool ActiveDocEnabled { get { return activeDocEnabled; } }
		public bool SelectionEnabled { get { return selectionEnabled && selectionIsAvailable; } }
		public bool FromCursorEnabled { get { return fromCursorEnabled && fromCursorIsAvailable; } }
		public bool SelectedDocsEnabled { get { return selectedDocsEnabled && selectedDocsIsAvailable; } }
		public bool ProjectEnabled { get { return projectEnabled && projectIsAvailable; } }
		public bool OpennedDocsEnabled { get { return opennedDocsEnabled && opennedDocsIsAvailable; } }
		public bool TMEnabled { get { return tmEnabled; } }
		public bool ProjectViewsEnabled	{ get { return projectViewsEnabled && includeViewsIsAvailable; } }
		public bool SelectedViewsEnabled { get { return selectedViewsEnabled && includeViewsIsAvailable; } }
		public bool OpennedViewsEnabled { get { return opennedViewsEnabled && includeViewsIsAvailable; } }
		public bool ViewChangeEnabled { get { return viewChangeEnabled && includeViewsIsAvailable; } }
		/// <summary>
		/// Reports false whenever views are unavailable, even if viewSelected was set to true.
		/// </summary>
		public bool ViewSelected { get { return viewSelected && includeViewsIsAvailable; } }
		public void SetViewSelected(bool value) { viewSelected = value; }

		/// <summary>
		/// It should be called when the user changes the selection options on
		/// the control.
		/// </summary>
		public virtual void UpdateOnSelection(SelectedRB sel)
		{
			// For each option this decides whether including views is forced on, forced off, or
			// left to the user: viewSelected holds the current choice and viewChangeEnabled says
			// whether the user may change it.
			switch (sel)
			{
				case SelectedRB.Project:
					// A project document with its translation panel active means documents, not
					// views, so views are switched off and locked.
					if (projectEnabled && ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument && (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as ProjectControl).IsTranslationPanelActive())
					{
						viewChangeEnabled = false;
						viewSelected = false;
					}
					else
						if (projectViewsEnabled && ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument && (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as ProjectControl).IsViewPanelActive())
					{
						// With the view panel active, views are preselected and left changeable,
						// in both cases only if views are available at all.
						viewSelected = includeViewsIsAvailable;
						viewChangeEnabled = includeViewsIsAvailable;
					}
						else
							if (projectEnabled && !projectViewsEnabled)
						{
							// Only documents exist for this option, so views are off and locked.
							viewChangeEnabled = false;
							viewSelected = false;
						}
							else
								if (projectViewsEnabled && !projectEnabled)
						{
							// Only views exist, so views are forced on and locked.
							viewSelected = includeViewsIsAvailable;
							viewChangeEnabled = false;
						}
								else
						{
							// Both documents and views exist, so the user may toggle; views start
							// unselected.
							viewSelected = false;
							viewChangeEnabled = includeViewsIsAvailable;
						}

					break;
				case SelectedRB.SelectedDoc:
					// Same three-way rule as the project case, applied to the selected documents
					// and selected views.
					if (selectedDocsEnabled && !selectedViewsEnabled)
					{
						viewChangeEnabled = false;
						viewSelected = false;
					}
					else
						if (selectedViewsEnabled && !selectedDocsEnabled)
					{
						viewSelected = includeViewsIsAvailable;
						viewChangeEnabled = false;
					}
						else
					{
						viewChangeEnabled = includeViewsIsAvailable;
						viewSelected = false;
					}
					break;
				case SelectedRB.OpennedDoc:
					// Same three-way rule, applied to the open documents and open views.
					if (opennedDocsEnabled && !opennedViewsEnabled)
					{
						viewChangeEnabled = false;
						viewSelected = false;
					}
					else
						if (opennedViewsEnabled && !opennedDocsEnabled)
					{
						viewSelected = includeViewsIsAvailable;
						viewChangeEnabled = false;
					}
						else
					{
						viewChangeEnabled = includeViewsIsAvailable;
						viewSelected = false;
					}
					break;
				case SelectedRB.ActiveDoc:
				case SelectedRB.Selection:
				case SelectedRB.FromCursor:
				case SelectedRB.TM:
					// Single-document scopes and TM never involve views.
					viewSelected = viewChangeEnabled = false;
					break;
			}
		}

		/// <summary>
		/// Changes the enabled state of the RadioButtons according to the
		/// actual context.
		/// </summary>
		/// <remarks>Call this to reflect on changed situations.</remarks>
		public virtual void UpdateEnabledStates()
		{
			// In design mode every flag keeps its previous value.
			if (!DesignHelper.IsDesigning())
			{
				projectEnabled = ClientApplication.Instance.CurrentProjectDocument != null;
				// Project views need a current project with at least one view; for example, a
				// project with zero ViewInfos disables them.
				projectViewsEnabled = ClientApplication.Instance.CurrentProjectDocument != null && ClientApplication.Instance.CurrentProjectDocument.ViewInfos.Count > 0;
				selectedDocsEnabled = ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument && (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as ProjectControl).GetSelectedDocumentsAndDivisions() != null;
				// With the default predicate a null active document gives false, since a null
				// reference matches no type with "is".
				activeDocEnabled = ActiveDocumentAvailablePredicate(ClientApplication.Instance.WindowManager.ActiveDocument);
				// Selection needs an accepted active document whose control is a
				// TranslationControl with at least one selected row; an empty or null row array
				// disables it.
				selectionEnabled = activeDocEnabled &&
					ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl is TranslationControl &&
					(ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as TranslationControl).GetSelectedRowIndexes() != null &&
					(ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as TranslationControl).GetSelectedRowIndexes().Length > 0;
				// An ActiveRowNum of -1 means no cursor row, which disables the From cursor
				// option.
				fromCursorEnabled = activeDocEnabled && ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl is TranslationControl &&
					!((ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as TranslationControl).ActiveRowNum == -1);
				// Without a current project any registered TM information enables the TM option;
				// with a project only the project's own TM entries count.
				if (ClientApplication.Instance.CurrentProjectDocument == null)
				{
					tmEnabled = Registry.AllInfoCount > 0;
				}
				else
				{
					tmEnabled = ClientApplication.Instance.CurrentProjectDocument.TMProjectInfos.Count > 0;
				}

				// A translation document counts as open only when both its Document and
				// DocumentControl exist; with no project the count stays 0 and the option is
				// disabled.
				int openDocsCount = 0;
				if (ClientApplication.Instance.CurrentProjectDocument != null)
				{
					foreach (ProjectTranslationDocumentInfo projTranslationDocinfo in ClientApplication.Instance.CurrentProjectDocument.TranslationInfos)
						if (projTranslationDocinfo.Document != null && projTranslationDocinfo.Document.DocumentControl != null)
							openDocsCount++;
				}
				opennedDocsEnabled = openDocsCount > 0;

				// Named views can be selected only in a project document's control; for any other
				// active document views stays null.
				ProjectTranslationDocumentInfo[] views = null;

				if (ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument)
					views = (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as ProjectControl).GetSelectedNamedViews();

				selectedViewsEnabled = views != null && views.Length > 0;

				// Counts the open views the same way as open translation documents.
				int openViewsCount = 0;
				if (ClientApplication.Instance.CurrentProjectDocument != null)
				{
					foreach (ProjectTranslationDocumentInfo projTranslationDocinfo in ClientApplication.Instance.CurrentProjectDocument.ViewInfos)
						if (projTranslationDocinfo.Document != null && projTranslationDocinfo.Document.DocumentControl != null)
							openViewsCount++;
				}
				opennedViewsEnabled = openViewsCount > 0;
			}
		}

		/// <summary>
		/// Selects and returns predefined Scope, which depends on what is
		/// available currently.
		/// </summary>
		/// <returns>The predefined Scope.</returns>
		public virtual Scope SelectDefault()
		{
			if (DesignHelper.IsDesigning())
				return Scope.Project;

			// Each check overwrites the previous one, so priority rises downward: Selection, then
			// ActiveDocument, SelectedNamedViews, SelectedDocuments, Project, with TM as the
			// fallback; for example, an accepted active document with no selected rows yields
			// ActiveDocument.
			Scope sc = Scope.TM;

			if (ProjectEnabled) sc = Scope.Project;
			// Instance refers to the shared base instance, so this reads that instance's flag, not
			// the one on this object.
			if (SelectedDocsEnabled && Instance.selectedDocsIsAvailable) sc = Scope.SelectedDocuments;
			if (SelectedViewsEnabled) sc = Scope.SelectedNamedViews;
			if (ActiveDocEnabled) sc = Scope.ActiveDocument;
			if (SelectionEnabled) sc = Scope.Selection;

			// The active panel of a project document can override the choice: the translation
			// panel with no selected documents gives Project, and the view panel with views but no
			// selected views gives ProjectViews. These tests use the raw fields, not the
			// availability-gated properties.
			if (ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument && (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as ProjectControl).IsTranslationPanelActive()
				&& !selectedDocsEnabled && projectEnabled)
				sc = Scope.Project;
			else
				if (ClientApplication.Instance.WindowManager.ActiveDocument is ProjectDocument && (ClientApplication.Instance.WindowManager.ActiveDocument.DocumentControl as ProjectControl).IsViewPanelActive()
					&& ((ProjectDocument)ClientApplication.Instance.WindowManager.ActiveDocument).ViewInfos.Count > 0 && !selectedViewsEnabled)
					sc = Scope.ProjectViews;

			return sc;
		}
		#endregion

		/// <summary>
		/// An alternative predicate for ActiveDocumentAvailablePredicate that accepts any
		/// searchable document.
		/// </summary>
		public static bool docIsISearchable(Document doc)
		{
			return doc is ISearchable;
		}
		public static bool docIsTranslationDoc(Document doc)
		{
			// Read-only old versions are rejected, so they never count as the active document.
			return doc is TranslationDocument && !((TranslationDocument)doc).IsReadOnlyOldVersion;
		}

		#region Private fields

		/// <summary>
		/// Created during static initialization, so the constructor's design-mode check runs then.
		/// </summary>
		private static ScopeSelector __instance = new ScopeSelector();

		#endregion
	}

	#region ScopeSelectorForServerProject
	/// <summary>
	/// Variant for server projects whose flags do not depend on the application state: only the
	/// whole project and selected documents are offered, and views never are.
	/// </summary>
	public class ScopeSelectorForServerProject : ScopeSelector
	{
		public new static ScopeSelectorForServerProject Instance
		{
			get
			{
				return __instance;
			}
		}

		/// <summary>
		/// Protected, so the shared instance is normally the only one.
		/// </summary>
		protected ScopeSelectorForServerProject() : base()
		{

		}
		/// <summary>
		/// Views are never offered, whatever option is chosen.
		/// </summary>
		public override void UpdateOnSelection(SelectedRB sel)
		{
			viewChangeEnabled = false;
			viewSelected = false;
		}

		/// <summary>
		/// The flags are fixed, with no design-mode check; the view choice flags are left to
		/// UpdateOnSelection.
		/// </summary>
		public override void UpdateEnabledStates()
		{
			projectEnabled = true;
			projectViewsEnabled = false;
			selectedDocsEnabled = true;
			activeDocEnabled = false;
			selectionEnabled = false;
			fromCursorEnabled = false;
			tmEnabled = false;
			opennedDocsEnabled = false;
			selectedViewsEnabled = false;
			opennedViewsEnabled = false;
		}

		public override Scope SelectDefault()
		{
			// Returns None when the host has withheld selected documents; the context flags are
			// not consulted.
			if (!selectedDocsIsAvailable)
				return Scope.None;

			return Scope.SelectedDocuments;
		}

		private static ScopeSelectorForServerProject __instance = new ScopeSelectorForServerProject();
	}
	#endregion

	#region ScopeSelectorNoSelectedDocsForServerProject
	/// <summary>
	/// Like the server-project variant, but selected documents are disabled too, so the whole
	/// project is the only option and SelectDefault always returns Project.
	/// </summary>
	public class ScopeSelectorNoSelectedDocsForServerProject : ScopeSelector
	{
		public new static ScopeSelectorNoSelectedDocsForServerProject Instance
		{
			get
			{
				return __instance;
			}
		}

		protected ScopeSelectorNoSelectedDocsForServerProject()
			: base()
		{

		}
		public override void UpdateOnSelection(SelectedRB sel)
		{
			viewChangeEnabled = false;
			viewSelected = false;
		}

		public override void UpdateEnabledStates()
		{
			projectEnabled = true;
			projectViewsEnabled = false;
			selectedDocsEnabled = false;
			activeDocEnabled = false;
			selectionEnabled = false;
			fromCursorEnabled = false;
			tmEnabled = false;
			opennedDocsEnabled = false;
			selectedViewsEnabled = false;
			opennedViewsEnabled = false;
		}

		public override Scope SelectDefault()
		{
			return Scope.Project;
		}

		private static ScopeSelectorNoSelectedDocsForServerProject __instance = new ScopeSelectorNoSelectedDocsForServerProject();
	}
	#endregion
}
