/*
 * Exposes Word's grammar checker as a plugin: it probes once whether a Word application can be
 * created, keeps a single hidden Word instance created on first use, and builds engines on top of
 * it. IsLanguageSupported lazily fills the shared grammar dictionary collection from that
 * instance, which MSWordEngine and MSWordSession read through Instance. CreateEngine backs each
 * engine with two new documents based on empty files in a temporary folder, and Cleanup quits Word
 * and deletes that folder.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using RentaZo.GCInterfaces;
using RentaZo.DocConverters;
using RentaZo.Addins.Common.Framework;
using RentaZo.DocConverters.MSWord;
using Word = Microsoft.Office.Interop.Word;
using System.IO;
using System.Runtime.InteropServices;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.MSWordGC
{
    public class MSWordPluginDirector : IPluginDirector, IModule, IModuleEx, IDisposable
    {
        private bool configured = true;
        private bool enabled = true;
        private IEnvironment environment;
        /// <summary>
        /// Static, so every director shares one folder and Cleanup on any of them deletes it for
        /// all.
        /// </summary>
        private static string spGrCheckingFolderPath = Path.Combine(TempPathHelper.GetTempPathC(), "ZenreniaSpGrChTmp");

        public IEnvironment Environment
        {
            get { return environment; }
            set { environment = value; }

        }

        public bool IsLanguageSupported(string langCode)
        {
            // Initialization is attempted only while the collection does not exist; once created
            // it is reused for every later language code.
            if (GrammarDictionaryCollection.Instance == null)
            {
                try
                {
                    // If the probe found Word unavailable, no language is reported as supported.
                    if (isWordAvailable)
                    {
                        GrammarDictionaryCollection.Initialize(WordApp);
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -2147221164) //REGDB_E_CLASSNOTREG
                    {
                        MessageBox.Show(RentaZoResourceManager.Instance.GetString("MSWordGC.UnAvailable.Message"), RentaZoResourceManager.Instance.GetString("MSWordGC.UnAvailable.Caption"));
                        return false;
                    }
                    throw;
                }
            }

            // Any other COM error is rethrown above, so Instance is set when this line is reached.
            var val = GrammarDictionaryCollection.Instance.GetLanguageID(langCode);
            return val != Word.WdLanguageID.wdLanguageNone;
        }

        public Image DisplayIcon
        {
            get
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string spchecker = "RentaZo.MSWordGC.icon.bmp";
                // A new Image is read from the embedded bitmap on every access.
                return Image.FromStream(assembly.GetManifestResourceStream(spchecker));
            }
        }

        public string FriendlyName
        {
            get { return RentaZoResourceManager.Instance.GetString("MSWordGC.FriendlyName"); }
        }

        public string PluginID
        {
            get { return "MSWordGCPlugin"; }
        }

        public string CopyrightText
        {
            get { return RentaZoResourceManager.Instance.GetString("MSWordGC.Copyright"); }
        }

        public void ShowOptionsForm(Form parentForm)
        {
        }

        public IEngine CreateEngine(string langName)
        {
            // Each engine gets two files with fresh GUID names, so no two engines share a file.
            var spDocFilePath = Path.Combine(spGrCheckingFolderPath, string.Format("{0}.docx", Guid.NewGuid()));
            var grCheckDocFilePath = Path.Combine(spGrCheckingFolderPath, string.Format("{0}.docx", Guid.NewGuid()));

            if (!Directory.Exists(spGrCheckingFolderPath))
            {
                Directory.CreateDirectory(spGrCheckingFolderPath);
            }

            // The files are created empty and their handles closed at once, so Word can open them
            // as templates for the new documents.
            File.Create(spDocFilePath).Dispose();
            File.Create(grCheckDocFilePath).Dispose();

            // Set on every call so the shared instance stays hidden while documents are added.
            WordApp.Visible = false;

            object spTemplate = spDocFilePath;
            object grCheckTemplate = grCheckDocFilePath;
            object missingObj = Type.Missing;

            var spDoc = WordApp.Documents.Add(ref spTemplate, ref missingObj, ref missingObj, ref missingObj);
            var grCheckDoc = WordApp.Documents.Add(ref grCheckTemplate, ref missingObj, ref missingObj, ref missingObj);

            return new MSWordEngine(spDoc, grCheckDoc, langName);
        }


        /// <summary>
        /// Null until the first check; afterwards the probe result is reused for the lifetime of
        /// the director.
        /// </summary>
        private bool? _isWordAvailable;

        private bool isWordAvailable
        {
            get
            {
                if (!_isWordAvailable.HasValue)
                {
                    _isWordAvailable = checkIfWordCanBeAccessed();
                }

                return _isWordAvailable.Value;
            }
        }


        private bool checkIfWordCanBeAccessed()
        {
            try
            {
                // Any failure to create or quit the probe instance counts as Word being
                // unavailable.
                var word = (Word.Application)System.Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                Word.Application wordApp = (Word.Application)word;
                wordApp.Quit(); //Otherwise we have a suspended WINWORD.EXE in the background...
                wordApp = null;
                return true;
            }
            catch
            {
                return false;
            }
        }

#pragma warning restore
        Word.Application word;

        internal Word.Application WordApp
        {
            get
            {
                // Returns null when Word is unavailable; otherwise one hidden instance is created
                // on first access and kept until Cleanup clears it.
                if (word == null && isWordAvailable)
                {
                    word = (Word.Application)System.Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                    word.Visible = false;
                    word.WindowState = Word.WdWindowState.wdWindowStateNormal;
                    // Places the window far outside the visible screen area.
                    word.Top = -3500;
                }

                return word;
            }
        }

        public bool IsActivated { get { return true; } }

        public void Initialize(IModuleEnvironment env)
        {
        }

        public void Cleanup()
        {
            // false as the SaveChanges argument makes Word quit without saving its open documents.
            object saveOptions = false;
            object missingObj = Missing.Value;

            // Quit and release failures are ignored and word is cleared regardless, so a later
            // WordApp access creates a fresh instance and Cleanup can run more than once.
            if (word != null)
            {
                try
                {
                    word.Quit(ref saveOptions, ref missingObj, ref missingObj);
                }
                catch { }
                try
                {
                    Marshal.ReleaseComObject(word);
                }
                catch (Exception) { }
                finally
                {
                    word = null;
                }
            }
            // Deletes the temporary folder together with every engine file in it; any error from
            // the delete is ignored.
            if (Directory.Exists(spGrCheckingFolderPath))
            {
                try
                {
                    Directory.Delete(spGrCheckingFolderPath, true);
                }
                catch (Exception) { }
            }
        }

        public bool PluginConfigured
        {
            get
            {
                return configured;
            }
        }

        public bool PluginEnabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose only runs Cleanup; the class declares no finalizer.
        /// </summary>
        public void Dispose()
        {
            Cleanup();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
