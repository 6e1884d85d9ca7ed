/*
 * Nested helper types for TranslationControl: a dock layout manager that switches the control
 * between two result-pane arrangements, flag records that track which lookup sources have
 * delivered results, enums for insert modes, result kinds and tracking bases, and delegates for
 * result and progress updates. The layout manager builds both layouts in createLayouts, picks the
 * active one by the name stored in user settings, and writes that name back on save. Around a
 * layout change its hooks hide the results control and clear the active layout's content, then
 * fill the new layout and show the control again.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;
using System.Linq;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using RentaZo.ApplicationFramework;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CommonControls;
using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Editing;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.MTInterfaces;
using RentaZo.QA;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Security.Model;
using RentaZo.Translation.Antidote;
using RentaZo.Translation.Progress;
using Label = System.Windows.Forms.Label;

namespace RentaZo.Translation
{
	/// <summary>
	/// Summary description for TranslationControl.
	/// </summary>
	public partial class TranslationControl : AddTermEnabledControl, RentaZo.Translation.Antidote.IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, RentaZo.Controls.PreviewFramework.InternalPreview.IPreviewGuiContext, MouseSB.ISB, IChangeTrackerControl, ITranslationContext
	{
		/// <summary>
		/// Event handler for the EmptyChanged event.
		/// </summary>
		public delegate void EmptyChangedHandler(bool isEmpty);

		/// <summary>
		/// Manages the dock layouts of the translation control.
		/// </summary>
		public partial class BasicDockLayoutManager : DockLayoutManager
		{
			/// <summary>
			/// Clears the content controls.
			/// </summary>
			public void ClearContentControls()
			{
				// Any current layout that is not resrightLayout is handled as restopLayout, so
				// only two cases exist here.
				if (currentDockLayout == resrightLayout)
				{
					resrightLayout.ClearContentControls();
				}
				else
				{
					restopLayout.ClearContentControls();
				}
			}

			/// <summary>
			/// Sets the content controls.
			/// </summary>
			public override void SetContentControls()
			{
				// Chooses the target layout the same way as ClearContentControls, so the clear and
				// set steps act on whichever layout is current at the time of each call.
				if (currentDockLayout == resrightLayout)
				{
					resrightLayout.SetContentControls();
				}
				else
				{
					restopLayout.SetContentControls();
				}
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="dockingManager">The docking manager to use.</param>
			/// <param name="container">The Win32 container control.</param>
			public BasicDockLayoutManager(DockingManager dockingManager, DocumentControl container, MainWindowCommandControl commandControl)
				: base(dockingManager, container, commandControl)
			{
			}

			/// <summary>
			/// Returns restopLayout whether or not it is the current layout; it stays null until
			/// createLayouts has run.
			/// </summary>
			public TranslationDockLayoutBase ResTopLayout
			{
				get
				{
					return this.restopLayout;
				}
			}

			protected override void createLayouts()
			{
				// Each layout gets a localized display title from the resource manager, separate
				// from the fixed identifier string passed first to its constructor.
				string basictitle = RentaZoResourceManager.Instance.GetTrickyString("Commands.RentaZo.Translation.TranslationControl,Default", null);
				string basictitle2 = RentaZoResourceManager.Instance.GetTrickyString("Commands.RentaZo.Translation.TranslationControl,ResultsTop", null);
				resrightLayout = new TranslationDockLayout_ResultsRight("Default", basictitle, DockingManager, Container);
				restopLayout = new TranslationDockLayout_ResultsTop("ResultsTop", basictitle2, DockingManager, Container);

				// Both layouts must be added here, because initCurrentLayout looks the saved
				// setting up among the added layouts.
				addDockLayout(resrightLayout);				
				addDockLayout(restopLayout);				
			}

			/// <summary>
			/// Inits the current layout from UserSettings.UserApplicationData.Instance.TranslationControlLayerName.
			/// </summary>
			protected override void initCurrentLayout()
			{
				// Depends on createLayouts having run first. If the stored name matches no added
				// layout, the outcome depends on how dockLayouts handles a missing key.
				currentDockLayout = dockLayouts[UserApplicationData.Instance.TranslationControlLayerName];
			}

			/// <summary>
			/// Saves the current layout's name to UserSettings.UserApplicationData.Instance.TranslationControlLayerName.
			/// </summary>
			protected override void saveCurrentLayoutName()
			{
				// The name written here is the key that initCurrentLayout reads back on the next
				// start.
				UserApplicationData.Instance.TranslationControlLayerName = currentDockLayout.Name;
			}

			/// <summary>
			/// Hides the transResultControl.
			/// </summary>
			protected override void beforeLayoutChange()
			{
				(Container as TranslationControl).transResultControl.Visible = false;
				// Clearing runs after the results control is hidden; afterLayoutChange undoes both
				// steps in reverse order.
				ClearContentControls();
			}

			/// <summary>
			/// Make the transResultControl visible.
			/// </summary>
			protected override void afterLayoutChange()
			{
				// Controls are placed in the new layout before the results control becomes visible
				// again.
				SetContentControls();
				(Container as TranslationControl).transResultControl.Visible = true;
			}
		} // class BasicDockLayoutManager

		/// <summary>
		/// Per-row lookup record holding the target row, the session id and one readiness flag per
		/// result source. The row can only be set through the constructor, while lookupSessionId is
		/// also a public field that can be changed directly.
		/// </summary>
		private class SegmentFillInfo
		{
			private int rowToFill;
			public int lookupSessionId;
			public bool VeldeVikReady;
			public bool NonTransReady;
			public bool TMReady;
			public bool TMPluginReady;
			public bool TBPluginReady;
			public bool TBReady;
			public bool MTReady;
			public bool CorpusReady;
			public bool EmbeddedMatchReady;
			public bool MatchPatchReady;

			public SegmentFillInfo(int rowToFill, int lookupSessionId)
			{
				this.rowToFill = rowToFill;
				this.lookupSessionId = lookupSessionId;
			}

			public int RowToFill
			{
				get
				{
					return this.rowToFill;
				}
			}

			public int LookupSessionId
			{
				get
				{
					return this.lookupSessionId;
				}
			}
		} // class SegmentFillInfo

		/// <summary>
		/// Readiness flags without a row or session. The flag set differs from SegmentFillInfo: it
		/// has MTPluginReady but no TMPluginReady or MTReady.
		/// </summary>
		private class LookupReadyInfo
		{
			public bool VeldeVikReady;
			public bool NonTransReady;
			public bool TMReady;
			public bool TBReady;
			public bool CorpusReady;
			public bool MTPluginReady;
			public bool TBPluginReady;
			public bool EmbeddedMatchReady;
			public bool MatchPatchReady;
		} // class LookupReadyInfo

		private enum HitInsertModes
		{
			Append = 0,
			Overwrite = 1,
		}

		/// <summary>
		/// Values are fixed explicitly from 0 to 10. Muse has no matching ready flag in either
		/// record class.
		/// </summary>
		private enum LookupResultType
		{
			TranslationMemory = 0,
			TMPlugin = 1,
			TermBase = 2,
			VeldeVik = 3,
			NonTrans = 4,
			MachineTranslation = 5,
			TBPlugin = 6,
			Corpus = 7,
			Muse = 8,
			EmbeddedMatch = 9,
			MatchPatch = 10,
		}

		private enum MinorVersionTrackBases
		{
			None = 0,
			LastDelivery = 1,
			LastRecieved = 2,
			Custom = 3,
			LastInsertedMatch = 4,
		}

		/// <summary>
		/// Carries only the lookup session id, which handlers can compare with
		/// SegmentFillInfo.LookupSessionId.
		/// </summary>
		private delegate void ResultsUpdatedDelegate(int lookupSessionId);

		/// <summary>
		/// setEmptyDocumentProgress defaults to false, so callers may pass only the counts.
		/// </summary>
		public delegate void UpdateDocumentProgressStatusBarDelegate(int progress, int completed, int all, DocumentProgressCounts progressCounts, bool setEmptyDocumentProgress = false);
	}
}
