using System.Reflection;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The choices of the section for the update of documents from returned bilingual RTF tables; the view model edits it in place.
	/// (In no part of the first commit; written from its caller, ConfigurationDialogViewModel: (false, true, false), the defaults of DocUpdateOptionsTableRTF.)
	/// </summary>
	public class TableRTFupdateModel
	{
		/// <summary>True when tag formatting must match.</summary>
		public bool TagFormattingMustMatch { get; set; }

		/// <summary>True when the source text must be identical.</summary>
		public bool SourceMustBeIdentical { get; set; }

		/// <summary>True when changes are tracked.</summary>
		public bool ChangeTrackingEnabled { get; set; }

		public TableRTFupdateModel(bool tagFormattingMustMatch, bool sourceMustBeIdentical, bool changeTrackingEnabled)
		{
			TagFormattingMustMatch = tagFormattingMustMatch;
			SourceMustBeIdentical = sourceMustBeIdentical;
			ChangeTrackingEnabled = changeTrackingEnabled;
		}
	}

	/// <summary>
	/// Interaction logic for TableRTFupdateView.xaml: the section of the import configuration dialog for
	/// the update of documents from returned bilingual RTF tables. (In no part of the first commit; written after TableDocxUpdateView.)
	/// </summary>
	public partial class TableRTFupdateView : UserControl
	{
		public TableRTFupdateView()
		{
			InitializeComponent();
			// Localization runs only at run time, not in the designer.
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	public class TableRTFupdateViewModel : ViewModelBase
	{
		private readonly TableRTFupdateModel model;

		public TableRTFupdateViewModel(TableRTFupdateModel model)
		{
			this.model = model;
		}

		/// <summary>The choices as the check boxes left them.</summary>
		public TableRTFupdateModel TableRTFupdateModel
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
				return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.TableRTFupdateViewModel.Headertext");
			}
		}

		public bool TagFormattingMustMatch
		{
			get
			{
				return model.TagFormattingMustMatch;
			}
			set
			{
				if (model.TagFormattingMustMatch != value)
				{
					model.TagFormattingMustMatch = value;
					RaisePropertyChanged("TagFormattingMustMatch");
				}
			}
		}

		public bool SourceMustBeIdentical
		{
			get
			{
				return model.SourceMustBeIdentical;
			}
			set
			{
				if (model.SourceMustBeIdentical != value)
				{
					model.SourceMustBeIdentical = value;
					RaisePropertyChanged("SourceMustBeIdentical");
				}
			}
		}

		public bool ChangeTrackingEnabled
		{
			get
			{
				return model.ChangeTrackingEnabled;
			}
			set
			{
				if (model.ChangeTrackingEnabled != value)
				{
					model.ChangeTrackingEnabled = value;
					RaisePropertyChanged("ChangeTrackingEnabled");
				}
			}
		}
	}
}
