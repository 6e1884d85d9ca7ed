/*
 * Registers a handler that downgrades listed termbase error codes to informational errors. The
 * static constructor adds one instance to the shared handler registry, and EnsureInit only
 * triggers that constructor.
 */
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using RentaZo.Common.Application;
using RentaZo.Termbase.Common;
using ExceptionHandlerHelper = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper;

namespace RentaZo.Termbase
{

    public class TBExceptionHandlerHelper : IExceptionTypeHandler
    {

        // Error codes to be handled as non-critical errors
        private int[] nonCriticalErrorCodes = { 138 };

        /// <summary>
        /// Unwraps a TBIdentifiedException to its inner TBException. For a listed code it sets Info
        /// severity, continues batch work but not single work, and returns true. For any other
        /// exception it leaves severity and continueMode untouched and returns false.
        /// </summary>
        public bool GetErrorSeverity(System.Exception e, ref ErrorSeverity severity, ref ContinueMode continueMode)
        {
            TBException tbException = null;
            if (e is TBIdentifiedException)
            {
                TBIdentifiedException identifiedException = e as TBIdentifiedException;
                if (null != identifiedException)
                {
                    tbException = identifiedException.InnerException as TBException;
                }
            }
            else
            {
                tbException = e as TBException;
            }

            if (tbException != null && System.Array.IndexOf(this.nonCriticalErrorCodes, tbException.ExceptionCode, 0) != -1)
            {
                severity = ErrorSeverity.Info;
                continueMode.ContinueBatch = true;
                continueMode.ContinueSingle = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs once, before the first access to any static member such as EnsureInit, so the
        /// handler is registered only once.
        /// </summary>
        static TBExceptionHandlerHelper()
        {
            ExceptionHandlerHelper.AddExceptionTypeHandler(new TBExceptionHandlerHelper());
        }

        // Call this method to initialize the instance of TBExceptionHandlerHelper
        public static void EnsureInit()
        {
        }
    }
}
