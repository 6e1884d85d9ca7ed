using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.TranslationEnvironment;
using Xunit;

namespace RentaZo.Tests
{
    public class DefaultSegmentationRulesTests
    {
        // A plain-text file imported from English with the deployed English rules, as a project's import segments it: a
        // sentence that starts with an accented capital is a segment of its own.
        [Fact]
        public void EnglishRules_SplitBeforeAnAccentedCapital() => ProgramStart.InProgramFolder(() =>
        {
            using (ProgramStart.Program())
            {
                ImportJob.Start();
                var rules = ProjectResourceRegistry.LoadDefaultResourcesConfigForAllLang("SegRules", DefaultResourcesMode.Client);
                // The user's defaults, as the Default resources page leaves them: the deployed rules where none is chosen.
                foreach (string language in new[] { "eng", "ger" })
                    if (rules.GetSingleResource(language) == null)
                        rules.AddToProject(ResourceManager.Instance.GetDeployedDefaultResource("SegRules", r => r.GetAsResourceInfoWithLang().LanguageCode == language), language);
                var environment = new RentaZo.TranslationEnvironment.TranslationEnvironment(new LanguagePair("eng", "ger"), false);
                Assert.True(environment.PrepareSegmentationHandlerForSourceAndTarget(rules));

                string path = Path.Combine(Path.GetTempPath(), "segment" + System.Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(path, "The pump stops. Émile checks the valve.\r\n", System.Text.Encoding.UTF8);
                try
                {
                    ImportTask task = ImportJob.Examine(path).Single();
                    new ImportWorker(new Dictionary<string, ISegmentMatcher> { { "ger", (ISegmentMatcher)environment.SegmentationHandler } }, task).DoImport(new EmptyProgressContext(), true);
                    Assert.Equal(new[] { "The pump stops.", "Émile checks the valve." }, ImportJob.Rows(task).Select(r => r.Source.ToString().Trim()));
                }
                finally { File.Delete(path); }
            }
        });
    }
}
