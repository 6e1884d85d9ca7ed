/*
 * Lets the user pick a target file (or, in batch mode, a folder) and one of three term base export
 * formats, CSV, XLSX or MultiTerm XML, and keeps a shared CSVExportConfiguration in step with
 * those choices. Init must be called after construction. It loads the persisted configuration or
 * builds a default, hands it to both settings controls, fills the file box and sets up the
 * format-specific parts. The radio buttons, the images checkbox and the file browser all lead into
 * updateFormatGUI and updateControls, which derive the extension and rewrite the file box.
 * suppressChangeEvents mutes these while the form fills its own controls. Export persists the
 * settings and keeps the form open, via DialogResult.None, if the user declines to overwrite a
 * file or to create a missing folder.
 */
using System;
using Bridarix.Utils.GUI;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.GUI.Export;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Termbase {
	public partial class TBExportSettingsForm : Form {
		/// <summary>
		/// The same object is passed to both settings controls in initExportControls, so their
		/// edits and this form's edits land on one configuration.
		/// </summary>
		CSVExportConfiguration configuration;
		SaveFileDialog sfd;
		TBGlobalInfo tbInfo;
		TermbaseExportFormat exportFormat;
		ITBExportHandler handler;
		/// <summary>
		/// Non-null only when getConfiguration read a persisted configuration;
		/// restoreExportFieldOptionsIfPossible relies on that.
		/// </summary>
		CSVExportPersistedConfig loadedConfig;

		/// <summary>
		/// Lowercased extension with its leading dot, recomputed by updateControls,
		/// setDefaultDelimiterForExtension, btnFile_Click and the images handler.
		/// </summary>
		string lowExt;

		public CSVExportConfiguration Configuration {
			get { return configuration; }
			set { configuration = value; }
		}

		public TermbaseExportFormat ExportFormat { get { return exportFormat; } }

		/// <summary>
		/// Starts true because InitializeComponent sets rbFormatCSV.Checked, which raises
		/// CheckedChanged before tbInfo and configuration exist; updateFormatGUI returns early
		/// while this is set.
		/// </summary>
		bool suppressChangeEvents = true;
		bool isBatchExport;

		public string LowExt => lowExt;

		public TBExportSettingsForm() {
			suppressChangeEvents = true;
			this.InitializeComponent();
			((ControlLocalizerBase)ControlLocalizer.Instance).SetAllTexts(Assembly.GetExecutingAssembly(), (Control)this);
			this.suppressChangeEvents = false;
			// Keeps the checkbox in step when the CSV control changes its own images field;
			// changing Checked then runs chkIncludeImages_CheckedChanged, which adjusts the file
			// name and zip flag.
			this.csvExportSettingsControl.IncludeImagesFieldChanged += () => {
				this.chkIncludeImages.Checked = this.csvExportSettingsControl.IncludeImages;
			};
		}

		/// <summary>
		/// Order matters: getConfiguration sets loadedConfig before
		/// restoreExportFieldOptionsIfPossible reads it, and the controls are initialised before
		/// the format GUI is updated.
		/// </summary>
		public void Init(TBGlobalInfo tbInfo, ITBExportHandler handler, bool isBatchExport = false) {
			this.isBatchExport = isBatchExport;

			if (isBatchExport) {
				this.Text = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.TBExportSettingsForm.Title");
				grpFile.Text = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.TBExportSettingsForm.FileGroupbox.Text");
				chkIncludeImages.Text = RentaZoResourceManager.Instance.GetString("HeavyResource.BatchExport.TBExportSettingsForm.IncludeImages.Text");
			}

			if (tbInfo == null)
				throw new ArgumentNullException("tbInfo");

			this.tbInfo = tbInfo;
			this.handler = handler;
			configuration = getConfiguration();

			initExportControls(!isBatchExport);
			restoreExportFieldOptionsIfPossible();

			// Replaces any file name taken from the persisted configuration with the export folder
			// plus the term base name, so each term base starts with its own file.
			configuration.File = UserApplicationData.Instance.TBExportFilePath + "\\" + ((GlobalInfo)tbInfo).Name + ".csv";

			refreshConfiguration();
			// suppressChangeEvents is false again here, so this really computes exportFormat and
			// rewrites the file box for the checked radio.
			updateFormatGUI();
			updateFileGroup();
			finishExportControls();
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (this.components != null)
					this.components.Dispose();

				if (sfd != null)
					sfd.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// The size at load becomes the minimum, so the dialog can grow but not shrink below
			// its laid-out size.
			this.MinimumSize = new System.Drawing.Size(this.Width, this.Height);
		}

		/// <summary>
		/// Falls back to defaults when no persisted file exists or loading returns null; otherwise
		/// copies the stored wildcards and CSV entry options in and clears Zipped, matching the
		/// images box, which starts unchecked.
		/// </summary>
		CSVExportConfiguration getConfiguration() {
			if (!CSVExportPersistedConfigLoader.FileExists()) {
				return getDefaultConfiguration();
			}

			loadedConfig = CSVExportPersistedConfigLoader.Load();
			if (loadedConfig == null) {
				return getDefaultConfiguration();
			}

			CSVExportConfiguration ret = loadedConfig.Configuration;
			ret.ExportWildcards = loadedConfig.ExportWildcards;
			ret.EntryOptions = loadedConfig.CSVEntryOptions;
			ret.Zipped = false;
			return ret;
		}

		CSVExportConfiguration getDefaultConfiguration() {
			CSVExportConfiguration ret = new CSVExportConfiguration();
			ret.EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(tbInfo.IsQTerm, false);
			ret.Encoding = Encoding.UTF8;
			// TrimEnd avoids a doubled separator: export folder "C:\Exports\" and term base "Med"
			// give "C:\Exports\Med.csv".
			ret.File = UserApplicationData.Instance.TBExportFilePath.TrimEnd('\\') + "\\" + ((GlobalInfo)tbInfo).Name + ".csv";
			return ret;
		}

		void restoreExportFieldOptionsIfPossible() {
			if (loadedConfig == null) {
				return;
			}

			this.csvExportSettingsControl.EntryOptions = loadedConfig.CSVEntryOptions;
			this.xlsxExportSettingsControl.EntryOptions = loadedConfig.XLSXEntryOptions;
		}

		/// <summary>
		/// In batch mode the box shows the export folder, otherwise the configured file path;
		/// events are muted so filling the box triggers nothing.
		/// </summary>
		void refreshConfiguration() {
			try {
				suppressChangeEvents = true;

				if (isBatchExport)
					refreshFile(UserApplicationData.Instance.TBExportFilePath);
				else
					refreshFile(configuration.File);
			}
			finally {
				suppressChangeEvents = false;
			}
		}

		void initExportControls(bool needPreview) {
			this.csvExportSettingsControl.Init(tbInfo, handler, configuration, needPreview);
			this.xlsxExportSettingsControl.Init(tbInfo, handler, configuration, needPreview);
		}

		void finishExportControls() {
			switch (exportFormat) {
				case TermbaseExportFormat.CSV:
					this.csvExportSettingsControl.FinishGUI();
					break;
				case TermbaseExportFormat.XLSX:
					this.xlsxExportSettingsControl.FinishGUI();
					break;
			}
		}

		void updateFormatGUI() {
			if (suppressChangeEvents)
				return;

			updateExportFormat();
			updateControls();
		}

		/// <summary>
		/// When no radio is checked, exportFormat keeps its previous value.
		/// </summary>
		void updateExportFormat() {
			if (rbFormatCSV.Checked)
				exportFormat = TermbaseExportFormat.CSV;
			else if (this.rbFormatXLSX.Checked)
				exportFormat = TermbaseExportFormat.XLSX;
			else if (rbFormatMT.Checked)
				exportFormat = TermbaseExportFormat.MultiTermXML;
		}

		void updateControls() {
			// The folder and extension come from the file box, which the user may have edited since
			// configuration.File was last set; in batch mode the box holds a folder.
			string path = isBatchExport || txtFile.Text.Length == 0 ? configuration.File : txtFile.Text;
			string dir = Path.GetDirectoryName(path);
			lowExt = Path.GetExtension(path).ToLower(System.Globalization.CultureInfo.InvariantCulture);
			if (lowExt == null) lowExt = "";
			// For CSV the extension follows the delimiter: with tab, ".tsv" and ".txt" are kept
			// and anything else becomes ".txt"; otherwise it is ".zip" when images are included,
			// else ".csv", so even "a.tsv" becomes "a.csv".
			switch (exportFormat) {
				case TermbaseExportFormat.CSV:
					this.csvExportSettingsControl.Visible = true;
					this.xlsxExportSettingsControl.Visible = false;

					if (configuration.Delimiter == '\t') {
						if (lowExt != ".txt" && lowExt != ".tsv") {
							lowExt = ".txt";
						}
					} else {
						if (this.chkIncludeImages.Checked) {
							lowExt = ".zip";
						} else {
							lowExt = ".csv";
						}
					}
					break;
				case TermbaseExportFormat.MultiTermXML:
					this.csvExportSettingsControl.Visible = false;
					this.xlsxExportSettingsControl.Visible = false;

					lowExt = ".xml";
					break;
				case TermbaseExportFormat.XLSX:
					this.csvExportSettingsControl.Visible = false;
					this.xlsxExportSettingsControl.Visible = true;

					lowExt = ".xlsx";
					break;
				default:
					throw new Exception("Unsupported file format!");
			}

			updateFileGroup();

			// Rebuilds the box from the folder of path and the box's base name, e.g.
			// "C:\x\terms.csv" becomes "C:\x\terms.xlsx" when XLSX is chosen.
			if (!isBatchExport)
				txtFile.Text = Path.Combine(dir, Path.GetFileNameWithoutExtension(txtFile.Text) + lowExt);
		}

		/// <summary>
		/// The images option and its explanation apply only to CSV export.
		/// </summary>
		void updateFileGroup() {
			this.chkIncludeImages.Visible = exportFormat == TermbaseExportFormat.CSV;
			this.lblIncludeImages.Visible = exportFormat == TermbaseExportFormat.CSV;
			this.updateIncludeImagesLabel();
		}

		void updateIncludeImagesLabel() {
			if (this.chkIncludeImages.Checked) {
				this.lblIncludeImages.Text = RentaZoResourceManager.Instance.GetString("TBExportSettingsForm.IncludeImages.Checked");
			} else {
				// The unchecked text uses the extension of Configuration.File, not of the file
				// box.
				this.lblIncludeImages.Text = String.Format(RentaZoResourceManager.Instance.GetString("TBExportSettingsForm.IncludeImages.NotChecked"), Path.GetExtension(this.Configuration.File).ToLowerInvariant());
			}
		}

		private void refreshFile(string fileText) {
			this.txtFile.Text = fileText;
		}

		/// <summary>
		/// The delimiter follows the extension of configuration.File: ".zip" and ".csv" give a
		/// comma, ".tsv" and ".txt" a tab, and any other extension leaves the delimiter as it is.
		/// </summary>
		private void setDefaultDelimiterForExtension() {
			lowExt = Path.GetExtension(configuration.File).ToLower(System.Globalization.CultureInfo.InvariantCulture);
			switch (lowExt) {
				case ".zip":
				case ".csv":
					configuration.Delimiter = ',';
					break;
				case ".tsv":
					configuration.Delimiter = '\t';
					break;
				case ".txt":
					configuration.Delimiter = '\t';
					break;
				default:
					break;
			}

			this.csvExportSettingsControl.RefreshDelimiters();
			// If the extension contradicts the selected format, re-running updateFormatGUI
			// rewrites the box extension to match the format, e.g. XLSX selected with "terms.csv"
			// gives "terms.xlsx".
			if (exportFormat == TermbaseExportFormat.CSV && (lowExt == ".xml" || lowExt == ".xlsx") ||
				  exportFormat == TermbaseExportFormat.MultiTermXML && lowExt != ".xml" ||
				  exportFormat == TermbaseExportFormat.XLSX && lowExt != ".xlsx") {
				updateFormatGUI();
			}
		}

		#region GUI Handlers
		private void btnFile_Click(object sender, EventArgs e) {

			// Batch mode picks a folder and only updates the box; configuration.File is set from
			// the box on Export.
			if (isBatchExport) {
				using (OpenFolderDialog dlg = new OpenFolderDialog()) {
					dlg.InitialFolder = UserApplicationData.Instance.TBExportFilePath;
					if( dlg.ShowDialog(this, "Batch export location") == DialogResult.OK) {
						refreshFile(dlg.SelectedPath);
					}
				}

				return;
			}

			// Built once and reused, then disposed in Dispose. The filter order csv, tsv, txt,
			// xml, xlsx, zip, all matches the array below, so the 1-based FilterIndex lines up.
			if (sfd == null) {
				sfd = new SaveFileDialog();

				string filter;
				filter = RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter1");
				filter += " (*.csv)|*.csv|";
				filter += RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter2");
				filter += " (*.tsv)|*.tsv|";
				filter += RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter3");
				filter += " (*.txt)|*.txt|";

				filter += RentaZoResourceManager.Instance.GetString("FileNameFilters.MultitermFiles");
				filter += " (*.xml)|*.xml|";

				filter += RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter4");
				filter += " (*.xlsx)|*.xlsx|";

				filter += RentaZoResourceManager.Instance.GetString("FileNameFilters.ZIP");
				filter += " (*.zip)|*.zip|";

				filter += RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Filter5");
				filter += " (*.*)|*.*";

				sfd.Filter = filter;
				sfd.RestoreDirectory = true;
				sfd.Title = RentaZoResourceManager.Instance.GetString("CSVExportFileDialog.Title");
			}

			// The DefaultExt setter drops a leading dot, so ".xlsx" from the box compares equal to
			// "xlsx" and selects filter 5; with no match FilterIndex is left unchanged.
			sfd.DefaultExt = Path.GetExtension(txtFile.Text);
			sfd.FileName = Path.ChangeExtension(Path.GetFileName(txtFile.Text), null);

			int i = 1;
			foreach (string extension in new string[] { "csv", "tsv", "txt", "xml", "xlsx", "zip" }) {
				if (extension == sfd.DefaultExt) {
					sfd.FilterIndex = i;
					break;
				}

				i++;
			}

			// Overwriting is confirmed in btnExport_Click instead.
			sfd.OverwritePrompt = false;

			if (sfd.ShowDialog() == DialogResult.OK) {
				configuration.File = sfd.FileName;
				refreshFile(configuration.File);
				lowExt = Path.GetExtension(configuration.File).ToLower(System.Globalization.CultureInfo.InvariantCulture);
				// Setting a radio or the checkbox raises its CheckedChanged handler, which may
				// rewrite the box and the configuration before the delimiter is chosen from the
				// resulting extension; other extensions leave the format unchanged.
				if (lowExt == ".csv" || lowExt == ".tsv" || lowExt == ".txt" || lowExt == ".zip") {
					rbFormatCSV.Checked = true;
					if (lowExt == ".zip") {
						chkIncludeImages.Checked = true;
					}
					else {
						chkIncludeImages.Checked = false;
					}
					setDefaultDelimiterForExtension();
				} else if (lowExt == ".xml") {
					rbFormatMT.Checked = true;
				} else if (lowExt == ".xlsx") {
					rbFormatXLSX.Checked = true;
				}

				updateFileGroup();
			}
		}

		/// <summary>
		/// In batch mode the box holds a folder, so Configuration.File becomes that folder.
		/// </summary>
		private void btnExport_Click(object sender, EventArgs e) {
			Configuration.File = txtFile.Text;

			// Settings are saved before the overwrite and folder questions, so they persist even
			// if the user then cancels those.
			CSVExportPersistedConfigLoader.Save(new CSVExportPersistedConfig(this.Configuration, this.csvExportSettingsControl.EntryOptions, this.xlsxExportSettingsControl.EntryOptions));

			// Only the selected format's control finalises its options; MultiTerm XML has no
			// settings control.
			switch (exportFormat) {
				case TermbaseExportFormat.CSV:
					this.csvExportSettingsControl.FinalizeEntryOptions();
					break;
				case TermbaseExportFormat.XLSX:
					this.xlsxExportSettingsControl.FinalizeEntryOptions();
					break;
			}

			string dirName = "";
			if (isBatchExport) {
				UserApplicationData.Instance.TBExportFilePath = txtFile.Text;
				dirName = txtFile.Text;
			} else {
				UserApplicationData.Instance.TBExportFilePath = Path.GetDirectoryName(txtFile.Text);
				dirName = Path.GetDirectoryName(txtFile.Text);

				if (File.Exists(configuration.File)) {
					string cCaption = this.Text;
					string cMsg = String.Format(RentaZoResourceManager.Instance.GetString("Warnings.FileAlreadyExists"), configuration.File);

					if (MessageBox.Show(this, cMsg, cCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
						// btnExport has DialogResult.OK, so clicking it would close the form; None
						// keeps it open after a declined overwrite.
						DialogResult = DialogResult.None;
					}
				}
			}

			// An empty folder name, as for a bare file name, skips the check; on Yes the folder is
			// created, on No the form stays open.
			if (!string.IsNullOrEmpty(dirName) && !Directory.Exists(dirName)) {
				string cCaption = this.Text;
				string cMsg = String.Format(RentaZoResourceManager.Instance.GetString("Warnings.DirectoryNotExists"), dirName);

				if (MessageBox.Show(this, cMsg, cCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) {
					DialogResult = DialogResult.None;
				} else {
					Directory.CreateDirectory(dirName);
				}
			}
		}

		/// <summary>
		/// CheckedChanged fires on both the radio being cleared and the one being set, so switching
		/// formats runs updateFormatGUI twice.
		/// </summary>
		private void rbFormatCSV_CheckedChanged(object sender, EventArgs e) {
			updateFormatGUI();
			finishExportControls();
		}

		private void rbFormatMT_CheckedChanged(object sender, EventArgs e) {
			updateFormatGUI();
		}

		private void rbFormatXLSX_CheckedChanged(object sender, EventArgs e) {
			updateFormatGUI();
			finishExportControls();
		}
		#endregion

		private void btnHelp_Click(object sender, EventArgs e) {
			HelpHelper.ShowHelp("term-base-export-settings.html");
		}

		/// <summary>
		/// KeyPreview is on for this form, so F1 reaches this handler whichever control has focus.
		/// </summary>
		private void TBExportSettingsForm_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyData == Keys.F1) {
				this.btnHelp_Click(null, null);
			}
		}

		private void chkIncludeImages_CheckedChanged(object sender, EventArgs e) {
			this.csvExportSettingsControl.IncludeImages = this.chkIncludeImages.Checked;

			// In batch mode only the extension and the zip flag change, because there is no single
			// file name to rewrite.
			if (isBatchExport) {
				setDefaultDelimiterForExtension();
				if (this.chkIncludeImages.Checked) {
					lowExt = ".zip";
					configuration.Zipped = true;
				} else {
					lowExt = ".csv";
					configuration.Zipped = false;
				}
			} else {
				// For "C:\x\terms.csv", checking gives "C:\x\terms.zip" with "terms.csv" inside
				// the zip; unchecking turns ".zip" back into ".csv" and leaves other extensions
				// alone.
				if (this.chkIncludeImages.Checked) {
					configuration.Zipped = true;
					configuration.File = Path.ChangeExtension(configuration.File, ".zip");
					configuration.FileNameInZip = Path.ChangeExtension(Path.GetFileNameWithoutExtension(configuration.File), ".csv");
				} else {
					configuration.Zipped = false;
					if (Path.GetExtension(this.Configuration.File).ToLowerInvariant() == ".zip") {
						configuration.File = Path.ChangeExtension(configuration.File, ".csv");
					}
					configuration.FileNameInZip = null;
				}
				updateFileGroup();
				refreshFile(configuration.File);
				// Runs after the file name change so the ".zip" or ".csv" extension just set picks
				// the comma delimiter.
				setDefaultDelimiterForExtension();
			}
		}
	}
}
