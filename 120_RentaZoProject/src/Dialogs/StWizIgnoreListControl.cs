/*
 * This page asks whether to import custom dictionaries from Microsoft Word as ignore lists. init
 * sets the prompt text and help snippet and preselects "no". Nothing is imported until FinalSave,
 * which runs the import only when the import option is checked. The import reads Word's
 * dictionaries and keeps those for major languages. It hands them to
 * WordCustomDictionaryReader.DoImport together with new ignore-list resource objects, then adds
 * those objects to the default resources and saves them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Project.Logic;
using RentaZo.Translation.IgnoreLists.IgnoreListFromWord;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs
{
	public class StWizIgnoreListControl : StWizBaseControl
	{
		#region Instance fields

		private System.ComponentModel.IContainer components;
		private RadioButton rbImportLists;
		private RadioButton rbNoImport;

		#endregion Instance fields

		#region Instance ctor

		public StWizIgnoreListControl()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			if ( DesignHelper.IsDesigning() )
			{
				return;
			}

			init();
		}

		#endregion Instance ctor

		#region Private methods
		private void init()
		{
			lblTopText.Text = RentaZoResourceManager.Instance.GetString( "StartupWizard.IgnoreLists.Text" );
			SetHtmlPage("x_st_wiz_ignorelists");
			IsUndoPossible = false;
			// No import is the default; the designer also sets it.
			rbNoImport.Checked = true;
		}

		#endregion Private methods

		#region Event handling (overrides)

		public override bool OnBack()
		{
			return true;
		}

		public override void Undo()
		{
		}

		/// <summary>
		/// Returns true whether or not the import ran; exceptions from the import reach the caller.
		/// </summary>
		public override bool FinalSave()
		{
			if ( rbImportLists.Checked )
			{
				importLists();
			}
			return true;
		}

		#endregion Event handling (overrides)

		#region Private methods
		private void importLists()
		{
			List<ResourceInfoWithLang> ri;

			var wordDictionaries = WordCustomDictionaryReader.GetWordCustomDictionaries();

			var majorWordDictionaries = WordCustomDictionaryReader.CreateDictionariesListWithMajorLanguages( wordDictionaries );
			// With no major-language dictionaries, nothing is imported and the default resources
			// are left untouched.
			if ( majorWordDictionaries.Count > 0 )
			{
				ri = new List<ResourceInfoWithLang>();
				// This creates one new resource object per dictionary, so both lists have the same
				// count; the lambda ignores the dictionary itself.
				majorWordDictionaries.ForEach( x => ri.Add( CreateResourceInfo().GetAsResourceInfoWithLang() ) );

				WordCustomDictionaryReader.DoImport( "local client", majorWordDictionaries, ri, this.ParentForm );

				ClientDefaultResourcesManager dra = new ClientDefaultResourcesManager();
				// Each entry is added under its own LanguageCode to the registry loaded for all
				// languages, and the whole registry is saved once at the end.
				ProjectResourceRegistry dr = dra.LoadDefaultResourcesForAllLang( "IgnoreLists" );
				foreach ( ResourceInfoWithLang rwl in ri )
				{
					dr.AddToProject( rwl, rwl.LanguageCode );
				}
				dra.SaveDefaultResources( dr );
			}
		}

		private ResourceInfo CreateResourceInfo()
		{
			// Creates an instance of whatever ResourceInfo type is registered for "IgnoreLists";
			// Activator.CreateInstance needs that type to have a public parameterless constructor.
			return (ResourceInfo)System.Activator.CreateInstance(
				ResourceManager.Instance.GetResourceType( "IgnoreLists" ).ResourceInfoType );
		}
		#endregion Private methods

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbImportLists = new System.Windows.Forms.RadioButton();
			this.rbNoImport = new System.Windows.Forms.RadioButton();
			this.leftPanel.SuspendLayout();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// leftPanel
			// 
			this.leftPanel.Controls.Add( this.rbImportLists );
			this.leftPanel.Controls.Add( this.rbNoImport );
			this.leftPanel.Controls.SetChildIndex( this.rbNoImport, 0 );
			this.leftPanel.Controls.SetChildIndex( this.rbImportLists, 0 );
			this.leftPanel.Controls.SetChildIndex( this.lblTopText, 0 );
			// 
			// lblTopText
			// 
			this.lblTopText.Size = new System.Drawing.Size( 424, 140 );
			// 
			// rbImportLists
			// 
			this.rbImportLists.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.rbImportLists.Font = new System.Drawing.Font( "Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
			this.rbImportLists.Location = new System.Drawing.Point( 16, 164 );
			this.rbImportLists.Name = "rbImportLists";
			this.rbImportLists.Size = new System.Drawing.Size( 416, 28 );
			this.rbImportLists.TabIndex = 1;
			this.rbImportLists.TabStop = true;
			this.rbImportLists.Text = "&Yes, import my custom dictionaries from Microsoft Word.";
			this.rbImportLists.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.rbImportLists.UseVisualStyleBackColor = true;
			// 
			// rbNoImport
			// 
			this.rbNoImport.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.rbNoImport.Checked = true;
			this.rbNoImport.Font = new System.Drawing.Font( "Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 238 ) ) );
			this.rbNoImport.Location = new System.Drawing.Point( 16, 197 );
			this.rbNoImport.Name = "rbNoImport";
			this.rbNoImport.Size = new System.Drawing.Size( 416, 28 );
			this.rbNoImport.TabIndex = 2;
			this.rbNoImport.TabStop = true;
			this.rbNoImport.Text = "No, do no&t import custom dictionaries.";
			this.rbNoImport.UseVisualStyleBackColor = true;
			// 
			// StWizIgnoreListControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "StWizIgnoreListControl";
			this.leftPanel.ResumeLayout( false );
			this.splitContainer.Panel1.ResumeLayout( false );
			this.splitContainer.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		#endregion Component Designer generated code
	}
}
