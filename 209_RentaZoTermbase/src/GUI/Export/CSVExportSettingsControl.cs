/*
 * Edits a CSVExportConfiguration in place: encoding, delimiter, header row and prefix wildcards
 * are set here, while field options and the preview go through the embedded
 * CellBasedExportSettingsControl. The constructor leaves change events suppressed, so Init or
 * InitAuto must run next. Both fill the encoding list and call refreshConfiguration, which copies
 * the configuration into the controls and then lifts suppression. After that, each handler writes
 * its value straight back into the configuration, and the flag is mirrored into the embedded
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;
using RentaZo.Common.CodePage;
using RentaZo.Termbase.Common;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using Bridarix.Utils;
using System.Globalization;

namespace RentaZo.Termbase.GUI.Export
{
	public partial class CSVExportSettingsControl : UserControl, IHasCellBasedExportSettingsControl
	{
		private CSVExportConfiguration configuration = null;
		private bool suppressEvents = false;
		private TBGlobalInfo tbInfo;
		private ITBExportHandler handler;

		private bool suppressChangeEvents
		{
			get
			{
				return suppressEvents;
			}
			set
			{
				suppressEvents = value;
				cellBasedExportSettingsControl.SetSuppressChangeEvents(suppressEvents);
			}
		}

		/// <summary>
		/// Backed by the export option whose column header is Entry_Image; it reads false, and
		/// writes are ignored, while configuration is null or lacks that option.
		/// </summary>
		public bool IncludeImages
		{
			get
			{
				return getExportFieldValue("Entry_Image");
			}
			set
			{
				setExportFieldValue("Entry_Image", value);
			}
		}

		public CSVExportEntryOptions EntryOptions
		{
			get
			{
				return cellBasedExportSettingsControl.EntryOptions;
			}
			set
			{
				cellBasedExportSettingsControl.EntryOptions = value;
			}
		}

		public CSVExportSettingsControl()
		{
			InitializeComponent();

			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			cellBasedExportSettingsControl.ExportFieldsRowsAdded += exportFieldsRowsAdded;
			cellBasedExportSettingsControl.AllFieldsCheckedChanged += handleAllFieldsCheckedChanged;

			float dpiX;
			float dpiY;
			using (var graphics = CreateGraphics())
			{
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
			}

			if (dpiX > 96 || dpiY > 96)
			{
				splitContainer.SplitterDistance = 110;
				splitContainer.Panel1MinSize = 110;
			}
			splitContainer.IsSplitterFixed = true;

			// Stays on until refreshConfiguration finishes, so designer defaults and the encoding
			// list filled during the first Init do not overwrite the configuration.
			suppressChangeEvents = true;
		}

		public void Init(TBGlobalInfo tbInfo, ITBExportHandler handler, CSVExportConfiguration configuration, bool needPreview)
		{
			this.tbInfo = tbInfo;
			this.handler = handler;
			this.configuration = configuration;

			cellBasedExportSettingsControl.Init(TermbaseExportFormat.Csv, tbInfo, handler, configuration, needPreview);

			IncludeImages = false;

			initCmbEncoding();

			refreshConfiguration();
		}

		/// <summary>
		/// Unlike Init, this has no termbase info or handler, fixes the preview flag to true,
		/// prepares the embedded control for an automated action, calls FinishGUI itself and leaves
		/// IncludeImages as configured.
		/// </summary>
		public void InitAuto(CSVExportConfiguration configuration)
		{
			this.configuration = configuration;
			cellBasedExportSettingsControl.Init(TermbaseExportFormat.Csv, null, null, configuration, true);

			cellBasedExportSettingsControl.PrepareAutomatedActionForm();

			initCmbEncoding();
			refreshConfiguration();
			FinishGUI();
		}

		public void FinishGUI()
		{
			cellBasedExportSettingsControl.FinishGUI();
		}

		public void RefreshDelimiters()
		{
			refreshDelimiters();
		}

		/// <summary>
		/// The finally block clears suppression even if a refresh throws; the preview is redrawn
		/// only afterwards, with handlers active again.
		/// </summary>
		private void refreshConfiguration()
		{
			try
			{
				suppressChangeEvents = true;
				cellBasedExportSettingsControl.RefreshFieldOptions();

				refreshDelimiters();

				refreshHeader();

				refreshPrefixWildcards();

				refreshEncoding();
			}
			finally
			{
				suppressChangeEvents = false;
			}

			cellBasedExportSettingsControl.RefreshPreview();
		}

		private void exportFieldsRowsAdded(IEnumerable<DataGridViewRow> rows)
		{
			// The Entry_Image row is made read-only so its checkbox cannot be toggled in the grid;
			// IncludeImages is the way to change it.
			var imageRow = rows.FirstOrDefault(r => r.Cells["colFieldHeader"].Value as string == "Entry_Image");
			if (imageRow is null)
				return;

			imageRow.ReadOnly = true;
		}

		public delegate void IncludeImagesFieldChangedHandler();

		public event IncludeImagesFieldChangedHandler IncludeImagesFieldChanged;

		private void handleAllFieldsCheckedChanged()
		{
			IncludeImagesFieldChanged?.Invoke();
		}

		private void initCmbEncoding()
		{
			List<EncodingObject> encodings = new List<EncodingObject>();
			EncodingObject utf8Encoding = null;
			EncodingObject encoding;
			var codePages = CodePages.ResourceManager;
			// Each resource entry pairs a display name (key) with a code-page number (value).
			// Entries whose value does not parse, or whose code page cannot be obtained, are
			// skipped by the empty catch.
			var enumerator = codePages.GetResourceSet(new CultureInfo(""), true, true).GetEnumerator();
			while (enumerator.MoveNext())
			{
				try
				{
					encoding = new EncodingObject(System.Text.Encoding.GetEncoding(int.Parse((string)enumerator.Value)), (string)enumerator.Key);
					if (encoding.Encoding == System.Text.Encoding.UTF8)
						utf8Encoding = encoding;
					encodings.Add(encoding);
				}
				catch (Exception) { }
			}

			// After sorting, UTF-8 is selected if it was found; otherwise the first item is
			// selected, which is the added UTF-8 fallback when no entry loaded.
			encodings.Sort((e1, e2) => { return string.Compare(e1.Name, e2.Name); });

			cmbEncoding.Items.Clear();
			cmbEncoding.Items.AddRange(encodings.ToArray());

			if (cmbEncoding.Items.Count == 0)
			{
				cmbEncoding.Items.Add(new EncodingObject(System.Text.Encoding.UTF8, "UTF-8"));
			}

			if (utf8Encoding == null)
				cmbEncoding.SelectedIndex = 0;
			else
				cmbEncoding.SelectedItem = utf8Encoding;
		}

		/// <summary>
		/// Selects the item whose Encoding equals the configured one. If none matches, a new item
		/// named by EncodingName is appended and selected, so the combo can always show the
		/// configured encoding.
		/// </summary>
		private void refreshEncoding()
		{
			foreach (EncodingObject encoding in cmbEncoding.Items)
			{
				if (encoding.Encoding == configuration.Encoding)
				{
					cmbEncoding.SelectedItem = encoding;
					return;
				}
			}

			EncodingObject temp = new EncodingObject(configuration.Encoding, configuration.Encoding.EncodingName);
			cmbEncoding.Items.Add(temp);
			cmbEncoding.SelectedItem = temp;
		}

		private void cmbEncoding_SelectedIndexChanged(object sender, EventArgs e)
		{
			if ((configuration == null) || suppressChangeEvents)
				return;

			configuration.Encoding = ((EncodingObject)cmbEncoding.SelectedItem).Encoding;
		}

		/// <summary>
		/// The text box always receives the current delimiter first, and the radio is chosen by
		/// comparing it with the Tag characters set in the designer. For example, a '|' delimiter
		/// matches no Tag, so Other is checked and the box shows |.
		/// </summary>
		private void refreshDelimiters()
		{
			txtDelOther.Text = configuration.Delimiter.ToString();

			if (configuration.Delimiter == (char)radDelTab.Tag)
			{
				radDelTab.Checked = true;
			}
			else if (configuration.Delimiter == (char)radDelComma.Tag)
			{
				radDelComma.Checked = true;
			}
			else if (configuration.Delimiter == (char)radDelSemicolon.Tag)
			{
				radDelSemicolon.Checked = true;
			}
			else
			{
				radDelOther.Checked = true;
			}
		}

		private void refreshHeader()
		{
			chkHeader.Checked = configuration.WriteHeader;
		}

		private void chkHeader_CheckedChanged(object sender, EventArgs e)
		{
			// The preview header style follows the checkbox even during refreshes; only the
			// configuration write is skipped while suppressed.
			cellBasedExportSettingsControl.ChangePreviewHeaderStyle(chkHeader.Checked ? ColumnHeaderStyle.Nonclickable : ColumnHeaderStyle.None);

			if ((configuration == null) || suppressChangeEvents)
				return;

			configuration.WriteHeader = chkHeader.Checked;
		}

		private void refreshPrefixWildcards()
		{
			chkWildcards.Checked = configuration.ExportWildcards;
		}

		private void chkWildcards_CheckedChanged(object sender, EventArgs e)
		{
			if ((configuration == null) || suppressChangeEvents)
				return;

			configuration.ExportWildcards = chkWildcards.Checked;

			// Field options are rebuilt and the preview redrawn under suppression, so the rebuild
			// does not set off the embedded handlers.
			try
			{
				suppressChangeEvents = true;
				cellBasedExportSettingsControl.ResetFieldOptions();
				cellBasedExportSettingsControl.RefreshPreview();
			}
			finally
			{
				suppressChangeEvents = false;
			}
		}

		private void radDel_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton radBut = (RadioButton)sender;

			// Both the unchecked and the newly checked button raise this event; only the checked
			// one acts.
			if (!radBut.Checked)
				return;

			txtDelOther.ReadOnly = (radBut != radDelOther);

			if ((configuration == null) || suppressChangeEvents)
				return;

			// Other takes the character already in the text box, which holds the last delimiter.
			// After choosing Comma, switching to Other keeps ',' until a new character is typed.
			configuration.Delimiter = (radBut == radDelOther) ? txtDelOther.Text[0] : (char)radBut.Tag;
			txtDelOther.Text = new string(configuration.Delimiter, 1);

			if (radBut == radDelOther)
			{
				txtDelOther.SelectAll();
				txtDelOther.Focus();
			}
		}

		private void txtDelOther_TextChanged(object sender, EventArgs e)
		{
			// Assigning Text below raises this event again; the flag stops that re-entry.
			if (suppressChangeEvents)
				return;

			try
			{
				suppressChangeEvents = true;

				// Anything but exactly one character, or a line feed, restores the current
				// delimiter. For example, deleting the character leaves length 0 and the old
				// delimiter reappears.
				if (txtDelOther.Text.Length != 1 || txtDelOther.Text == "\n")
					txtDelOther.Text = configuration.Delimiter.ToString();
				else
					configuration.Delimiter = txtDelOther.Text[0];

				txtDelOther.SelectAll();
			}
			finally
			{
				suppressChangeEvents = false;
			}
		}

		public void FinalizeEntryOptions()
		{
			cellBasedExportSettingsControl.FinalizeEntryOptions();
		}

		private CSVExportFieldOptions getExportFieldOption(string fieldHeader)
		{
			return configuration?.EntryOptions.Children.OfType<CSVExportFieldOptions>().FirstOrDefault(o => o.ColumnHeader == fieldHeader);
		}

		private bool getExportFieldValue(string fieldHeader)
		{
			var option = getExportFieldOption(fieldHeader);
			return option?.Export ?? false;
		}

		private void setExportFieldValue(string fieldHeader, bool value)
		{
			var option = getExportFieldOption(fieldHeader);
			if (option is null)
				return;

			option.Export = value;
			cellBasedExportSettingsControl.SetExportFieldCheckedValue(fieldHeader, value);
		}
	}
}
