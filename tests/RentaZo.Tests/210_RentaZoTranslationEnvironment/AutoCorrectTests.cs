using RentaZo.Languages;
using RentaZo.TranslationEnvironment.AutoCorrect;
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
    }
}
