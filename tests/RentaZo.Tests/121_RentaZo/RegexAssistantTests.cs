using System;
using System.Threading;
using RentaZo.CommonControls.RegexAssistant;
using Xunit;

namespace RentaZo.Tests
{
    public class RegexAssistantTests
    {
        [Fact]
        public void PatternTestedAgainstSampleTextAndUnparsablePatternRefused()
        {
            Exception failure = null;
            var ui = new Thread(() =>
            {
                try
                {
                    ProgramStart.Resources();
                    if (RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider == null)
                        RentaZo.Common.MSDependencyContainer.Instance.BuildContainer(new Microsoft.Extensions.DependencyInjection.ServiceCollection());
                    // The view model the assistant's service opens its dialog with; the fields are the dialog's inputs.
                    var assistant = new RegexAssistantDialogViewModel();
                    assistant.TestingGroundText = "order 12 and 345";
                    assistant.RegexText = @"(\d+)";
                    assistant.ReplacementText = "<$1>";
                    Assert.True(assistant.IsValidRegex);
                    Assert.True(assistant.HasMatches);
                    Assert.Equal("order <12> and <345>", assistant.AfterReplaceText);

                    assistant.RegexText = "(12";
                    Assert.False(assistant.IsValidRegex);
                    Assert.False(assistant.HasMatches);
                    Assert.Equal("order 12 and 345", assistant.AfterReplaceText);
                    Assert.False(assistant.AddToRegexLibraryCommand.CanExecute(null));
                }
                catch (Exception e) { failure = e; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (failure != null) throw new Exception(failure.ToString());
        }
    }
}
