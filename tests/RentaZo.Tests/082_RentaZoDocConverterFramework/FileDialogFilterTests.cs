using System.Linq;
using System.Windows.Forms;
using RentaZo.DocConverterFramework;
using Xunit;

namespace RentaZo.Tests
{
    public class FileDialogFilterTests
    {
        // On the program's start, the filter string that the document imports build for their open-file dialogs (the filters
        // of the program's folder, the bilingual formats, "All files"): the dialog takes it, and each filter shows a name, not
        // a key, with "All files (*.*)" last.
        [Fact]
        public void ImportDialogFilter_IsTakenAndNamesEachFilter() => ProgramStart.InProgramFolder(() =>
        {
            using (ProgramStart.Program())
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = DocumentConverterFactory.GetFileFilters(true, true, out int defaultIndex);
                string[] names = dialog.Filter.Split('|').Where((part, i) => i % 2 == 0).ToArray();
                Assert.Contains("Plain text files (*.txt)", names);
                Assert.DoesNotContain(names, n => n.Contains("DocConverter.") || n.Contains("FilterFiles"));
                Assert.Equal("All files (*.*)|*.*", string.Join("|", dialog.Filter.Split('|').Skip(names.Length * 2 - 2)));
            }
        });
    }
}
