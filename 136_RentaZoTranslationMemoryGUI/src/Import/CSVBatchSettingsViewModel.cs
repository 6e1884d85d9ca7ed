using System.ComponentModel;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// (In no part; written after TMXBatchSettingsViewModel.) The data of the CSV batch settings form: the delimiter.
	/// </summary>
	public class CSVBatchSettingsViewModel : INotifyPropertyChanged {
		private readonly CSVBatchSettingsModel model;

		public CSVBatchSettingsViewModel(CSVBatchSettingsModel model) {
			this.model = model;
		}

		public bool TabChecked {
			get { return model.Delimiter == CsvBatchDelimiterType.Tab; }
			set { if (value) setDelimiter(CsvBatchDelimiterType.Tab); }
		}

		public bool CommaChecked {
			get { return model.Delimiter == CsvBatchDelimiterType.Comma; }
			set { if (value) setDelimiter(CsvBatchDelimiterType.Comma); }
		}

		public bool SemicolonChecked {
			get { return model.Delimiter == CsvBatchDelimiterType.Semicolon; }
			set { if (value) setDelimiter(CsvBatchDelimiterType.Semicolon); }
		}

		public bool OtherChecked {
			get { return model.Delimiter == CsvBatchDelimiterType.Other; }
			set { if (value) setDelimiter(CsvBatchDelimiterType.Other); }
		}

		public string OtherDelimiter {
			get { return model.OtherDelimiter; }
			set {
				model.OtherDelimiter = value ?? string.Empty;
				RaisePropertyChanged("OtherDelimiter");
			}
		}

		public bool OtherDelimiterEnabled {
			get { return model.Delimiter == CsvBatchDelimiterType.Other; }
		}

		private void setDelimiter(CsvBatchDelimiterType delimiter) {
			model.Delimiter = delimiter;
			RaisePropertyChanged("TabChecked");
			RaisePropertyChanged("CommaChecked");
			RaisePropertyChanged("SemicolonChecked");
			RaisePropertyChanged("OtherChecked");
			RaisePropertyChanged("OtherDelimiterEnabled");
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged(string propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
