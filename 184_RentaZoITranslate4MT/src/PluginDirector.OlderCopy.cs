/*
 * Exposes the plugin to the host: its identity, icon, options dialog, engine creation and the
 * enabled and configured flags. Language support and both flags are read from the settings
 * singleton, and changing the enabled flag writes the settings file. The environment passed in by
 * the host is kept in a static field so other classes can reach it.
 */
namespace RentaZo.ITranslate4MT
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Bridarix.Utils;
    using RentaZo.Common;
    using RentaZo.Common.Framework.Modules;
    using RentaZo.MTInterfaces;
    using RentaZo.Resources;


    // Entry point for the ITranslate4 MT Plugin. rentaZo loads this dll using Reflection,
    // which then will call this class's methods.
    public class PluginDirector : IPluginDirector, IModule, IModuleEx {
        private string uiLang;
        internal static IEnvironment environment;
        /// <summary>
        /// Write-only, and value must not be null because UILang is read from it. The field is
        /// static, so the most recent assignment is visible to all instances.
        /// </summary>
        public IEnvironment Environment {
            set {
                this.uiLang = value.UILang;
                environment = value;
            }
        }

        /// <summary>
        /// Both rentaZo names must map to plugin codes, and both codes must be in the saved lists. If
        /// the lists were never loaded they are empty, so every pair is rejected.
        /// </summary>
        public bool IsLanguagePairSupported(string srcLangName, string trgLangName) {
            string srcLangCode = LangMapper.Instance.GetPluginCodeFromRentaZo(srcLangName);
            string trgLangCode = LangMapper.Instance.GetPluginCodeFromRentaZo(trgLangName);
            if (srcLangCode == null || trgLangCode == null) return false;
			
            // Source and target are checked against separate lists, so a code supported only as a
            // target fails when used as a source.
            if (!ITranslate4Settings.Instance.SrcLangCodes.Contains(srcLangCode)) return false;
            if (!ITranslate4Settings.Instance.TrgLangCodes.Contains(trgLangCode)) return false;

			return true;
        }

		#region IPluginDirector Members

        public Image DisplayIcon {
            get {
                // Reads the PNG embedded in this assembly under its manifest resource name and
                // creates a new Image on every get.
                System.Reflection.Assembly a = System.Reflection.Assembly.GetExecutingAssembly();
                string name = "RentaZo.ITranslate4MT.itranslate4-icon.png";
                return System.Drawing.Image.FromStream(a.GetManifestResourceStream(name));
            }
        }

        public string FriendlyName {
            get {
                return RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", null);
            }
        }

        public string PluginID {
            get {
                return "ITranslate4MT";
            }
        }
        public string CopyrightText {
            get {
                return RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.CopyrightText", null);
            }
        }

        public bool BatchSupported { get { return true; } }
		public bool InteractiveSupported { get { return true; } }

		/// <summary>
		/// The dialog is shown modally and disposed by the using block once it closes.
		/// </summary>
		public void ShowOptionsForm(Form parentForm) {
			using (ITranslate4MTOptionsDialog optionsForm = new ITranslate4MTOptionsDialog()) {
				optionsForm.ShowDialog(parentForm);
			}
		}

        /// <summary>
        /// Does not call IsLanguagePairSupported; the host language names are passed unchanged to
        /// the engine and on to each session.
        /// </summary>
        public IEngine CreateEngine(string srcLangName, string trgLangName) {
            return new Engine(srcLangName, trgLangName);
		}

		public bool IsActivated { get { return true; } }

        public void Initialize() {
            return;
        }

		public void Cleanup() { }

		public bool PluginConfigured {
			get { return ITranslate4Settings.Instance.LanguagesLoaded; }
		}

		public bool PluginEnabled {
			get {
				return ITranslate4Settings.Instance.PluginEnabled;
			}
			set {
                // Saves only when the value actually changes, so assigning the same value again
                // does not rewrite the file.
                if (value != ITranslate4Settings.Instance.PluginEnabled) {
                    ITranslate4Settings.Instance.PluginEnabled = value;
                    ITranslate4Settings.Instance.Save();
                }
			}
		}
		#endregion
    }
}
