/*
 * Init registers one instance as the shared help service, passing version numbers parsed from the
 * fields and English. Help requests, whether they come from callers or from the base class through
 * showHelp, build a web help URL and open it with the system's default handler.
 */
using System;
using Bridarix.Utils;
using RentaZo.Common.Application;
using System.Diagnostics;

namespace RentaZo.CP.Client
{
	class HelpHelper : HelpHelperService
	{
		private static string majorVersion = "5";
		private static string minorVersion = "0";

		private HelpHelper()
		{}

		public static void Init()
		{
			HelpHelperService.Initialize(new HelpHelper(), int.Parse(majorVersion), int.Parse(minorVersion), String.Empty, "en");
		}

		public static void ShowHelp(String page)
		{
			String url = HelpHelperService.GetWebHelpUrl(
				"en",
				page, // "InRentaZo/UserInterfaces/Dialogs/FileImportSettings.htm"
				"Places");

			Process.Start(url);
		}

		protected override void showHelp(String page)
		{
			HelpHelper.ShowHelp(page);
		}
	}
}
