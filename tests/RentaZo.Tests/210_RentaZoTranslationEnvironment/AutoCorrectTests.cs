using System;
using System.IO;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes.Models;
using Xunit;

namespace RentaZo.Tests
{
    public class AutoCorrectTests
    {
        // The program's window manager, without a main window here (the editor options ask it for one); set for this test only.
        private class NoWindow : RentaZo.ApplicationFramework.MainWindowManager
        {
            internal static bool Set() { if (instance != null) return false; instance = new NoWindow(); return true; }
            internal static void Clear() => instance = null;
        }

        // Typing in a target text: two leading capitals are mended, and the first letter of a target whose
        // source starts with a capital is capitalized, as the edit box asks the controller after each key.
        [Fact]
        public void TargetTextIsAutoCorrected()
        {
            ProgramStart.Resources();
            bool set = NoWindow.Set();
            try
            {
                AutoCorrectController.InitializeSupportedLangList(new string[0]);
                var ac = new AutoCorrectController(new Language("deu"));
                var fix = ac.AlgorithmicAutoCorrect("Das ist DIe");
                Assert.Equal(("DIe", "Die"), (fix.S1, fix.S2));
                ac.ExternalOptions.SourceIsCapitalized = true;
                Assert.Equal("D", ac.AlgorithmicAutoCorrect("d").S2);
                Assert.Null(ac.AlgorithmicAutoCorrect("Das ist gut"));
            }
            finally
            {
                if (set) NoWindow.Clear();
            }
        }

        // The smart quote dialog loads the user's smart quote file when it opens and writes it back when it closes (its
        // view model's library, as here; the dialog is WPF): what the file holds that this version does not read (a newer
        // version's settings) stays in it, beside the user's own quotes.
        [Fact]
        public void SmartQuoteFileKeepsWhatThisVersionDoesNotRead()
        {
            ProgramStart.Resources();
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo", "AutoCorrect", "CustomSmartQuote.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            string users = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<SmartQuoteLibrary><Items><Item><LangCode>deu</LangCode>" +
                    "<DoubleQuote><Opening>\u00bb</Opening><Closing>\u00ab</Closing></DoubleQuote></Item></Items><Newer>kept</Newer></SmartQuoteLibrary>");
                var library = new SmartQuoteLibrary();
                library.Load(false);
                library.Save();
                string saved = File.ReadAllText(file);
                Assert.Contains("<Opening>\u00bb</Opening>", saved);
                Assert.Contains("<Newer>kept</Newer>", saved);
            }
            finally
            {
                if (users == null) File.Delete(file); else File.WriteAllText(file, users);
            }
        }
    }
}
