using System.Reflection;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The choices of the section for the settings of newly imported documents (version history, preview, embedded objects and images); the view model edits it in place.
	/// (In no part of the first commit; written from its caller, ConfigurationDialogViewModel, with the caller's values.)
	/// </summary>
	public class NewDocumentSettingsModel
	{
		/// <summary>True when version history is recorded for the new documents.</summary>
		public bool RecordVersionHistory { get; set; }

		/// <summary>True when a preview is made.</summary>
		public bool CreatePreview { get; set; }

		/// <summary>True when embedded objects are imported as documents of their own.</summary>
		public bool ImportEmbeddedObjects { get; set; }

		/// <summary>True when embedded images are imported.</summary>
		public bool ImportEmbeddedImages { get; set; }

		public NewDocumentSettingsModel(bool recordVersionHistory, bool createPreview, bool importEmbeddedObjects, bool importEmbeddedImages)
		{
			RecordVersionHistory = recordVersionHistory;
			CreatePreview = createPreview;
			ImportEmbeddedObjects = importEmbeddedObjects;
			ImportEmbeddedImages = importEmbeddedImages;
		}
	}

	/// <summary>
	/// Interaction logic for NewDocumentSettingsView.xaml: the section of the import configuration dialog for
	/// the settings of newly imported documents (version history, preview, embedded objects and images). (In no part of the first commit; written after TableDocxUpdateView.)
	/// </summary>
	public partial class NewDocumentSettingsView : UserControl
	{
		public NewDocumentSettingsView()
		{
			InitializeComponent();
			// Localization runs only at run time, not in the designer.
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	public class NewDocumentSettingsViewModel : ViewModelBase
	{
		private readonly NewDocumentSettingsModel model;

		public NewDocumentSettingsViewModel(NewDocumentSettingsModel model)
		{
			this.model = model;
		}

		/// <summary>The choices as the check boxes left them.</summary>
		public NewDocumentSettingsModel NewDocumentSettingsModel
		{
			get
			{
				return model;
			}
		}

		/// <summary>
		/// Static so the XAML header can bind to it with x:Static without a DataContext.
		/// </summary>
		public static string Headertext
		{
			get
			{
				return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.NewDocumentSettingsViewModel.Headertext");
			}
		}

		public bool RecordVersionHistory
		{
			get
			{
				return model.RecordVersionHistory;
			}
			set
			{
				if (model.RecordVersionHistory != value)
				{
					model.RecordVersionHistory = value;
					RaisePropertyChanged("RecordVersionHistory");
				}
			}
		}

		public bool CreatePreview
		{
			get
			{
				return model.CreatePreview;
			}
			set
			{
				if (model.CreatePreview != value)
				{
					model.CreatePreview = value;
					RaisePropertyChanged("CreatePreview");
				}
			}
		}

		public bool ImportEmbeddedObjects
		{
			get
			{
				return model.ImportEmbeddedObjects;
			}
			set
			{
				if (model.ImportEmbeddedObjects != value)
				{
					model.ImportEmbeddedObjects = value;
					RaisePropertyChanged("ImportEmbeddedObjects");
				}
			}
		}

		public bool ImportEmbeddedImages
		{
			get
			{
				return model.ImportEmbeddedImages;
			}
			set
			{
				if (model.ImportEmbeddedImages != value)
				{
					model.ImportEmbeddedImages = value;
					RaisePropertyChanged("ImportEmbeddedImages");
				}
			}
		}
	}
}
