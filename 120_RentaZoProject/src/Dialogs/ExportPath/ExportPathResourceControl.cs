/*
 * Lists export path rule resources in the inherited grid, adds a column that shows each rule's
 * type, and supplies the edit and property forms that the base class opens. The static constructor
 * registers a factory that wraps each ExportPathResourceInfo in an ExportPathResourceInfoGui, and
 * the grid column reads that wrapper's localized RuleType text. The project assignment object id
 * normally comes from the current item's rule type. AddResourceToProject and the two
 * selection-state refreshes instead set a forced id just before calling the base method and clear
 * it right after, so only that call sees the forced value. Removal from a project is always
 * refused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Project.ExportPath;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using System.Reflection;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Project.Dialogs.ExportPath
{
	[DesignerCategory("UserControl")]
	public class ExportPathResourceControl : BasicResourceControl
	{
		/// <summary>
		/// Created once per process and copied into myPreferredGuid by every instance, so all
		/// instances of this control share one value.
		/// </summary>
		static protected Guid globalPreferredGuid = Guid.NewGuid();
		
		#region Test
		public static void Nothing()
		{
		}
		#endregion

		static ExportPathResourceControl()
		{
			// Runs once, before the type is first used, so wrappers can be built for any
			// ExportPathResourceInfo that this control displays.
			GuiFactory.RegisterGuiFactory(typeof(ExportPathResourceInfo), new ExportPathResourceInfoGuiFactory());
		}

        #region FormDesigner support
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridViewTextBoxColumn ruleTypeDataGridViewTextBoxColumn;

		public ExportPathResourceControl()
			: this(ResourceControlDisplayMode.Full)
		{
		}

		public ExportPathResourceControl(ResourceControlDisplayMode displayMode)
			: base("PathRules")
		{
			InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// The column is created in InitializeComponent but only added to the grid here, and
			// the resource string replaces the designer's literal header text.
			this.dataGridView1.Columns.Add( this.ruleTypeDataGridViewTextBoxColumn );

			this.ruleTypeDataGridViewTextBoxColumn.HeaderText=RentaZoResourceManager.Instance.GetString("ExportPathResourceControl.RuleTypeColumn.HeaderText");
		
			// Set current display mode
			SetDisplayMode(displayMode);

			ShowRuleTypeColumn = true;

			this.myPreferredGuid = ExportPathResourceControl.globalPreferredGuid;
		}

		#endregion  WinForms Designer generated code


		#region BasicForm overrides
		override protected IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData, ResourceEditSaveDelegate handleEdit)
		{
			return new ExportPathRuleEditForm((ExportPathResourceInfo)info, (RentaZo.Project.ExportPath.ExportPathRule)resourceData, handleEdit);
		}

		override protected ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, ShareRemoveModes shareRemoveMode)
		{
			// Resource location changes are disabled only in TranslationMemoriesOnly mode.
			// ShareRemoveMode is set after the constructor runs, and its setter throws unless the
			// form is in Clone mode or the value is None.
			ExportPathResourcePropertyForm form=new ExportPathResourcePropertyForm((ExportPathResourceInfo)info, handleCommit, showMode, url, this.DisplayMode==ResourceControlDisplayMode.TranslationMemoriesOnly) { ShareRemoveMode=shareRemoveMode };
			return form;
		}
		
		override protected Type GetResourceInfoGuiType()
		{
			return typeof(ExportPathResourceInfoGui);
		}
		#endregion

		public bool ShowRuleTypeColumn
		{
			get { return this.ruleTypeDataGridViewTextBoxColumn.Visible; }
			set { this.ruleTypeDataGridViewTextBoxColumn.Visible = value; }
		}
		
		#region BasicResourceControl overrides
		private string forcedCurrentAssignmentObject;
		private bool useForcedCurrentAssignmentObject = false;
		
		/// <summary>
		/// When no forced id is set, this casts CurrentItem's ResourceInfo, so the current item
		/// must hold an ExportPathResourceInfo. A rule type other than File or Folder throws.
		/// </summary>
		override protected string GetProjectAssignmentObjectId()
		{
			if(this.useForcedCurrentAssignmentObject)
				return this.forcedCurrentAssignmentObject;
			
			ExportPathResourceInfo.ExportPathRuleType ruleType = ((ExportPathResourceInfo)CurrentItem.ResourceInfo).RuleType;
			if(ruleType==ExportPathResourceInfo.ExportPathRuleType.File)
				return "File";
			else if(ruleType==ExportPathResourceInfo.ExportPathRuleType.Folder)
				return "Folder";
			else
				throw new ApplicationException("Unhandled type of export path rule.");
		}

		override protected void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			if(((ExportPathResourceInfo)resourceInfoGui.ResourceInfo).RuleType==ExportPathResourceInfo.ExportPathRuleType.File)
				this.forcedCurrentAssignmentObject="File";
			else if(((ExportPathResourceInfo)resourceInfoGui.ResourceInfo).RuleType==ExportPathResourceInfo.ExportPathRuleType.Folder)
				this.forcedCurrentAssignmentObject="Folder";
			else
				throw new ApplicationException("Unhandled type of export path rule.");
			
			// The forced id is set only for the duration of the base call, so later calls derive
			// the id from CurrentItem again.
			this.useForcedCurrentAssignmentObject=true;
			AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
			this.useForcedCurrentAssignmentObject=false;
		}

		override protected void SetSelectionStateOnProjectResources()
		{
			// Both selection-state refreshes use the fixed id "AllLang" rather than a
			// per-rule-type id.
			this.forcedCurrentAssignmentObject="AllLang";
			this.useForcedCurrentAssignmentObject=true;
			base.SetSelectionStateOnProjectResources();
			this.useForcedCurrentAssignmentObject=false;
		}
		
		override protected void SetSelectionStateOnDefaultResources()
		{
			this.forcedCurrentAssignmentObject="AllLang";
			this.useForcedCurrentAssignmentObject=true;
			base.SetSelectionStateOnDefaultResources();
			this.useForcedCurrentAssignmentObject=false;
		}
		
		override protected bool RemoveResourceFromProject(ResourceInfoGui resourceInfoGui)
		{
			// Removal forbidden for this resource type.
			return false;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.ruleTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // ruleTypeDataGridViewTextBoxColumn
            // 
            this.ruleTypeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ruleTypeDataGridViewTextBoxColumn.DataPropertyName = "RuleType";
            this.ruleTypeDataGridViewTextBoxColumn.FillWeight = 25F;
            this.ruleTypeDataGridViewTextBoxColumn.HeaderText = "Rule type";
            this.ruleTypeDataGridViewTextBoxColumn.MinimumWidth = 20;
            this.ruleTypeDataGridViewTextBoxColumn.Name = "ruleTypeDataGridViewTextBoxColumn";
            this.ruleTypeDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ExportPathResourceControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExportPathResourceControl";
            ((System.ComponentModel.ISupportInitialize)(this.resourceInfoBindingSource)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}

	#region GUI wrapper for export path resources

	/// <summary>
	/// Lightweight GUI data wrapper for export path resources.
	/// </summary>
	internal class ExportPathResourceInfoGui : ResourceInfoGui
	{
		/// <summary>
		/// Holds localized text, not the enum value; the grid column's DataPropertyName "RuleType"
		/// matches this property name.
		/// </summary>
		public string RuleType
		{
			get;
			private set;
		}

		/// <summary>
		/// Hides the base property with a typed view of the same object.
		/// </summary>
		protected ExportPathResourceInfo ResourceInfo
		{
			get { return (ExportPathResourceInfo)base.ResourceInfo; }
		}

		public ExportPathResourceInfoGui(ExportPathResourceInfo info)
			: base(info)
		{
			// An unknown rule type throws here, so no wrapper can be built for it.
			if(info.RuleType==ExportPathResourceInfo.ExportPathRuleType.File)
				RuleType = RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.FileRule");
			else if(info.RuleType==ExportPathResourceInfo.ExportPathRuleType.Folder)
				RuleType = RentaZoResourceManager.Instance.GetString("Project.ExportPathRules.FolderRule");
			else
				throw new ApplicationException("Unkown export path type.");
		}
	}

	internal class ExportPathResourceInfoGuiFactory : IGuiFactory
	{
		public object CreateGuiObject(object sourceData)
		{
			return new ExportPathResourceInfoGui((ExportPathResourceInfo)sourceData);
		}

		public TTargetGui CreateGuiObject<TTargetGui>(object sourceData)
		{
			// The cast through object compiles for any TTargetGui, but it throws
			// InvalidCastException at run time unless TTargetGui is compatible with
			// ExportPathResourceInfoGui.
			return (TTargetGui)(object)new ExportPathResourceInfoGui((ExportPathResourceInfo)sourceData);
		}
	}
	#endregion
}
