using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Languages;

namespace RentaZo.Networking.Client.CustomerPortal
{
	/// <summary>
	/// The customer portal page's languages tab: the source and the target languages the portal offers (ticks in two
	/// lists of all languages). A change goes into the page's language config, the language pairs tab is refreshed from
	/// it and the page is marked changed. (In no part of the first commit: written from CustomerPortalPage's calls and
	/// the language config it edits.)
	/// </summary>
	public class CustomerPortalLanguagesTab : CustomerPortalTabBase
	{
		private Label lblSourceLanguages;
		private Label lblTargetLanguages;
		private CheckedListBox clbSourceLanguages;
		private CheckedListBox clbTargetLanguages;
		private CustomerPortalLanguagePairsTab languagePairsTab;
		private bool updating;

		public CustomerPortalLanguagesTab()
		{
			InitializeComponent();

			if (Bridarix.Utils.DesignHelper.IsDesigning())
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>The pairs tab that follows this tab's source and target languages.</summary>
		public void SetLanguagePairsTab(CustomerPortalLanguagePairsTab languagePairsTab)
		{
			this.languagePairsTab = languagePairsTab;
		}

		protected override void setConfig()
		{
			updating = true;
			try
			{
				fill(clbSourceLanguages, Language.SourceLanguages, config.LanguageConfig.SupportedSourceLanguages);
				fill(clbTargetLanguages, Language.TargetLanguages, config.LanguageConfig.SupportedTargetLanguages);
			}
			finally
			{
				updating = false;
			}
		}

		public void ShowNoSourceLanguagesError()
		{
			clbSourceLanguages.Focus();
			showError("Server.ServerAdmin.Tabs.CustomerPortal.Errors.NoSourceLanguages.Text");
		}

		public void ShowNoTargetLanguagesError()
		{
			clbTargetLanguages.Focus();
			showError("Server.ServerAdmin.Tabs.CustomerPortal.Errors.NoTargetLanguages.Text");
		}

		private void showError(string textKey)
		{
			MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString(textKey),
				RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.CustomerPortal.Errors.Caption"),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private static void fill(CheckedListBox list, Language[] languages, List<string> checkedCodes)
		{
			list.Items.Clear();
			foreach (Language language in languages)
				list.Items.Add(new LanguageItem(language.LangCode), checkedCodes.Contains(language.LangCode));
			// Languages the config holds that the list does not offer stay in it, ticked.
			foreach (string code in checkedCodes.Where(code => !languages.Any(l => l.LangCode == code)))
				list.Items.Add(new LanguageItem(code), true);
		}

		// ItemCheck comes before the tick changes: the clicked item's new state is taken from its arguments.
		private static List<string> checkedCodes(CheckedListBox list, ItemCheckEventArgs e)
		{
			var result = new List<string>();
			for (int i = 0; i < list.Items.Count; i++)
			{
				bool isChecked = i == e.Index ? e.NewValue == CheckState.Checked : list.GetItemChecked(i);
				if (isChecked)
					result.Add(((LanguageItem)list.Items[i]).Code);
			}
			return result;
		}

		private void clbSourceLanguages_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (updating || initializing)
				return;
			config.LanguageConfig.SupportedSourceLanguages = checkedCodes(clbSourceLanguages, e);
			onLanguagesChanged();
		}

		private void clbTargetLanguages_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (updating || initializing)
				return;
			config.LanguageConfig.SupportedTargetLanguages = checkedCodes(clbTargetLanguages, e);
			onLanguagesChanged();
		}

		private void onLanguagesChanged()
		{
			languagePairsTab?.RefreshConfig();
			parent.ConfigChanged();
		}

		private class LanguageItem
		{
			public LanguageItem(string code)
			{
				Code = code;
			}

			public string Code { get; }

			public override string ToString()
			{
				return Language.GetLongName(Code);
			}
		}

		private void InitializeComponent()
		{
			this.lblSourceLanguages = new Label();
			this.lblTargetLanguages = new Label();
			this.clbSourceLanguages = new CheckedListBox();
			this.clbTargetLanguages = new CheckedListBox();
			this.SuspendLayout();
			this.lblSourceLanguages.AutoSize = true;
			this.lblSourceLanguages.Location = new System.Drawing.Point(3, 3);
			this.lblSourceLanguages.Name = "lblSourceLanguages";
			this.lblSourceLanguages.Text = "Source languages";
			this.clbSourceLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.clbSourceLanguages.CheckOnClick = true;
			this.clbSourceLanguages.IntegralHeight = false;
			this.clbSourceLanguages.Location = new System.Drawing.Point(3, 21);
			this.clbSourceLanguages.Name = "clbSourceLanguages";
			this.clbSourceLanguages.Size = new System.Drawing.Size(260, 320);
			this.clbSourceLanguages.ItemCheck += new ItemCheckEventHandler(this.clbSourceLanguages_ItemCheck);
			this.lblTargetLanguages.AutoSize = true;
			this.lblTargetLanguages.Location = new System.Drawing.Point(275, 3);
			this.lblTargetLanguages.Name = "lblTargetLanguages";
			this.lblTargetLanguages.Text = "Target languages";
			this.clbTargetLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.clbTargetLanguages.CheckOnClick = true;
			this.clbTargetLanguages.IntegralHeight = false;
			this.clbTargetLanguages.Location = new System.Drawing.Point(275, 21);
			this.clbTargetLanguages.Name = "clbTargetLanguages";
			this.clbTargetLanguages.Size = new System.Drawing.Size(280, 320);
			this.clbTargetLanguages.ItemCheck += new ItemCheckEventHandler(this.clbTargetLanguages_ItemCheck);
			this.Controls.Add(this.lblSourceLanguages);
			this.Controls.Add(this.clbSourceLanguages);
			this.Controls.Add(this.lblTargetLanguages);
			this.Controls.Add(this.clbTargetLanguages);
			this.Name = "CustomerPortalLanguagesTab";
			this.Size = new System.Drawing.Size(561, 351);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
