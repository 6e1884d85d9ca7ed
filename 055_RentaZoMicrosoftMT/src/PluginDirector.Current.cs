/*
 * Serves as the entry point the host uses for the translator plugin. It reports identity, icon and
 * capabilities, shows the options dialog, and creates an Engine for a language pair. Language
 * names arrive as three-letter ISO codes and are converted to two-letter codes before they are
 * checked or passed on. The configured and enabled state is read from, and written to, the Options
 * singleton.
 */
using System;
using System.Drawing;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Addins.Common.Framework;
using System.Windows.Forms;

using RentaZo.MTInterfaces;
using Bridarix.Utils;

namespace RentaZo.MicrosoftMT
{
	public class PluginDirector : IPluginDirector, IModule, IModuleEx
	{
		#region IPluginDirector interface implementation

        /// <summary>
        /// The field is static so that Options.Save can notify the host without a director
        /// instance; it is assigned through the Environment setter.
        /// </summary>
        internal static IEnvironment environment;
        public IEnvironment Environment
        {
            set
            {
                environment = value;
            }
        }

		public bool IsLanguagePairSupported(string srcLangName, string trgLangName)
		{
            string srcLang = LanguageCodeMapper.GetIsoCode2LetterFromIsoCode3Letter(srcLangName);
            string trgLang = LanguageCodeMapper.GetIsoCode2LetterFromIsoCode3Letter(trgLangName);
            // A pair is supported only when both two-letter codes appear in the stored language
            // list. No network call is made here.
            return Options.Instance.Languages.Contains(srcLang) && Options.Instance.Languages.Contains(trgLang);
            //Look up the settings/languages cache stored in Option.instance.
        }

		public Image DisplayIcon
		{
			get
			{
                // Loads the embedded resource on every read, creating a new Image each time.
                return Image.FromStream(Assembly.GetExecutingAssembly().
                    GetManifestResourceStream("RentaZo.MicrosoftMT.mtpluginsMicrosoft-translat64x64.gif"));
			}
		}

		public string FriendlyName
		{
            get { return RentaZoResourceManager.Instance.GetString("MicrosoftMT.FriendlyName"); }
		}

		public string PluginID
		{
			get { return "MicrosoftMT"; }
		}

		public string CopyrightText
		{
			get { return RentaZoResourceManager.Instance.GetString("MicrosoftMT.Copyright"); }
		}

		public bool BatchSupported
		{
			get { return true; }
		}

		public bool InteractiveSupported
		{
			get { return true; }
		}

		public void ShowOptionsForm(Form parentForm)
		{
			using (MSMTOptionsForm optionsForm = new MSMTOptionsForm())
			{
				optionsForm.ShowDialog(parentForm);
			}
		}

		public IEngine CreateEngine(string srcLangName, string trgLangName)
		{
            string srcLang = LanguageCodeMapper.GetIsoCode2LetterFromIsoCode3Letter(srcLangName);
            string trgLang = LanguageCodeMapper.GetIsoCode2LetterFromIsoCode3Letter(trgLangName);
			return new Engine(srcLang, trgLang);
		}

		#endregion IPluginDirector interface implementation

        #region IModule interface implementation

		public bool IsActivated
		{
			get { return true; }
		}

		public void Initialize(IModuleEnvironment env)
		{
		}

		public void Cleanup()
		{
		}

		#endregion IModule interface implementation

        #region IModuleEx interface implementations

		public bool PluginConfigured
		{
			get { return Options.Instance.PluginConfigured; }
		}

		public bool PluginEnabled
		{
			get
			{
				return Options.Instance.PluginEnabled;
			}
			set
			{
				// Saving only on a change avoids rewriting the file and notifying the host when
				// the value stays the same.
				if (Options.Instance.PluginEnabled != value)
				{
					Options.Instance.PluginEnabled = value;
					Options.Instance.Save();
				}
			}
		}

		#endregion IModuleEx interface implementations
	}
}
