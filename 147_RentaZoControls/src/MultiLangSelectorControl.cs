using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Languages;

namespace RentaZo.Controls
{
	/// <summary>
	/// Picks one source language and the target languages that go with it: the source list shows the codes given to
	/// Initialize, the target list the available target codes (AvailTrgLangCodes) with the selected ones ticked. A click
	/// on a source raises SelectedSourceLanguageChanged, a tick raises SelectedTargetLanguagesChanged (while it is
	/// raised, SelectedTargetLanguages already holds the new ticks, and setting it decides the clicked item's tick too);
	/// setting the properties in code raises nothing but the source change.
	/// (In no part of the first commit: written from its caller, 160's CustomerPortalLanguagePairsTab.)
	/// </summary>
	public class MultiLangSelectorControl : UserControl
	{
		private Label lblSource;
		private Label lblTargets;
		private ListBox lbSource;
		private CheckedListBox clbTargets;
		private bool updating;
		private ItemCheckEventArgs pendingCheck;

		public event EventHandler SelectedSourceLanguageChanged;
		public event EventHandler SelectedTargetLanguagesChanged;

		public MultiLangSelectorControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the source list with srcLangCodes and the target list with availTrgLangCodes, ticking
		/// selectedTrgLangCodes. isRemoteServer tells whether the languages are a remote server's (kept for the caller).
		/// </summary>
		public void Initialize(List<string> srcLangCodes, List<string> availTrgLangCodes, List<string> selectedTrgLangCodes, bool isRemoteServer)
		{
			IsRemoteServer = isRemoteServer;
			updating = true;
			try
			{
				lbSource.Items.Clear();
				foreach (string code in srcLangCodes ?? new List<string>())
					lbSource.Items.Add(new LanguageItem(code));
			}
			finally
			{
				updating = false;
			}
			AvailTrgLangCodes = availTrgLangCodes;
			SelectedTargetLanguages = selectedTrgLangCodes;
		}

		public bool IsRemoteServer { get; private set; }

		/// <summary>The code of the selected source language, null if none.</summary>
		public string SelectedSourceLanguage
		{
			get { return (lbSource.SelectedItem as LanguageItem)?.Code; }
			set { lbSource.SelectedItem = lbSource.Items.Cast<LanguageItem>().FirstOrDefault(item => item.Code == value); }
		}

		/// <summary>The target codes offered; setting it clears the ticks.</summary>
		public List<string> AvailTrgLangCodes
		{
			get { return clbTargets.Items.Cast<LanguageItem>().Select(item => item.Code).ToList(); }
			set
			{
				updating = true;
				try
				{
					clbTargets.Items.Clear();
					foreach (string code in value ?? new List<string>())
						clbTargets.Items.Add(new LanguageItem(code));
				}
				finally
				{
					updating = false;
				}
			}
		}

		/// <summary>The ticked target codes.</summary>
		public List<string> SelectedTargetLanguages
		{
			get
			{
				var result = new List<string>();
				for (int i = 0; i < clbTargets.Items.Count; i++)
				{
					bool isChecked = pendingCheck != null && pendingCheck.Index == i
						? pendingCheck.NewValue == CheckState.Checked
						: clbTargets.GetItemChecked(i);
					if (isChecked)
						result.Add(((LanguageItem)clbTargets.Items[i]).Code);
				}
				return result;
			}
			set
			{
				updating = true;
				try
				{
					for (int i = 0; i < clbTargets.Items.Count; i++)
					{
						bool check = value != null && value.Contains(((LanguageItem)clbTargets.Items[i]).Code);
						// The item being clicked takes its state from the click's arguments, which are applied after the event.
						if (pendingCheck != null && pendingCheck.Index == i)
							pendingCheck.NewValue = check ? CheckState.Checked : CheckState.Unchecked;
						else
							clbTargets.SetItemChecked(i, check);
					}
				}
				finally
				{
					updating = false;
				}
			}
		}

		private void lbSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!updating)
				SelectedSourceLanguageChanged?.Invoke(this, EventArgs.Empty);
		}

		private void clbTargets_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (updating)
				return;
			pendingCheck = e;
			try
			{
				SelectedTargetLanguagesChanged?.Invoke(this, EventArgs.Empty);
			}
			finally
			{
				pendingCheck = null;
			}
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
			this.lblSource = new Label();
			this.lblTargets = new Label();
			this.lbSource = new ListBox();
			this.clbTargets = new CheckedListBox();
			this.SuspendLayout();
			this.lblSource.AutoSize = true;
			this.lblSource.Location = new System.Drawing.Point(0, 0);
			this.lblSource.Name = "lblSource";
			this.lblSource.Text = "Source language";
			this.lbSource.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.lbSource.IntegralHeight = false;
			this.lbSource.Location = new System.Drawing.Point(0, 18);
			this.lbSource.Name = "lbSource";
			this.lbSource.Size = new System.Drawing.Size(200, 280);
			this.lbSource.SelectedIndexChanged += new EventHandler(this.lbSource_SelectedIndexChanged);
			this.lblTargets.AutoSize = true;
			this.lblTargets.Location = new System.Drawing.Point(210, 0);
			this.lblTargets.Name = "lblTargets";
			this.lblTargets.Text = "Target languages";
			this.clbTargets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.clbTargets.CheckOnClick = true;
			this.clbTargets.IntegralHeight = false;
			this.clbTargets.Location = new System.Drawing.Point(210, 18);
			this.clbTargets.Name = "clbTargets";
			this.clbTargets.Size = new System.Drawing.Size(290, 280);
			this.clbTargets.ItemCheck += new ItemCheckEventHandler(this.clbTargets_ItemCheck);
			this.Controls.Add(this.lblSource);
			this.Controls.Add(this.lbSource);
			this.Controls.Add(this.lblTargets);
			this.Controls.Add(this.clbTargets);
			this.Name = "MultiLangSelectorControl";
			this.Size = new System.Drawing.Size(500, 300);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
