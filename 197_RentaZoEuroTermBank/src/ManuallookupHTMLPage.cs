using System.Reflection;
using RentaZo.TBInterfaces;
using RentaZo.Controls;
using System.Windows.Forms;

namespace RentaZo.EuroTermBank
{
	internal class ManuallookupHTMLPage : HtmlPage<RentaZo.TBInterfaces.TerminologyResult>
	{
		/// <summary>
		/// Loads the stylesheet embedded under "RentaZo.EuroTermBank.ManualLookup.css". If that
		/// resource name is absent, GetManifestResourceStream returns null and the StreamReader
		/// constructor throws.
		/// </summary>
		public ManuallookupHTMLPage( Form parentForm, ManualLookupHTMLControl htmlControl, RentaZo.TBInterfaces.TerminologyResult data )
			: base( parentForm, data )
		{
			Assembly currAssembly = Assembly.GetExecutingAssembly();
			System.IO.Stream cssStream = currAssembly.GetManifestResourceStream( "RentaZo.EuroTermBank.ManualLookup.css" );
			System.IO.StreamReader cssReader = new System.IO.StreamReader( cssStream );
			this.CSS = cssReader.ReadToEnd();
			cssReader.Close();

			this.AddControl( htmlControl );
		}

		protected override void InitControls()
		{
		}
	}
}
