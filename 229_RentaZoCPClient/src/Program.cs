using System;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common;
using RentaZo.Common.Dependencies;

namespace RentaZo.CP.Client
{
	/// <summary>
	/// The client's start: its exception handler before the first window, then the main screen.
	/// Written from the program's classes (ExceptionHandler, HelpHelper, MainForm) and the services its commands use; no part holds it.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			ExceptionHandler.Initialize();
			// The program-wide services the command bindings of its screens ask for (147).
			MSDependencyContainer.Instance.BuildContainer(new ServiceCollection().AddCommon());
			HelpHelper.Init();
			Application.Run(new MainForm());
		}
	}
}
