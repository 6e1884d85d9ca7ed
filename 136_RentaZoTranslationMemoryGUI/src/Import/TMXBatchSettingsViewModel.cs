using System.ComponentModel;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// Represents the data displayed on the setting editing form of the Batch Import wizard.
	/// </summary>
	public class TMXBatchSettingsViewModel : INotifyPropertyChanged {
		#region Public properties

		#region Intelligent TM migration properties
		/// <summary>
		/// Current state of the most recent user selection - Intelligent TM migration from Trados checked.
		/// </summary>
		public bool? IntelligentTMMigrationTradosChecked {
			get {
				return this.model.IntelligentTMMigrationTrados;
			}
			set {
				// The three dependent options read their enabled state from this value, so their
				// notifications must be raised too. Without them the checkboxes keep a stale
				// enabled state.
				this.model.IntelligentTMMigrationTrados = value;
				RaisePropertyChanged("IntelligentTMMigrationTradosChecked");
				RaisePropertyChanged("ImportRentaZoFormattingEnabled");
				RaisePropertyChanged("ImportTuAsTagsEnabled");
				RaisePropertyChanged("CustomTagsEnabled");
			}
		}

		/// <summary>
		/// Describes the state of the Intelligent TM migration from Trados option on the import settings form.
		/// </summary>
		public bool IntelligentTMMigrationTradosEnabled {
			get {
				return this.model.IntelligentTMMigrationTradosEnabled;
			}
		}

		/// <summary>
		/// Current state of the most recent user selection - ImportRentaZoFormatting checked.
		/// </summary>
		public bool? ImportRentaZoFormattingChecked {
			get {
				return this.model.ImportRentaZoFormatting;
			}
			set {
				this.model.ImportRentaZoFormatting = value;
				RaisePropertyChanged("ImportRentaZoFormattingChecked");
			}
		}

		/// <summary>
		/// Describes the state of the Import rentaZo formatting option on the import settings form.
		/// </summary>
		public bool ImportRentaZoFormattingEnabled {
			get {
				// Enabled only when migration is explicitly false. Null (mixed values across
				// files) and true both disable the option.
				return this.model.IntelligentTMMigrationTrados.HasValue && !this.model.IntelligentTMMigrationTrados.Value;
			}
		}


		/// <summary>
		/// Current state of the most recent user selection - ImportTuAsTags checked.
		/// </summary>
		public bool? ImportTuAsTagsChecked {
			get {
				return this.model.ImportTuAsTags;
			}
			set {
				this.model.ImportTuAsTags = value;
				RaisePropertyChanged("ImportTuAsTagsChecked");
			}
		}

		/// <summary>
		/// Describes the state of the Import TU as tags option on the import settings form.
		/// </summary>
		public bool ImportTuAsTagsEnabled {
			get {
				return this.model.IntelligentTMMigrationTrados.HasValue && !this.model.IntelligentTMMigrationTrados.Value;
			}
		}


		/// <summary>
		/// Current state of the most recent user selection - Try to use custom tags checked.
		/// </summary>
		public bool? CustomTagsChecked {
			get {
				return this.model.CustomTags;
			}
			set {
				this.model.CustomTags = value;
				RaisePropertyChanged("CustomTagsChecked");
			}
		}

		/// <summary>
		/// Describes the state of the Try to use custom tags option on the import settings form.
		/// </summary>
		public bool CustomTagsEnabled {
			get {
				return this.model.IntelligentTMMigrationTrados.HasValue && !this.model.IntelligentTMMigrationTrados.Value;
			}
		}
		#endregion

		/// <summary>
		/// Current state of the most recent user selection - new property behavior.
		/// </summary>
		public CustomFieldConflictBehavior NewPropertyBehavior {
			get {
				return this.model.NewPropertyBehavior;
			}
			set {
				// No equality check, so the event is raised even when the same value is selected
				// again.
				this.model.NewPropertyBehavior = value;
				RaisePropertyChanged("NewPropertyBehavior");
			}
		}
		/// <summary>
		/// Current state of the most recent user selection - new picklist value behavior.
		/// </summary>
		public CustomFieldConflictBehavior NewPickListValueBehavior {
			get {
				return this.model.NewPickListValueBehavior;
			}
			set {
				this.model.NewPickListValueBehavior = value;
				RaisePropertyChanged("NewPickListValueBehavior");
			}
		}
		/// <summary>
		/// Current state of the most recent user selection - bad property type behavior.
		/// </summary>
		public CustomFieldConflictBehavior BadPropertyTypeBehavior {
			get {
				return this.model.BadPropertyTypeBehavior;
			}
			set {
				this.model.BadPropertyTypeBehavior = value;
				RaisePropertyChanged("BadPropertyTypeBehavior");
			}
		}

		/// <summary>
		/// Current state of the most recent user selection - import log path.
		/// </summary>
		public string LogPath {
			get {
				return this.model.LogPath;
			}
			set {
				// An empty string means "keep each file's own log path" when the settings are
				// applied.
				this.model.LogPath = value;
				RaisePropertyChanged("LogPath");
			}
		}
		#endregion

		#region Private fields

		/// <summary>
		/// Model of this view model.
		/// </summary>
		private TMXBatchSettingsModel model;
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TMXBatchSettingsViewModel"/> class.
		/// </summary>
		public TMXBatchSettingsViewModel(TMXBatchSettingsModel model) {
			// The view model keeps no state of its own. Every edit is written straight into the
			// model, which the caller reads after the dialog closes.
			this.model = model;
		}
		#endregion

		#region INotifyPropertyChanged members
		/// <summary>
		/// Raised when a property changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		/// <summary>
		/// Raise the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">Name of the property that has changed.</param>
		protected void RaisePropertyChanged(string propertyName) {
			// The handler is copied to a local so an unsubscription between the null check and the
			// call cannot cause a NullReferenceException.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
