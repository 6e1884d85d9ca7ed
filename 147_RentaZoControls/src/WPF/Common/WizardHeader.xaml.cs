/*
 * Header control for wizard pages that exposes a title and a description as dependency properties
 * and loads a logo image when it is constructed. The logo is read from a bitmap embedded in this
 * assembly. The inverted bitmap is used when the current UI color scheme equals Inverted, and the
 * regular one otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls.WPF.Common
{
	/// <summary>
	/// Interaction logic for WizardHeader.xaml
	/// </summary>
	[NonLocalized]
    public partial class WizardHeader : System.Windows.Controls.UserControl
	{
		public static readonly System.Windows.DependencyProperty TitleProperty = System.Windows.DependencyProperty.Register(
			"Title", typeof(string), typeof(WizardHeader), null);

		public static readonly System.Windows.DependencyProperty DescriptionProperty =
			System.Windows.DependencyProperty.Register(
			"Description", typeof(string), typeof(WizardHeader), null);

		public string Title
		{
			get
			{
				return (string) GetValue(TitleProperty);
			}
			set
			{
				SetValue(TitleProperty, value);
			}
		}

		public string Description
		{
			get
			{
				return (string) GetValue(DescriptionProperty);
			}
			set
			{
				SetValue(DescriptionProperty, value);
			}
		}

		/// <summary>
		/// Assigned only in the constructor, and changes to it raise no notification.
		/// </summary>
		public ImageSource LogoImageSource { get; private set; }

		public WizardHeader()
		{
			InitializeComponent();

			BitmapImage src = new BitmapImage();
			// Setting StreamSource between BeginInit and EndInit makes the bitmap read the
			// resource stream once, when EndInit is called.
			src.BeginInit();
			string logoResourceName = 
				(Application.UIColorSchemeManager.UIColorScheme == Application.UserSettings.UIColorScheme.Inverted ? 
					"RentaZo.Controls.Resources.wizard-inverted.bmp" : 
					"RentaZo.Controls.Resources.wizard.bmp");
			src.StreamSource = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(logoResourceName);
			src.EndInit();
			LogoImageSource = src;
		}
	}
}
