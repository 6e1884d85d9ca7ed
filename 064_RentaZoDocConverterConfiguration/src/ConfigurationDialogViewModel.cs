/*
 * Backs the configuration dialog. It builds the document grid view model around a
 * ConfigurationDialogModel, plus view models for new-document settings and for table RTF, table
 * DOCX, Trados RTF and memoQ XLIFF update options, each seeded with fixed starting values. The OK
 * button state and tooltip are derived from the grid's error and warning counts and are
 * re-announced whenever the grid raises WarningOrErrorChangeOccurred. On confirmation,
 * FinalizeFilterAndConfigSettingsOnImportTasks passes the four update-option models to the grid.
 * Callers then read the tasks through GetFinalizedImportTasks and the new-document choices through
 * the four bool methods.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RentaZo.DocConverterConfiguration
{
	public class ConfigurationDialogViewModel : INotifyPropertyChanged
	{
		private ImportDocumentListViewModel documentsGridViewModel;

		private NewDocumentSettingsViewModel newDocumentSettingsViewModel;

		private TableRTFupdateViewModel tableRTFupdateViewModel;

		private TableDocxUpdateViewModel tableDocxUpdateViewModel;

		private TradosDocRTFupdateViewModel tradosDocRTFupdateViewModel;

		private MemoQXLIFFupdateViewModel memoQXLIFFupdateViewModel;

		public ImportDocumentListViewModel DocumentsGridViewModel
		{
			get
			{
				return documentsGridViewModel;
			}
			set
			{
				documentsGridViewModel = value;
				RaisePropertyChanged("DocumentsGridViewModel");
			}
		}

		public NewDocumentSettingsViewModel NewDocumentSettingsViewModel
		{
			get
			{
				return newDocumentSettingsViewModel;
			}
			set
			{
				newDocumentSettingsViewModel = value;
				RaisePropertyChanged("NewDocumentSettingsViewModel");
			}
		}

		public TableRTFupdateViewModel TableRTFupdateViewModel
		{
			get
			{
				return tableRTFupdateViewModel;
			}
			set
			{
				tableRTFupdateViewModel = value;
				RaisePropertyChanged("TableRTFupdateViewModel");
			}
		}

		public TableDocxUpdateViewModel TableDocxUpdateViewModel
		{
			get
			{
				return tableDocxUpdateViewModel;
			}
			set
			{
				tableDocxUpdateViewModel = value;
				RaisePropertyChanged("TableDocxUpdateViewModel");
			}
		}

		public TradosDocRTFupdateViewModel TradosDocRTFupdateViewModel
		{
			get
			{
				return tradosDocRTFupdateViewModel;
			}
			set
			{
				tradosDocRTFupdateViewModel = value;
				RaisePropertyChanged("TradosDocRTFupdateViewModel");
			}
		}

		public MemoQXLIFFupdateViewModel MemoQXLIFFupdateViewModel
		{
			get
			{
				return memoQXLIFFupdateViewModel;
			}
			set
			{
				memoQXLIFFupdateViewModel = value;
				RaisePropertyChanged("MemoQXLIFFupdateViewModel");
			}
		}

		/// <summary>
		/// False while the grid reports any error; warnings alone leave OK enabled.
		/// </summary>
		public bool OkButtonEnabled
		{
			get
			{
				return !DocumentsGridViewModel.HasErrors;
			}
		}

		/// <summary>
		/// Errors take precedence over warnings. With 3 errors and 2 warnings the text is the
		/// multiple-errors string formatted with 3; with 1 error it is the single-error string;
		/// with neither it is empty.
		/// </summary>
		public string OkButtonTooltipText
		{
			get
			{
				if (DocumentsGridViewModel.HasErrors)
				{
					int errorCount = DocumentsGridViewModel.ErrorCount;
					if (errorCount > 1)
					{
						return string.Format(RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigurationDialogViewModel.MultipleErrors"), errorCount);
					}
					return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigurationDialogViewModel.SingleError");
				}
				if (DocumentsGridViewModel.HasWarnings)
				{
					int warningCount = DocumentsGridViewModel.WarningCount;
					if (warningCount > 1)
					{
						return string.Format(RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigurationDialogViewModel.MultipleWarnings"), warningCount);
					}
					return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.ConfigurationDialogViewModel.SingleWarning");
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Compares against the empty string returned when there is nothing to report, so the
		/// tooltip is enabled only for errors or warnings.
		/// </summary>
		public bool OkButtonTooltipEnabled
		{
			get
			{
				return OkButtonTooltipText != string.Empty;
			}
		}

		public RelayCommand ShowHelpCommand
		{
			get;
			private set;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ConfigurationDialogViewModel(IEnumerable<ImportTask> taskList, string serverUrl, bool recordVersionHistory, bool createPreview, bool importEmbeddedObjects, bool importEmbeddedImages, bool isDocumentRemovalEnabled)
		{
			DocumentsGridViewModel = new ImportDocumentListViewModel();
			// Subscribed before the model is handed to the grid, so any warning or error change
			// the grid raises while taking the model is already forwarded.
			DocumentsGridViewModel.WarningOrErrorChangeOccurred += warningOrErrorChangeOccurred;
			ConfigurationDialogModel configurationDialogModel = new ConfigurationDialogModel(taskList, serverUrl, isDocumentRemovalEnabled);
			DocumentsGridViewModel.SetConfigurationDialogModel(configurationDialogModel);
			ShowHelpCommand = new RelayCommand(showHelp);
			NewDocumentSettingsViewModel = new NewDocumentSettingsViewModel(new NewDocumentSettingsModel(recordVersionHistory, createPreview, importEmbeddedObjects, importEmbeddedImages));
			TableRTFupdateViewModel = new TableRTFupdateViewModel(new TableRTFupdateModel(false, true, false));
			TableDocxUpdateViewModel = new TableDocxUpdateViewModel();
			TradosDocRTFupdateViewModel = new TradosDocRTFupdateViewModel(new TradosDocRTFupdateModel(true));
			MemoQXLIFFupdateViewModel = new MemoQXLIFFupdateViewModel(new MemoQXLIFFupdateModel(true, false));
		}

		private void showHelp()
		{
			HelpHelper.ShowHelp("Document-import-options.html");
		}

		/// <summary>
		/// Only the three derived OK-button properties are refreshed. They have no setters, so this
		/// is where their change notifications come from.
		/// </summary>
		private void warningOrErrorChangeOccurred()
		{
			RaisePropertyChanged("OkButtonEnabled");
			RaisePropertyChanged("OkButtonTooltipText");
			RaisePropertyChanged("OkButtonTooltipEnabled");
		}

		/// <summary>
		/// The OK handler calls FinalizeFilterAndConfigSettingsOnImportTasks before setting the
		/// dialog result, so tasks read after OK have had the update-option models applied.
		/// </summary>
		public IEnumerable<ImportTask> GetFinalizedImportTasks()
		{
			return documentsGridViewModel.ImportTasks();
		}

		public void FinalizeFilterAndConfigSettingsOnImportTasks()
		{
			documentsGridViewModel.FinalizeFilterAndConfigSettingsOnImportTasks(TableRTFupdateViewModel.TableRTFupdateModel, TradosDocRTFupdateViewModel.TradosDocRTFupdateModel, MemoQXLIFFupdateViewModel.MemoQXLIFFupdateModel, TableDocxUpdateViewModel.TableDocxUpdateModel);
		}

		/// <summary>
		/// This and the next three methods read the dialog's current values, which were seeded from
		/// the matching constructor flags.
		/// </summary>
		public bool CreatePreview()
		{
			return newDocumentSettingsViewModel.CreatePreview;
		}

		public bool ImportEmbeddedObjects()
		{
			return newDocumentSettingsViewModel.ImportEmbeddedObjects;
		}

		public bool ImportEmbeddedImages()
		{
			return newDocumentSettingsViewModel.ImportEmbeddedImages;
		}

		public bool RecordVersionHistory()
		{
			return newDocumentSettingsViewModel.RecordVersionHistory;
		}

		/// <summary>
		/// CallerMemberName supplies the name only when no argument is given; every call in this
		/// class passes the name explicitly.
		/// </summary>
		protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
