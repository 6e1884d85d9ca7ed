using System;
using System.Windows.Forms;

namespace RentaZo.CP.Client
{
	/// <summary>
	/// The client's start: its exception handler before the first window, then the main screen.
	/// Written from the program's classes (ExceptionHandler, HelpHelper, MainForm); no part holds it.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			ExceptionHandler.Initialize();
			HelpHelper.Init();
			Application.Run(new MainForm());
		}
	}
}
