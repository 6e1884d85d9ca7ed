using System.Reflection;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The choices of the section for the update of documents from returned Trados bilingual RTF/DOC files; the view model edits it in place.
	/// (In no part of the first commit; written from its caller, ConfigurationDialogViewModel: (true).)
	/// </summary>
	public class TradosDocRTFupdateModel
	{
		/// <summary>True when the source text must be identical.</summary>
		public bool SourceMustBeIdentical { get; set; }

		public TradosDocRTFupdateModel(bool sourceMustBeIdentical)
		{
			SourceMustBeIdentical = sourceMustBeIdentical;
		}
	}

	/// <summary>
	/// Interaction logic for TradosDocRTFupdateView.xaml: the section of the import configuration dialog for
	/// the update of documents from returned Trados bilingual RTF/DOC files. (In no part of the first commit; written after TableDocxUpdateView.)
	/// </summary>
	public partial class TradosDocRTFupdateView : UserControl
	{
		public TradosDocRTFupdateView()
		{
			InitializeComponent();
			// Localization runs only at run time, not in the designer.
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}
	}

	public class TradosDocRTFupdateViewModel : ViewModelBase
	{
		private readonly TradosDocRTFupdateModel model;

		public TradosDocRTFupdateViewModel(TradosDocRTFupdateModel model)
		{
			this.model = model;
		}

		/// <summary>The choices as the check boxes left them.</summary>
		public TradosDocRTFupdateModel TradosDocRTFupdateModel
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
				return RentaZoResourceManager.Instance.GetString("ConfigurationDialog.TradosDocRTFupdateViewModel.Headertext");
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
	}
}
