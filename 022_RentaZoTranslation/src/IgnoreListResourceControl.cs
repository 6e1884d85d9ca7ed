/*
 * A resource list control for ignore lists builds on BasicResourceControl and supplies
 * IgnoreListEditForm as the editor. It adds Word import and export commands. The display mode
 * decides which project-assignment id is used and whether the primary resource is marked.
 * Selection refresh runs the base logic first and then recomputes primary flags. Import reads Word
 * custom dictionaries, creates one new resource info per chosen dictionary and reloads the list.
 * Export runs a job with a progress form for the current item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using static RentaZo.Controls.LinkCommandControl;
using RentaZo.Controls.ResFx;
using RentaZo.Common.Framework;
using RentaZo.Utils.Gui;
using System.Reflection;
using RentaZo.Controls.Job;
using RentaZo.Translation.IgnoreLists.IgnoreListFromWord;
using RentaZo.Common.CoreResources;
using RentaZo.Common.Job;

namespace RentaZo.Translation
{
	[DesignerCategory("UserControl")]
	public class IgnoreListResourceControl : BasicResourceControl
	{
		public IgnoreListResourceControl()
			: this(ResourceControlDisplayMode.Full)
		{
		}

		public IgnoreListResourceControl(ResourceControlDisplayMode displayMode)
			: base(CoreResourceTypes.IgnoreLists)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
			// All instances share globalPreferredGuid, which is created once per process by its
			// static initializer.
			myPreferredGuid = globalPreferredGuid;
		}

		protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit)
		{
			// The resource data must be an IgnoreListData, or the cast throws
			// InvalidCastException.
			return new IgnoreListEditForm(info, (IgnoreListData)resourceData, handleEdit);
		}

		protected override ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string urlOfServer,ShareRemoveModes shareRemoveMode)
		{
			BasicResourcePropertyForm form = (BasicResourcePropertyForm)base.CreatePropertyForm(info, handleCommit, showMode, urlOfServer, shareRemoveMode);
			IRentaZoProject project = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject as IRentaZoProject;
			// When a project with a target language is open, that language is passed to the
			// property form as SelectableSourceLangCode; otherwise the form keeps its default.
			if (project != null && project.CurrentTargetLang != null)
			{
				form.SelectableSourceLangCode = project.CurrentTargetLang.LangCode;
			}
			return form;
		}

		protected override string GetProjectAssignmentObjectId()
		{
			if (this.DisplayMode == ResourceControlDisplayMode.Simple || this.DisplayMode == ResourceControlDisplayMode.SimpleProjectAssignment)
			{
				// The Simple modes use the current target language, or the literal "AllLang" when
				// there is none; Multilingual uses the selected language, and every other mode
				// uses specialWorkingLanguage.
				return this.CurrentTargetLanguageCode ?? "AllLang";
			}
			if (this.DisplayMode == ResourceControlDisplayMode.Multilingual)
			{
				return this.SelectedLanguage.LangCode;
			}
			return specialWorkingLanguage.LangCode;
		}

		protected override void SetPrimaryStateOnProjectResources()
		{
			// Only the MonoLingualGlobal and Multilingual modes mark a primary resource.
			if (this.DisplayMode != ResourceControlDisplayMode.MonoLingualGlobal && this.DisplayMode != ResourceControlDisplayMode.Multilingual)
				return;

			string theSelectedLang = nameLangFilterControl.Language.LangCode;

			ResourceRef primaryResource = projectRegistry.GetPrimaryResource(theSelectedLang);
			// With no primary resource for the language, the existing flags are left as they are.
			if (primaryResource != null)
			{
				foreach (ResourceInfoGui resGui in filteredList)
				{
					// Every item's flag is reassigned, so a resource that was primary before loses
					// the mark unless it still matches.
					resGui.Primary = ResourceInfoGui.IsResourceOf(resGui, primaryResource.Guid, primaryResource.Url);
				}
			}
		}

		protected override void SetSelectionStateOnProjectResources()
		{
			base.SetSelectionStateOnProjectResources();
			// Primary flags are set after the base selection update.
			SetPrimaryStateOnProjectResources();
		}
		public void ShowSetPrimaryCommandOnly()
		{
			// SetAsPrimary is removed and added again, so it ends up as the only visible command;
			// the other commands are hidden, not removed.
			this.commandControl.Commands.Remove(LightResourceCommands.SetAsPrimary);
			foreach (LinkCommandControl.Command c in commandControl.Commands) c.Visible = false;
			this.commandControl.Commands.HideAllMenuItems();

			this.commandControl.Commands.AddCommand(LightResourceCommands.SetAsPrimary, getLinkString("SetAsPrimary"), getMenuString("SetAsPrimary"), CommandColumn.Primary, true);
		}

		protected override void AddCommands()
		{
			base.AddCommands();

			commandControl.Commands.AddCommand("ImportFromWord", this.getLinkString("ImportFromWord"), getMenuString("ImportFromWord"), CommandColumn.Global, false);
			commandControl.Commands.AddCommand("ExportToWord", this.getLinkString("ExportToWord"), getMenuString("ExportToWord"), CommandColumn.Global, false);
		}

		protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			// A non-local resource in ProjectAssignment mode is fetched first, and the add is
			// abandoned when that fails.
			if (!resourceInfoGui.IsLocal() && this.DisplayMode == ResourceControlDisplayMode.ProjectAssignment)
			{
				if (!this.PerformGetLatestOnAddToProject(resourceInfoGui))
					return;
			}

			this.PerformAddToProject(resourceInfoGui);
		}

		protected override void UpdateLinkButtonActiveness()
		{
			base.UpdateLinkButtonActiveness();

			// Export needs a current item, because handleExportToWord builds its job from
			// CurrentItem.
			this.commandControl.SafeSetEnabled("ExportToWord", this.CurrentItem != null);
		}

		protected override string getLinkString(string commandName)
		{
			// The key joins the command and the type name; for "ImportFromWord" and type name X it
			// is "BasicResourceControl.Link.ImportFromWord.X".
			return RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Link." + commandName + "." + this.ResourceTypeName, null);
		}
		protected override string getMenuString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Menu." + commandName + "." + this.ResourceTypeName, null);
		}

		private void handleImportFromWord()
		{
			var wordCustomDictionaries = WordCustomDictionaryReader.GetWordCustomDictionaries();
			IgnoreListImportFromWord form = new IgnoreListImportFromWord(wordCustomDictionaries);
			var dialogResult = form.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				var dictionaries = WordCustomDictionaryReader.CreateDictionariesListWithMajorLanguages(form.SelectedDictionaries);

				if (dictionaries.Count > 0)
				{
					var selectedResourcesInfo = new List<ResourceInfoWithLang>();
					// One new resource info is created per dictionary, so with three dictionaries
					// DoImport receives two parallel lists of three entries.
					dictionaries.ForEach(x =>
						selectedResourcesInfo.Add(this.CreateResourceInfo().GetAsResourceInfoWithLang()));

					WordCustomDictionaryReader.DoImport(this.ServerURL, dictionaries, selectedResourcesInfo, this.ParentForm);
				}
				// The list is reloaded after any OK, even when no dictionary was chosen.
				this.InitList();
			}
		}
		private void handleExportToWord()
		{
			ExportDictionaryJob job = new ExportDictionaryJob(this.CurrentItem);
			ClientJobExecuter.ExecuteWithProgressForm(job, this.ParentForm, false, false);
		}

		protected static Guid globalPreferredGuid = Guid.NewGuid();

		private System.ComponentModel.IContainer components = null;
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
