/*
 * Detects an installed Antidote from the registry, then on request starts or reuses its process on
 * a background thread and hands it the translation client with a target language. Installation
 * detection runs once through a lazy value whose factory also fills the shared install-path and
 * API-version fields. StartAntidote reads that value before starting the worker, so those fields
 * are set by the time startAntidote, getAntidoteServer and runAntidote read them. Error messages
 * are shown on the application's main form through SyncInvoke, because the worker thread is not
 * the UI thread.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Languages;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace RentaZo.Translation.Antidote
{
	public static class AntidoteHelper
	{
		private class Constants
		{
			/// <summary>
			/// Compared against the registry VersionAPI value parsed as a number: 2.0 or above
			/// passes, anything below 2 marks the API as too old.
			/// </summary>
			public const double MinRequiredAPIVersion = 2;
			public const string AntidoteRegistryPath = @"SOFTWARE\Druide informatique inc.\Antidote";
			public const string AntidoteInstallPathRegKeyName = "DossierAntidote"; // the install path: "DossierAntidote"="C:\Program Files\Druide\Antidote\bin"
			public const string AntidoteVersionRegKeyName = "VersionAPI"; // API version: "VersionAPI"="2.0"
			public const string AntidoteClassName = "AntQ"; // the main window of the Antidote
			public const string AntidoteExecutableName = "Antidote.exe"; // executable name
			public const string AntidoteExecutionParameter = "-activex"; // execution parameter
			public const string AntidoteProgId = "Antidote.ApiOle"; // the prog id of the Antidote.dll ActiveX component
		}

		/// <summary>
		/// Carries the mapped target language and the telemetry start action through
		/// ParameterizedThreadStart, which accepts a single object.
		/// </summary>
		private class StartupParameters
		{
			public readonly string TargetLang;
			public readonly Action StartTelemetryMeasurement;

			public StartupParameters(string targetLang, Action startTelemetryMeasurement)
            {
				TargetLang = targetLang;
				StartTelemetryMeasurement = startTelemetryMeasurement;
            }
		}

		/// <summary>
		/// Both fields are written only by fillAntidoteInstallationPathAndApiVersion; they stay
		/// null and false when the registry key or its values are missing.
		/// </summary>
		static private string antidoteInstallationPath;
		static private bool antidoteApiVersionIsOK;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr FindWindow(string strClassName, string strWindowName);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern void SetForegroundWindow(IntPtr hwnd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern void BringWindowToTop(IntPtr hwnd);

		/// <summary>
		/// The registry is read on the first access to Value only; later accesses return the cached
		/// result even if Antidote is installed or removed meanwhile.
		/// </summary>
		public static Lazy<bool> AntidoteIsInstalled { get; } = new Lazy<bool>(antidoteIsInstalled);

		/// <summary>
		/// Uses the same code normalization and mapping as StartAntidote, so checking this first
		/// keeps StartAntidote from throwing for an unsupported language.
		/// </summary>
		public static bool LanguageIsSupported(string language)
		{
			string lang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(language);
			return LanguageData.AntidoteHelper_languageMappping.ContainsKey(lang);
		}

		public static void StartAntidote(string language, Action startTelemetryMeasurement)
		{
			// Without an installation the call does nothing; evaluating Value here also fills the
			// static fields before the worker thread reads them.
			if (!AntidoteIsInstalled.Value)
				return;

			string lang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(language);
			if (!LanguageData.AntidoteHelper_languageMappping.TryGetValue(lang, out string targetLang))
				throw new Exception("Unexpected case, language is not supported by Antidote: " + language);

			// The start runs on a separate thread because runAntidote may poll for the window for
			// about ten seconds.
			var thread = new Thread(new ParameterizedThreadStart(startAntidote));
			thread.Start(new StartupParameters(targetLang, startTelemetryMeasurement));
		}

		static void fillAntidoteInstallationPathAndApiVersion()
		{
			using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(Constants.AntidoteRegistryPath))
			{
				if (rk == null)
					return;

				// "Invalid" is the default returned for a missing value, so a missing value leaves
				// the field untouched.
				string value = rk.GetValue(Constants.AntidoteInstallPathRegKeyName, "Invalid").ToString();
				if (value != "Invalid")
					antidoteInstallationPath = value;

				value = rk.GetValue(Constants.AntidoteVersionRegKeyName, "Invalid").ToString();
				if (value != "Invalid")
					antidoteApiVersionIsOK = double.Parse(value, new CultureInfo("en-US")) >= Constants.MinRequiredAPIVersion;
			}
		}

		static bool antidoteIsInstalled()
		{
			fillAntidoteInstallationPathAndApiVersion();

			return !String.IsNullOrEmpty(antidoteInstallationPath)
					&& File.Exists(Path.Combine(antidoteInstallationPath, Constants.AntidoteExecutableName));
		}

		static void startAntidote(object obj)
		{
			try
			{
				var antidote = getAntidoteServer();
				if (antidote != null)
				{
					// A running Antidote skips runAntidote's version check, so the version is
					// checked here too before anything is sent to it.
					if (!antidoteApiVersionIsOK)
					{
						string strCaption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.OldApiVersion.Caption");
						string strMessageText = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.OldApiVersion.Text");
						ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() =>
						{
							MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, strMessageText, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
						});
						return;
					}

					var startupParameters = obj as StartupParameters;
					// Telemetry starts just before LanceOutilDispatch2 hands the shared
					// AntidoteMediator client and the target language to the server.
					startupParameters.StartTelemetryMeasurement();
					antidote.LanceOutilDispatch2(AntidoteMediator.Instance.Client, "C", startupParameters.TargetLang, "2.0");
				}
			}
			catch
			{
				// Any exception during lookup, launch or dispatch, including
				// Marshal.GetActiveObject failing when no Antidote object is registered, ends here
				// and shows one generic cannot-start dialog.
				var viewModel = new FormatableMessageBoxViewModel()
				{
					Caption = RentaZoResourceManager.Instance.GetTrickyString("AntidoteHelper.CannotStartAntidote.Title"),
					Message = RentaZoResourceManager.Instance.GetTrickyString("AntidoteHelper.CannotStartAntidote.Message"),
					OkButtonText = RentaZoResourceManager.Instance.GetTrickyString("AntidoteHelper.CannotStartAntidote.OK")
				};

				ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() =>
				{
					var msgBox = new FormatableMessageBox(viewModel) { WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner };
					msgBox.ShowDialog();
				});
			}

		}

		static Interop.AntidoteLib.ApiOle getAntidoteServer()
		{
			IntPtr hAntidote = getRunningAntidote();
			
			bool hsnantido = (hAntidote.ToInt32() != 0);

			// A window with the Antidote class name counts as a running instance; it is brought to
			// the foreground instead of being launched again.
			if (hsnantido)
			{
				SetForegroundWindow(hAntidote);
				BringWindowToTop(hAntidote);
			}
			else
			{
				if (!runAntidote())
					return null;
			}

			// Both paths end by attaching to the already running COM object registered under the
			// ProgId rather than creating one.
			return (Interop.AntidoteLib.ApiOle)Marshal.GetActiveObject(Constants.AntidoteProgId);
		}

		static IntPtr getRunningAntidote()
		{
			return FindWindow(Constants.AntidoteClassName, null);
		}

		static bool runAntidote()
		{
			string exe = Path.Combine(antidoteInstallationPath, Constants.AntidoteExecutableName);
			if (!File.Exists(exe))
			{
				string strCaption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.ExecutableNotFound.Caption");
				string strMessageText = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.ExecutableNotFound.Text");
				ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() =>
				{
					MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, strMessageText, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				});
				return false;
			}

			if (!antidoteApiVersionIsOK)
			{
				string strCaption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.OldApiVersion.Caption");
				string strMessageText = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.OldApiVersion.Text");
				ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() =>
				{
					MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, strMessageText, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
				});
				return false;
			}

			Process.Start(exe, Constants.AntidoteExecutionParameter);

			// nSec counts 250 ms waits; the test succeeds only once nSec is 41 before its
			// increment, so the dialog appears after 42 waits, about 10.5 seconds, if the window
			// never shows.
			int nSec = 0;

			bool bExists = (getRunningAntidote().ToInt32() != 0);
			while (bExists == false)
			{
				Thread.Sleep(250);

				if (nSec++ > 40)
				{
					string strCaption = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.ApplicationCannotStart.Caption");
					string strMessageText = RentaZoResourceManager.Instance.GetString("AntidoteCorrector.ApplicationCannotStart.Text");
					ThreadParentFormHelper.ApplicationMainForm.SyncInvoke(() =>
					{
						MessageBox.Show(ThreadParentFormHelper.ApplicationMainForm, strMessageText, strCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					});
					return false;
				}

				bExists = (getRunningAntidote().ToInt32() != 0);
			}

			return true;
		}
	}
}
