/*
 * Classifies translation-memory exceptions for the application's error handling; the static
 * constructor registers one instance with it. GetErrorSeverity picks a severity and whether batch
 * or single operations may continue, based on the TM engine's critical-error test for the
 * exception code and on the exact exception type.
 */
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils.Application;
using Bridarix.Utils.Application.ErrorHandling;
using System;
using RentaZo.TMEngineWrapper;
using TMException = RentaZo.TranslationMemory.Common.TMException;

namespace RentaZo.TranslationMemory
{
    public class TMExceptionHandlerHelper: IExceptionTypeHandler
    {
        #region IExceptionTypeHandler Members

        public bool GetErrorSeverity(Exception e, ref ErrorSeverity severity, ref ContinueMode continueMode)
        {
            TMException tmException = null;
            // A TMIdentifiedException is judged by its inner exception; if that is not a
            // TMException, the method returns false, the same as for any exception outside TM.
            if (e is RentaZo.Common.Application.TMIdentifiedException)
            {
                tmException = e.InnerException as TMException;
            }
            else
            {
                tmException = e as TMException;
            }

            if (tmException != null)
            {
                // For non-critical codes, the result is a warning: the batch goes on, but the
                // single operation stops.
                if (!TMEngineWrapper.TranslationMemory.IsCriticalError(tmException.Code))
                {
                    severity = ErrorSeverity.Warning;
                    continueMode.ContinueBatch = true;
                    continueMode.ContinueSingle = false;
                    return true;
                }
                else if (tmException.GetType() == typeof(TMException) || tmException.GetType() == typeof(TMApplicationException))
                {
                    // Reached only for critical codes on exactly TMException or
                    // TMApplicationException, not on subclasses. For the disk-full code, the
                    // continue flags stay as the caller passed them.
                    if (tmException.Code == 140)
                    {
                        severity = ErrorSeverity.Warning; // Disk full: we need a warning, not an internal error!
                    }
                    else
                    {
                        severity = ErrorSeverity.SeriousError;
                        continueMode.ContinueBatch = false;
                        continueMode.ContinueSingle = false;
                    }
                }
                else
                {
                    // For critical codes on any other TMException subclass, the result is a
                    // warning, and both batch and single operations stop.
                    severity = ErrorSeverity.Warning;
                    continueMode.ContinueBatch = false;
                    continueMode.ContinueSingle = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the first time the type is used, so one handler instance is registered once per
        /// application domain; EnsureInit only triggers this.
        /// </summary>
        static TMExceptionHandlerHelper()
        {
            // Register exception handler:

            ExceptionHandlerHelper.AddExceptionTypeHandler(new TMExceptionHandlerHelper());
        }

        #endregion

        /// <summary>
        /// Invokes the static constructor of this type. Only used because of
        /// CustomAttributes. Do not call this if not required by CustomAttributes.
        /// </summary>
        public static void EnsureInit()
        {
        }
    }
}
