using System;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using Xunit;

namespace RentaZo.Tests
{
    public class ExceptionHandlerTests
    {
        class RetryException : Exception { }

        class RetryRater : IExceptionTypeHandler
        {
            public bool GetErrorSeverity(Exception e, ref ErrorSeverity severity, ref ContinueMode continueMode)
            {
                continueMode.ContinueBatch = e is RetryException;
                return e is RetryException;
            }
        }

        [Fact]
        public void TheInstalledHandlerIsReachedThroughBothNamesAndReportsTheContinueMode()
        {
            ProgramStart.Resources();
            var installed = new RentaZo.Common.Application.ExceptionHandler();
            ExceptionHandler.InitializeInstance(installed);
            Assert.Same(installed, RentaZo.Common.Application.ExceptionHandler.Instance);
            Exception told = null;
            installed.ExceptionOccured += e => told = e;
            ExceptionHandlerHelper.AddExceptionTypeHandler(new RetryRater());
            var ex = new RetryException();
            Assert.True(ExceptionHandler.Instance.ProcessException(ex, true).ContinueBatch);
            Assert.Same(ex, told);
        }

        [Fact]
        public void AnAppExceptionWithoutACauseIsDescribedInTheDetails()
        {
            ProgramStart.Resources();
            var ex = new RentaZo.Common.Application.RentazoAppException("Saving failed");
            new RentaZo.Common.Application.ExceptionHandler().GetMessageAndDetailedMessage(ex, out _, out var details, out var innermost);
            Assert.Same(ex, innermost);
            Assert.Contains("Saving failed", details);
        }
    }
}
