using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Manual termbase lookup window: looks a text up in the project's termbases and inserts a chosen
	/// hit into the target of the calling control (written from its caller, RentaZoDefaultCommandHandler; no part holds it).
	/// </summary>
	public class ManualTBLookupForm : Form
	{
		private static ManualTBLookupForm instance;

		private TextBox txtTerm;
		private Button btnLookup;
		private ListView lvHits;
		private Button btnInsert;
		private Button btnClose;
		private Label lblStatus;

		private ISegmentPairSourceControlEx sourceControl;
		private bool isSourceLang;
		private LanguagePair languagePair;
		private IRentazoTelemetryLogger telemetryLogger;

		private ManualTBLookupForm()
		{
			Text = "Look up term";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Size = new Size(520, 360);
			MinimumSize = new Size(360, 240);

			txtTerm = new TextBox { Location = new Point(8, 10), Width = 400, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
			btnLookup = new Button { Text = "Look up", Location = new Point(416, 8), Width = 80, Anchor = AnchorStyles.Top | AnchorStyles.Right };
			lvHits = new ListView
			{
				Location = new Point(8, 40), Size = new Size(488, 240), View = View.Details, FullRowSelect = true, MultiSelect = false,
				HideSelection = false, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
			};
			lvHits.Columns.Add("Source term", 160);
			lvHits.Columns.Add("Target term", 160);
			lvHits.Columns.Add("Termbase", 150);
			lblStatus = new Label { Location = new Point(8, 292), Size = new Size(300, 20), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
			btnInsert = new Button { Text = "Insert", Location = new Point(330, 288), Width = 80, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnClose = new Button { Text = "Close", Location = new Point(416, 288), Width = 80, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };

			Controls.AddRange(new Control[] { txtTerm, btnLookup, lvHits, lblStatus, btnInsert, btnClose });
			AcceptButton = btnLookup;
			CancelButton = btnClose;

			btnLookup.Click += (s, e) => lookup();
			btnInsert.Click += (s, e) => insertSelectedHit();
			lvHits.DoubleClick += (s, e) => insertSelectedHit();
			lvHits.SelectedIndexChanged += (s, e) => updateButtons();
			btnClose.Click += (s, e) => Close();
			FormClosed += (s, e) => { if (instance == this) instance = null; };
		}

		/// <summary>
		/// Shows the single lookup window (creating it when needed) for the given text and language pair and runs the lookup.
		/// isSourceLang tells that the text is in the pair's source language; a chosen hit goes into the control's target.
		/// </summary>
		public static void ShowInstance(IWin32Window parentForm, ISegmentPairSourceControlEx sourceControl, bool isSourceLang, string text,
			LanguagePair languagePair, IRentazoTelemetryLogger telemetryLogger)
		{
			if (instance == null || instance.IsDisposed)
				instance = new ManualTBLookupForm();

			instance.sourceControl = sourceControl;
			instance.isSourceLang = isSourceLang;
			instance.languagePair = languagePair;
			instance.telemetryLogger = telemetryLogger;
			instance.txtTerm.Text = text == null ? string.Empty : text.Trim();

			if (!instance.Visible)
				instance.Show(parentForm);
			else
				instance.Activate();

			instance.lookup();
		}

		private void lookup()
		{
			lvHits.Items.Clear();
			string term = txtTerm.Text.Trim();
			if (term.Length == 0 || languagePair == null)
			{
				lblStatus.Text = string.Empty;
				updateButtons();
				return;
			}

			ManualTBLookupSettings settings = new ManualTBLookupSettings();
			settings.srcLangName = languagePair.Source.LangCode;
			settings.trgLangName = languagePair.Target == null ? null : languagePair.Target.LangCode;
			settings.searchInTarget = !isSourceLang;
			ManualTermbaseLookupStatus status = new ManualTermbaseLookupStatus();

			Cursor = Cursors.WaitCursor;
			try
			{
				TBHit[] hits = ProjectTBManager.Instance.ManualLookup(term, settings, null, ref status);
				if (hits != null)
				{
					foreach (TBHit hit in hits)
					{
						ListViewItem item = new ListViewItem(new[] { hit.SourceTerm, hit.TargetTerm, hit.SourceTBName });
						item.Tag = hit;
						lvHits.Items.Add(item);
					}
				}
				lblStatus.Text = status.Exception != null ? status.Exception.Message : lvHits.Items.Count + " hit(s)";
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			if (lvHits.Items.Count > 0)
				lvHits.Items[0].Selected = true;
			updateButtons();
		}

		private void updateButtons()
		{
			btnInsert.Enabled = lvHits.SelectedItems.Count == 1 && sourceControl != null && sourceControl.EbTarget != null && !sourceControl.EbTarget.ReadOnly;
		}

		private void insertSelectedHit()
		{
			if (!btnInsert.Enabled)
				return;
			TBHit hit = (TBHit)lvHits.SelectedItems[0].Tag;
			// The hit's other-language term goes into the target: the target term when the source text was looked up.
			string toInsert = isSourceLang ? hit.TargetTerm : hit.SourceTerm;
			sourceControl.ActiveColumn = SourceOrTarget.Target;
			sourceControl.EbTarget.ReplaceSel(toInsert);
		}
	}
}
