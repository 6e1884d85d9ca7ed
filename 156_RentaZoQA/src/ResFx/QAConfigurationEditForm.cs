/*
 * Shows a QA configuration page inside a resource edit dialog and turns on its optional features
 * according to where the resource lives. The constructor hands the page its configuration and
 * works out one feature flag per capability. Local resources get every feature, while remote ones
 * get a feature only if their server version is new enough. The constructor then calls the page's
 * Init and only afterwards listens for the page's DataChanged event, so only later edits mark the
 * form dirty. Validation applies those edits to the page, and ResourceData returns the page's
 * configuration.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.Utils.Gui;

namespace RentaZo.QA.ResFx
{
	public class QAConfigurationEditForm : ResourceEditFormBase
	{
		/// <summary>
		/// Set to true only by the page's DataChanged handler, and it decides both HasChanges and
		/// whether validateContent calls Apply.
		/// </summary>
		private bool changed;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private QAConfigPage qaConfigPage;

		public QAConfigurationEditForm( ResourceInfo resourceInfo,
			                            QAConfigurations qaConfig, 
			                            ResourceEditSaveDelegate handleCommit)
            : base(resourceInfo, handleCommit, @"Edit-QA-settings.html")
		{
			InitializeComponent();

			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			// In design mode this whole setup is skipped, so the designer can open the form with
			// no configuration or server.
			if( !RentaZo.Common.DesignHelper.IsDesigning() )
			{
				qaConfigPage.QaConfiguration = qaConfig;

				bool regexIsSupported = getIsRegexQASupported(resourceInfo);

                bool isCategorizeQAErrorWarningSupported = IsVersionMinimum(ServerMinVersions.CategorizeQAErrorWarning, resourceInfo);
                bool isCheckQAForSeparateNumberLetterFormatSupported = IsVersionMinimum(ServerMinVersions.CheckQAForSeparateNumberLetterFormat, resourceInfo);
                bool isFeatureUseExactMatchingNonTransSupported = IsVersionMinimum(ServerMinVersions.QAUseExactMatchingNonTrans, resourceInfo);
                bool isFeatureSpellCheckIgnoreNonTransSupported = IsVersionMinimum(ServerMinVersions.QASpellCheckIgnoreNonTrans, resourceInfo);
                bool isFeatureSpellCheckSkipSuggestionsSupported = IsVersionMinimum(ServerMinVersions.QASpellCheckSkipSuggestions, resourceInfo);

                qaConfigPage.Init(regexIsSupported, isCategorizeQAErrorWarningSupported, isCheckQAForSeparateNumberLetterFormatSupported,
                    isFeatureUseExactMatchingNonTransSupported, isFeatureSpellCheckIgnoreNonTransSupported, isFeatureSpellCheckSkipSuggestionsSupported,
                    resourceInfo.RemoteInfo?.Url);
                // Cleared after Init and before the handler is attached, so page setup does not
                // count as a user edit.
                changed = false;

				qaConfigPage.DataChanged += new EventHandler(qaConfigPage_DataChanged);
			}
		}

		private bool getIsRegexQASupported(ResourceInfo resourceInfo)
		{
			// RemoteInfo is read only for non-local resources, and regex QA needs a server version
			// of at least 7.8.150.
			return  resourceInfo.IsLocal() ? true : IsServerVersionMinimum(7, 8, 150, resourceInfo.RemoteInfo.Url);
		}

        private bool IsVersionMinimum( MinRequiredVersion minRequiredVersion, ResourceInfo resourceInfo )
        {
            // Works like the regex check, but takes the minimum from a named version constant.
            return  resourceInfo.IsLocal() ? true : IsServerVersionMinimum(minRequiredVersion, resourceInfo.RemoteInfo.Url);
        }

		#region Called by EditResourcesForm

		protected override bool HasChanges()
		{
			return changed;
		}

		public override IDataWithTimestamp ResourceData
		{
			get
			{
					// This returns the page's configuration object, which holds the user's edits
					// once Apply has run.
					return qaConfigPage.QaConfiguration;
			}
		}

		protected override bool validateContent()
		{
			// the methods of this class are called only from EditResourcesForm
			// changes will be always applied by above application
			// and accepted by server if form was saved
			if( changed )
				qaConfigPage.Apply();

			// Validation always succeeds, and its only real work is calling Apply when the form
			// has changed.
			return true;
		}
		#endregion

		#region Misc

		private void qaConfigPage_DataChanged(object sender, EventArgs e)
		{
			changed = true;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.qaConfigPage = new RentaZo.QA.QAConfigPage();
			this.SuspendLayout();
			// 
			// qaConfigPage
			// 
			this.qaConfigPage.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
				| ( System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right ) );
			this.qaConfigPage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.qaConfigPage.Location = new System.Drawing.Point( 8, 8 );
			this.qaConfigPage.Name = "qaConfigPage";
			this.qaConfigPage.Size = new System.Drawing.Size( 668, 500 );
			this.qaConfigPage.TabIndex = 0;
			// 
			// QAConfigurationEditForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 686, 544 );
			this.Controls.Add( this.qaConfigPage );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "QAConfigurationEditForm";
			this.Text = "Edit QA settings";
			this.Controls.SetChildIndex( this.qaConfigPage, 0 );
			this.ResumeLayout( false );

		}
		#endregion
	}
}
