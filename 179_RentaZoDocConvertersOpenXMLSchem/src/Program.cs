using System;
using System.Windows.Forms;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Both settings must be applied before the first window is created.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainWindow());
		}
	}

}
