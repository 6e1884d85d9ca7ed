/*
 * Shows the ignore lists for one target language, lets the user create, edit and delete them
 * through the embedded resource control, and lets the user choose which project list receives new
 * words. The owner sets Language and then ProjectIgnoreLists; the setter reads language.LangCode,
 * so that order is required. OnActivated and OnDeactivated attach and detach the server,
 * selection, list-change and checkbox handlers, and OnClosed detaches the registry handler. Any
 * list change in the registry or the embedded control rebuilds the combo box and reselects the
 * primary list, and the owner is told through the ListChanged, SettingsChanged and Activated
 * callbacks.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;
using RentaZo.Common.Framework;
using System.Drawing;


namespace RentaZo.Translation
{
	public partial class IgnoreListsControl : UserControl
	{
		/// <summary>
		/// Combo box item that shows a resource's display text while keeping its Guid, so a chosen
		/// item can be mapped back to the registry entry.
		/// </summary>
		class IgnoreListGuiInPrimaryList
		{
			private readonly ResourceInfoGui resourceInfoGui;

			public Guid				Guid			{ get { return resourceInfoGui.Guid; } }
			public string			Name			{ get { return resourceInfoGui.Name; } }

			public IgnoreListGuiInPrimaryList(ResourceInfoGui resInfoGui)
			{
				if (resInfoGui == null) throw new ArgumentNullException();
				resourceInfoGui = resInfoGui;
			}

			public override string ToString()
			{
				// Server resources show their path in parentheses, as "Name (PathURL)"; resources
				// in any other location show only the name.
				if (resourceInfoGui.Location != LocationState.Server) return string.Format("{0}", Name);
				else return string.Format("{0} ({1})", Name, resourceInfoGui.PathURL);
			}
		}

		/// <summary>
		/// Set while SelectPrimaryInList changes the combo selection from code, so
		/// CbProjectDict_SelectedIndexChanged does not write that selection back to the registry as
		/// a user choice.
		/// </summary>
		bool					blockPrimaryChange = false;
		Language				language;
		ProjectResourceRegistry projectIgnoreLists;	///< Only entities for the project's target language



		/// <summary>
		/// Raised after the registry's lists change, after the non-translatables checkbox changes
		/// the stored setting, and at the end of OnActivated, respectively.
		/// </summary>
		internal SimpleEventHandler ListChanged;
		internal SimpleEventHandler SettingsChanged;
		internal SimpleEventHandler Activated;


		public IgnoreListsControl()
		{
			InitializeComponent();

			// Runs after InitializeComponent so that every designer-created control exists before
			// its text is set.
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}


		public void OnActivated()
		{
			// The stored value is loaded before the handler is attached, so loading it neither
			// writes it back nor raises SettingsChanged.
			cbIgnoreNonTranslatables.Checked = UserApplicationData.Instance.SpellingIgnoreNonTranslatables;
			cbIgnoreNonTranslatables.CheckedChanged += cbIgnoreNonTranslatables_CheckedChanged;

			ignoreListResourceControl.ServerURL = GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow;
			GlobalServiceManager.Instance.BaseServices.Application.SelectedServerChanged += Application_SelectedServerChanged;

			this.ignoreListResourceControl.SelectedResourceChanged += IgnoreListResourceControl1_SelectedResourceChanged;
			// Removing before adding leaves a single subscription when the ProjectIgnoreLists
			// setter already attached it; without a registry the handler stays off, because
			// rebuilding the combo box reads projectIgnoreLists.
			if (this.projectIgnoreLists != null)
			{
				this.ignoreListResourceControl.ListChanged -= IgnoreListResourceControl_ListChanged;
				this.ignoreListResourceControl.ListChanged += IgnoreListResourceControl_ListChanged;
			}
			this.ignoreListResourceControl.OnActivated();

			Activated?.Invoke();
		}


		public void OnDeactivated()
		{
			this.ignoreListResourceControl.OnDeactivated();

			GlobalServiceManager.Instance.BaseServices.Application.SelectedServerChanged -= Application_SelectedServerChanged;
			this.ignoreListResourceControl.SelectedResourceChanged -= IgnoreListResourceControl1_SelectedResourceChanged;
			this.ignoreListResourceControl.ListChanged -= IgnoreListResourceControl_ListChanged;
			cbIgnoreNonTranslatables.CheckedChanged -= cbIgnoreNonTranslatables_CheckedChanged;
		}


		public void OnClosed()
		{
			// Expects ProjectIgnoreLists to have been set, since the registry is dereferenced
			// directly.
			this.projectIgnoreLists.ListChanged -= ProjectIgnoreLists_ListChanged;
		}

		private void Application_SelectedServerChanged(string serverUrl)
		{
			ignoreListResourceControl.ServerURL = serverUrl;
		}


		public Language Language
		{
			set
			{
				this.language = value;
				// The value must be non-null because DisplayName is read from it immediately.
				lblCurrLangVal.Text = language.DisplayName;
			}
		}


		public ProjectResourceRegistry ProjectIgnoreLists
		{
			set
			{
				this.projectIgnoreLists = value;

				// A null language passes a null code to the filter, which then matches every
				// resource; the next line still reads language.LangCode, so Language must be set
				// first.
				this.ignoreListResourceControl.SetSpecialFilteredWithProjectRegistry(
					new ProjectIgnoreListResourceFilter(language == null ? null : language.LangCode),
					projectIgnoreLists, language);

				this.ignoreListResourceControl.CurrentTargetLanguageCode = language.LangCode;

				// OnClosed is the only place that detaches the registry handler; OnDeactivated
				// detaches the embedded control's handler.
				this.projectIgnoreLists.ListChanged += ProjectIgnoreLists_ListChanged;
				this.ignoreListResourceControl.ListChanged += IgnoreListResourceControl_ListChanged;
			}
		}

		void IgnoreListResourceControl_ListChanged(object sender, EventArgs e)
		{
			// The list is rebuilt first because SelectPrimaryInList searches only the items
			// FillPrimarySelectList has just added.
			FillPrimarySelectList();
			SelectPrimaryInList();
		}


		void ProjectIgnoreLists_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
		{
			this.FillPrimarySelectList();
			this.SelectPrimaryInList();
			this.ListChanged?.Invoke();
		}


		/// <summary>
		/// Looks up the primary resource for the current language and selects the combo item with
		/// the same Guid; with no primary or no matching item, the selection stays as it was, which
		/// is empty right after a rebuild.
		/// </summary>
		void SelectPrimaryInList()
		{
			this.blockPrimaryChange = true;
			ResourceRef primaryRes = this.projectIgnoreLists.GetPrimaryResource(this.language.LangCode);

			if (primaryRes != null)
			{
				var guid = primaryRes.Guid;

				foreach (IgnoreListGuiInPrimaryList item in cbProjectDict.Items)
				{
					if (item.Guid == guid)
					{
						cbProjectDict.SelectedItem = item;
						break;
					}
				}
			}

			this.blockPrimaryChange = false;
		}


		void FillPrimarySelectList()
		{
			cbProjectDict.Items.Clear();
			// Only lists for the current language code are added, each wrapped from the embedded
			// control's item for that Guid; a null item from GetItem makes the wrapper constructor
			// throw ArgumentNullException.
			if (this.projectIgnoreLists.Count(this.language.LangCode) > 0)
			{
				foreach (ResourceRef resourceRef in this.projectIgnoreLists.GetListResource(this.language.LangCode))
				{
					this.cbProjectDict.Items.Add(new IgnoreListGuiInPrimaryList(this.ignoreListResourceControl.GetItem(resourceRef.Guid)));
				}
			}
		}



		/// <summary>
		/// Read on every call, so the Delete check always compares against the server currently
		/// selected on the main window.
		/// </summary>
		string ServerURL => GlobalServiceManager.Instance.BaseServices.Application.SelectedServerOnMainWindow;

		void	BtnEdit_Click(object sender, EventArgs e)		{ this.ignoreListResourceControl.EditResource(); }
		void	BtnNew_Click(object sender, EventArgs e)		{ this.ignoreListResourceControl.CreateResource(true); }
		void	BtnDelete_Click(object sender, EventArgs e)		{ this.ignoreListResourceControl.DeleteResource(); }


		void	CbProjectDict_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.blockPrimaryChange) return;
			// Clearing the selection changes nothing in the registry; only a non-null choice
			// becomes the primary list.
			if (this.cbProjectDict.SelectedItem != null) this.projectIgnoreLists.SetResourcePrimary(language.LangCode, ((IgnoreListGuiInPrimaryList)this.cbProjectDict.SelectedItem).Guid);
		}


		void	cbIgnoreNonTranslatables_CheckedChanged(object sender, EventArgs e)
		{
			UserApplicationData.Instance.SpellingIgnoreNonTranslatables = cbIgnoreNonTranslatables.Checked;
			SettingsChanged?.Invoke();
		}


		private void IgnoreListResourceControl1_SelectedResourceChanged(ResourceInfoGui resourceInfoGui)
		{
			bool isSelected = (resourceInfoGui != null);

			// Regardless of what resource is selected, you can always make new ones:
			btnNew.Enabled = true;

			if (isSelected)
			{
				LocationState loc = resourceInfoGui.Location;
				// Any operation state other than ServerDoesNotHaveChanges counts as checked out.
				bool isCheckedOut = resourceInfoGui.OperationState != OperationState.ServerDoesNotHaveChanges;
				// Default resources are treated as read-only, so neither Edit nor Delete is
				// enabled for them.
				bool isReadonly = resourceInfoGui.ResourceInfo.IsReadonly || resourceInfoGui.ResourceInfo.IsDefault;
				bool isDefault = resourceInfoGui.ResourceInfo.IsDefault;
				bool canDelete = resourceInfoGui.SelectionState == SelectionState.Selected && !isReadonly;

				switch (loc)
				{
					case LocationState.Local:
						btnDelete.Enabled = canDelete;
						btnEdit.Enabled = isCheckedOut && !isReadonly;
						break;

					// A server resource can be deleted only if it lives on the main window's
					// server and can be edited only if it is published. For example, a selected,
					// writable, checked-out and published resource on another server gets Edit but
					// not Delete.
					case LocationState.Server:
						bool isMyServer = resourceInfoGui.PathURL == this.ServerURL;
						btnDelete.Enabled = canDelete && isMyServer;
						bool isPublished = resourceInfoGui.ResourceInfo.IsPublished;
						btnEdit.Enabled = isPublished && isCheckedOut && !isReadonly;

						break;

					// For any other location, Delete and Edit keep their previous enabled state.
					default:
						break;
				}
			}
			else
			{
				btnEdit.Enabled = btnDelete.Enabled = false;
			}
		}


		/// <summary>
		/// Rebuilds the layout from the controls' actual sizes at load time: the buttons stack
		/// along the right edge 4 pixels apart, and the list fills the space between lblDicts and
		/// lblProjectDict, 8 pixels left of the buttons. The anchors are then reapplied so later
		/// resizing keeps this arrangement.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			lblCurrentLang.Location		= new Point(0, 0);
			lblCurrLangVal.Location		= new Point(lblCurrentLang.Width, 0);
			lblDicts.Location			= new Point(0, lblCurrentLang.Height);
			ignoreListResourceControl.Location	= new Point(0, lblDicts.Bottom);
			btnNew.Location				= new Point(this.Width - btnNew.Width, ignoreListResourceControl.Top);
			btnDelete.Location			= new Point(this.Width - btnDelete.Width, btnNew.Bottom + 4);
			btnEdit.Location			= new Point(this.Width - btnEdit.Width, btnDelete.Bottom + 4);

			// The combo box sits 20 pixels above the checkbox, which is pinned to the bottom edge.
			// With the designer sizes (height 252, checkbox 17, combo 21), the combo top is 252 -
			// 17 - 21 - 20 = 194 and the checkbox top is 235.
			cbProjectDict.Location		= new Point(1, this.Height - cbIgnoreNonTranslatables.Height - cbProjectDict.Height - 20);
			lblProjectDict.Location		= new Point(0, cbProjectDict.Top - lblProjectDict.Height);
			cbIgnoreNonTranslatables.Location = new Point(1, this.Height - cbIgnoreNonTranslatables.Height);

			ignoreListResourceControl.Size	= new Size(btnNew.Left - 8, lblProjectDict.Top - lblDicts.Bottom);

			lblCurrLangVal.Anchor		= AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			ignoreListResourceControl.Anchor	= AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			btnNew.Anchor				= AnchorStyles.Top | AnchorStyles.Right;
			btnDelete.Anchor			= AnchorStyles.Top | AnchorStyles.Right;
			btnEdit.Anchor				= AnchorStyles.Top | AnchorStyles.Right;

			lblProjectDict.Anchor		= AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			cbProjectDict.Anchor		= AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}
	}
}
