/*
 * A WinForms user control that keeps two lists of languages, sources and targets, each with its
 * own add and remove buttons. The add buttons open a CGLanguageSelector dialog, read the chosen
 * code from its Tag, and skip any item the list already contains. Every change to either list
 * raises LanguageChanged. AddLangCodePairs splits the given pairs into the two lists, and
 * GetLangCodePairs rebuilds pairs from them as a cross product.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using RentaZo.Controls;



namespace RentaZo.Networking.Client.CMSGateway
{
	public class CGMultiLanguageSelector : UserControl
	{
		private Button pbAddSourceLang;
		private ListBox lboxSourceLangs;
		private Button pbRemoveTargetLang;
		private Button pbAddTargetLang;
		private ListBox lboxTargetLangs;
		private Label lbTargetLangs;
		private Label lbSourceLangs;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Button pbRemoveSourceLang;
		private bool readOnly = false;

		/// <summary>
		/// Always raised with null EventArgs, so handlers must not read the second argument.
		/// </summary>
		public event EventHandler LanguageChanged;
		private ImageList imageList;

		public CGMultiLanguageSelector()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Inside the designer, localization and image loading are skipped, so the buttons show
			// no icons there.
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			this.imageList.Images.Add(RentaZo.Controls.ImageName.ButtonAdd.ToString(), RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.ButtonAdd));
			this.imageList.Images.Add(RentaZo.Controls.ImageName.ButtonDelete.ToString(), RentaZo.Controls.ImageProviderProxy.GetImage(RentaZo.Controls.ImageName.ButtonDelete));

			// These keys must match the names the images were added under just above, or the
			// buttons show no image.
			this.pbAddTargetLang.ImageKey = this.pbAddSourceLang.ImageKey = RentaZo.Controls.ImageName.ButtonAdd.ToString();
			this.pbRemoveTargetLang.ImageKey = this.pbRemoveSourceLang.ImageKey = RentaZo.Controls.ImageName.ButtonDelete.ToString();
		}

		public bool ReadOnly
		{
			get => this.readOnly;

			set
			{
				// Returning early on an unchanged value avoids resetting the visibility of all
				// four buttons.
				if (this.readOnly == value)
					return;
				this.readOnly = value;
				this.pbAddTargetLang.Visible = this.pbRemoveTargetLang.Visible = this.pbAddSourceLang.Visible = this.pbRemoveSourceLang.Visible = !this.readOnly;
			}
		}

		public string GetSourceLanguages()
		{
			// Only LanguageListBoxItem entries count, and their display names are joined with ",
			// ".
			var strLngCodesTemp = lboxSourceLangs.Items.OfType<LanguageListBoxItem>().Select(i => i.Language.DisplayName).ToList();
			return string.Join(", ", strLngCodesTemp);
		}

		public string GetTargetLanguages()
		{
			var strLngCodesTemp = lboxTargetLangs.Items.OfType<LanguageListBoxItem>().Select(i => i.Language.DisplayName).ToList();
			return string.Join(", ", strLngCodesTemp);
		}

		public void ClearLangCodes()
		{
			lboxSourceLangs.Items.Clear();
			lboxTargetLangs.Items.Clear();
			// Fires even when both lists were already empty.
			LanguageChanged?.Invoke(this, null);
		}

		public void AddLangCodePairs(LangCodePair[] langCodePairs)
		{
			// Replaces the current lists rather than merging into them, so the event fires once
			// for the clear and again for each newly added item.
			ClearLangCodes();
			foreach (LangCodePair lp in langCodePairs)
			{
				LanguageListBoxItem s = new LanguageListBoxItem(lp.SourceLangCode);
				// Pairing is lost here: (en,de) and (fr,es) become sources [en, fr] and targets
				// [de, es], and GetLangCodePairs then returns four pairs.
				if (!lboxSourceLangs.Items.Contains(s))
				{
					lboxSourceLangs.Items.Add(s);
					LanguageChanged?.Invoke(this, null);
				}

				LanguageListBoxItem t = new LanguageListBoxItem(lp.TargetLangCode);
				if (!lboxTargetLangs.Items.Contains(t))
				{
					lboxTargetLangs.Items.Add(t);
					LanguageChanged?.Invoke(this, null);
				}
			}
		}

		/// <summary>
		/// Pairs each source with each target, skipping a language paired with itself and any pair
		/// whose ToString matches one already kept. For sources [en, de] and targets [de, fr] the
		/// result is en-de, en-fr and de-fr, while de-de is dropped.
		/// </summary>
		public LangCodePair[] GetLangCodePairs()
		{
			var langPairs = new List<LangCodePair>();
			foreach (LanguageListBoxItem s in lboxSourceLangs.Items)
			{
				foreach (LanguageListBoxItem t in lboxTargetLangs.Items)
				{
					if (!s.Equals(t))
					{
						LangCodePair lp = new LangCodePair(s.LanguageCode, t.LanguageCode);
						if (!langPairs.Any(lp1 => lp1.ToString() == lp.ToString()))
							langPairs.Add(lp);
					}
				}
			}
			return langPairs.ToArray();
		}

		private void pbAddSourceLang_Click(object sender, System.EventArgs e)
		{
			using (CGLanguageSelector selector = new CGLanguageSelector(false))
			{
				if (selector.ShowDialog(ParentForm) == DialogResult.OK)
				{
					// The dialog hands back its selection through Tag, cast here to a single
					// string code.
					var langCodes = (string)selector.Tag;
					LanguageListBoxItem l = new LanguageListBoxItem(langCodes);
					if (!lboxSourceLangs.Items.Contains(l))
					{
						lboxSourceLangs.Items.Add(l);
						LanguageChanged?.Invoke(this, null);
					}
				}
			}
		}

		private void pbRemoveSourceLang_Click(object sender, System.EventArgs e)
		{
			// The event fires even when no item was selected.
			lboxSourceLangs.Items.Remove(lboxSourceLangs.SelectedItem);
			LanguageChanged?.Invoke(this, null);
		}

		private void pbAddTargetLang_Click(object sender, System.EventArgs e)
		{
			using (CGLanguageSelector selector = new CGLanguageSelector(true))
			{
				if (selector.ShowDialog(ParentForm) == DialogResult.OK)
				{
					var langCodes = (string)selector.Tag;
					LanguageListBoxItem l = new LanguageListBoxItem(langCodes);
					if (!lboxTargetLangs.Items.Contains(l))
					{
						lboxTargetLangs.Items.Add(l);
						LanguageChanged?.Invoke(this, null);
					}
				}
			}
		}

		private void pbRemoveTargetLang_Click(object sender, System.EventArgs e)
		{
			lboxTargetLangs.Items.Remove(lboxTargetLangs.SelectedItem);
			LanguageChanged?.Invoke(this, null);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The image list was created inside components, so disposing components also releases
			// it.
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbAddSourceLang = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.lboxSourceLangs = new System.Windows.Forms.ListBox();
			this.pbRemoveTargetLang = new System.Windows.Forms.Button();
			this.pbAddTargetLang = new System.Windows.Forms.Button();
			this.lboxTargetLangs = new System.Windows.Forms.ListBox();
			this.lbTargetLangs = new System.Windows.Forms.Label();
			this.lbSourceLangs = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.pbRemoveSourceLang = new System.Windows.Forms.Button();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// pbAddSourceLang
			// 
			this.pbAddSourceLang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbAddSourceLang.FlatAppearance.BorderSize = 0;
			this.pbAddSourceLang.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbAddSourceLang.ImageList = this.imageList;
			this.pbAddSourceLang.Location = new System.Drawing.Point(260, 3);
			this.pbAddSourceLang.Name = "pbAddSourceLang";
			this.pbAddSourceLang.Size = new System.Drawing.Size(20, 20);
			this.pbAddSourceLang.TabIndex = 1;
			this.pbAddSourceLang.Click += new System.EventHandler(this.pbAddSourceLang_Click);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(19, 19);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lboxSourceLangs
			// 
			this.lboxSourceLangs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lboxSourceLangs.FormattingEnabled = true;
			this.lboxSourceLangs.Location = new System.Drawing.Point(143, 3);
			this.lboxSourceLangs.Name = "lboxSourceLangs";
			this.tableLayoutPanel1.SetRowSpan(this.lboxSourceLangs, 2);
			this.lboxSourceLangs.Size = new System.Drawing.Size(111, 104);
			this.lboxSourceLangs.TabIndex = 0;
			// 
			// pbRemoveTargetLang
			// 
			this.pbRemoveTargetLang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbRemoveTargetLang.FlatAppearance.BorderSize = 0;
			this.pbRemoveTargetLang.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbRemoveTargetLang.ImageList = this.imageList;
			this.pbRemoveTargetLang.Location = new System.Drawing.Point(260, 139);
			this.pbRemoveTargetLang.Name = "pbRemoveTargetLang";
			this.pbRemoveTargetLang.Size = new System.Drawing.Size(20, 20);
			this.pbRemoveTargetLang.TabIndex = 5;
			this.pbRemoveTargetLang.Click += new System.EventHandler(this.pbRemoveTargetLang_Click);
			// 
			// pbAddTargetLang
			// 
			this.pbAddTargetLang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbAddTargetLang.FlatAppearance.BorderSize = 0;
			this.pbAddTargetLang.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbAddTargetLang.ImageList = this.imageList;
			this.pbAddTargetLang.Location = new System.Drawing.Point(260, 113);
			this.pbAddTargetLang.Name = "pbAddTargetLang";
			this.pbAddTargetLang.Size = new System.Drawing.Size(20, 20);
			this.pbAddTargetLang.TabIndex = 4;
			this.pbAddTargetLang.Click += new System.EventHandler(this.pbAddTargetLang_Click);
			// 
			// lboxTargetLangs
			// 
			this.lboxTargetLangs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lboxTargetLangs.FormattingEnabled = true;
			this.lboxTargetLangs.Location = new System.Drawing.Point(143, 113);
			this.lboxTargetLangs.Name = "lboxTargetLangs";
			this.tableLayoutPanel1.SetRowSpan(this.lboxTargetLangs, 2);
			this.lboxTargetLangs.Size = new System.Drawing.Size(111, 104);
			this.lboxTargetLangs.TabIndex = 3;
			// 
			// lbTargetLangs
			// 
			this.lbTargetLangs.AutoSize = true;
			this.lbTargetLangs.Location = new System.Drawing.Point(0, 110);
			this.lbTargetLangs.Margin = new System.Windows.Forms.Padding(0);
			this.lbTargetLangs.Name = "lbTargetLangs";
			this.lbTargetLangs.Size = new System.Drawing.Size(99, 13);
			this.lbTargetLangs.TabIndex = 56;
			this.lbTargetLangs.Text = "Target language(s):";
			// 
			// lbSourceLangs
			// 
			this.lbSourceLangs.AutoEllipsis = true;
			this.lbSourceLangs.AutoSize = true;
			this.lbSourceLangs.Location = new System.Drawing.Point(0, 0);
			this.lbSourceLangs.Margin = new System.Windows.Forms.Padding(0);
			this.lbSourceLangs.Name = "lbSourceLangs";
			this.lbSourceLangs.Size = new System.Drawing.Size(102, 13);
			this.lbSourceLangs.TabIndex = 55;
			this.lbSourceLangs.Text = "Source language(s):";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tableLayoutPanel1.Controls.Add(this.lbSourceLangs, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.pbRemoveTargetLang, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.pbRemoveSourceLang, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.pbAddTargetLang, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.lbTargetLangs, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.pbAddSourceLang, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this.lboxSourceLangs, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.lboxTargetLangs, 1, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(283, 220);
			this.tableLayoutPanel1.TabIndex = 57;
			// 
			// pbRemoveSourceLang
			// 
			this.pbRemoveSourceLang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbRemoveSourceLang.FlatAppearance.BorderSize = 0;
			this.pbRemoveSourceLang.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pbRemoveSourceLang.ImageList = this.imageList;
			this.pbRemoveSourceLang.Location = new System.Drawing.Point(260, 29);
			this.pbRemoveSourceLang.Name = "pbRemoveSourceLang";
			this.pbRemoveSourceLang.Size = new System.Drawing.Size(20, 20);
			this.pbRemoveSourceLang.TabIndex = 2;
			this.pbRemoveSourceLang.Click += new System.EventHandler(this.pbRemoveSourceLang_Click);
			// 
			// CGMultiLanguageSelector
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "CGMultiLanguageSelector";
			this.Size = new System.Drawing.Size(283, 220);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

	}
}
