using System.Reflection;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The choices of the section for the update of documents from returned bilingual XLIFF files of the program (BilingualFormats.XLIFF); the view model edits it in place.
	/// (In no part of the first commit; written from its caller, ConfigurationDialogViewModel: (true, false), the defaults of DocUpdateOptionsMQXLIFF.)
	/// </summary>
	public class MemoQXLIFFupdateModel
	{
		/// <summary>True when the segmentation of the returned file is used where possible.</summary>
		public bool UseReceivedSegmentationIfPossible { get; set; }

		/// <summary>True when changed rows are set to edited.</summary>
		public bool MakeChangedRowsEdited { get; set; }

		public MemoQXLIFFupdateModel(bool useReceivedSegmentationIfPossible, bool makeChangedRowsEdited)
		{
			UseReceivedSegmentationIfPossible = useReceivedSegmentationIfPossible;
			MakeChangedRowsEdited = makeChangedRowsEdited;
		}
	}

	/// <summary>
	/// Interaction logic for MemoQXLIFFupdateView.xaml: the section of the import configuration dialog for
	/// the update of documents from returned bilingual XLIFF files of the program (BilingualFormats.XLIFF). (In no part of the first commit; written after TableDocxUpdateView.)
	/// </summary>
	public partial class MemoQXLIFFupdateView : UserControl
	{
		public MemoQXLIFFupdateView()
		{
			InitializeComponent();
			// Localization runs only at run time, not in the designer.
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	public class MemoQXLIFFupdateViewModel : ViewModelBase
	{
		private readonly MemoQXLIFFupdateModel model;

		public MemoQXLIFFupdateViewModel(MemoQXLIFFupdateModel model)
		{
			this.model = model;
		}

		/// <summary>The choices as the check boxes left them.</summary>
		public MemoQXLIFFupdateModel MemoQXLIFFupdateModel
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
				return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.MemoQXLIFFupdateViewModel.Headertext");
			}
		}

		public bool UseReceivedSegmentationIfPossible
		{
			get
			{
				return model.UseReceivedSegmentationIfPossible;
			}
			set
			{
				if (model.UseReceivedSegmentationIfPossible != value)
				{
					model.UseReceivedSegmentationIfPossible = value;
					RaisePropertyChanged("UseReceivedSegmentationIfPossible");
				}
			}
		}

		public bool MakeChangedRowsEdited
		{
			get
			{
				return model.MakeChangedRowsEdited;
			}
			set
			{
				if (model.MakeChangedRowsEdited != value)
				{
					model.MakeChangedRowsEdited = value;
					RaisePropertyChanged("MakeChangedRowsEdited");
				}
			}
		}
	}
}
