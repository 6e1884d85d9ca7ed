using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Networking.Client.CMSGateway
{
	/// <summary>
	/// One language of CGMultiLanguageSelector's source or target list: its code and language; two items are equal
	/// when their codes are, so a language is listed once.
	/// (In no part of the first commit: written from CGMultiLanguageSelector.)
	/// </summary>
	public class LanguageListBoxItem
	{
		public LanguageListBoxItem(string langCode)
		{
			LanguageCode = langCode;
			Language = new Language(langCode);
		}

		public string LanguageCode { get; }

		public Language Language { get; }

		public override bool Equals(object obj)
		{
			return obj is LanguageListBoxItem other && string.Equals(other.LanguageCode, LanguageCode, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return (LanguageCode ?? string.Empty).ToLowerInvariant().GetHashCode();
		}

		public override string ToString()
		{
			return Language.DisplayName;
		}
	}

	/// <summary>
	/// Picks one source language (or, with forTarget, one target language) for CGMultiLanguageSelector; after OK the
	/// dialog's Tag holds the chosen language code. (In no part of the first commit: written from CGMultiLanguageSelector.)
	/// </summary>
	public class CGLanguageSelector : Form
	{
		private readonly ListBox lbLanguages = new ListBox { Dock = DockStyle.Fill, Name = "lbLanguages" };

		public CGLanguageSelector(bool forTarget)
		{
			Text = forTarget ? "Add target language" : "Add source language";
			ClientSize = new System.Drawing.Size(300, 400);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			var btnCancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel };
			var btnOK = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			foreach (Language language in (forTarget ? Language.TargetLanguages : Language.SourceLanguages).OrderBy(l => l.DisplayName))
				lbLanguages.Items.Add(new LanguageListBoxItem(language.LangCode));
			lbLanguages.DoubleClick += (sender, e) => { if (lbLanguages.SelectedItem != null) { DialogResult = DialogResult.OK; } };
			Controls.Add(lbLanguages);
			Controls.Add(buttons);
		}

		/// <summary>Picks one of the given target language codes (120's CMS workflow automation: the connection's targets).</summary>
		public CGLanguageSelector(string[] langCodes) : this(true)
		{
			lbLanguages.Items.Clear();
			foreach (string langCode in langCodes)
				lbLanguages.Items.Add(new LanguageListBoxItem(langCode));
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				if (lbLanguages.SelectedItem == null)
					DialogResult = DialogResult.Cancel;
				else
					Tag = ((LanguageListBoxItem)lbLanguages.SelectedItem).LanguageCode;
			}
			base.OnFormClosing(e);
		}
	}
}
