/*
 * Runs service operations behind a licence-edition gate and turns their outcome into a RetVal, and
 * converts untyped object arrays from scripting callers into typed arrays. Both ExecRetValWrap
 * overloads first ask ActivationHandler for the strongest RentaZoClient edition, then run the
 * delegate inside try/catch. On success they set Success, and on failure they copy the exception
 * message and stack trace into the RetVal instead of rethrowing. The edition check sits before the
 * try, so a missing or too-low edition throws InvalidOperationException to the caller and never
 * becomes a failed RetVal.
 */
using System;
using System.Linq;
using RentaZo.Common;
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.ClientService.Implementation;

namespace RentaZo.ClientService.Implementation
{
    internal static class Helper
    {

        /// <summary>
        /// Overload for delegates without a result, so ResultData stays at whatever the new RetVal
        /// holds by default.
        /// </summary>
        internal static RetVal ExecRetValWrap(Action action)
        {
            // Get most-powerful active license (to make sure there is one)
            // And check if license-level is enough
            var edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));
            // A null edition means no active licence was found, and any edition ranked below
            // ProPlus is also rejected.
            if (edition == null || edition.EditionType < global::RentaZo.Activator.Common.Edition.EditionTypes.ProPlus) throw new InvalidOperationException("The current edition of rentaZo does not support access to the RentaZo.ClientService API.");

            RetVal retVal = new RetVal();
            try
            {
                action();
                retVal.Success = true;
            }
            catch (Exception ex)
            {
                retVal.Success = false;
                retVal.ShortErrorMessage = ex.Message;
                // Only the stack trace of the caught exception is kept, so details of inner
                // exceptions are not carried into the RetVal.
                retVal.LongErrorMessage = ex.StackTrace;
            }
            return retVal;
        }

        /// <summary>
        /// Overload for delegates that return a value, which is stored in ResultData. When a
        /// lambda's body yields a value, the compiler picks this overload over the Action one.
        /// </summary>
        internal static RetVal ExecRetValWrap(Func<object> action)
        {
            // Get most-powerful active license (to make sure there is one)
            // And check if license-level is enough
            var edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.RentaZoClient));
            if (edition == null || edition.EditionType < global::RentaZo.Activator.Common.Edition.EditionTypes.ProPlus) throw new InvalidOperationException("The current edition of rentaZo does not support access to the RentaZo.ClientService API.");

            RetVal retVal = new RetVal();
            try
            {
                retVal.ResultData = action();
                retVal.Success = true;
            }
            catch (Exception ex)
            {
                retVal.Success = false;
                retVal.ShortErrorMessage = ex.Message;
                retVal.LongErrorMessage = ex.StackTrace;
            }
            return retVal;
        }

        #region Helper methods

        /// <summary>
        /// Checks run in a fixed order: null array, then null elements, then element types, and
        /// only then the cast. An empty array passes every check and yields an empty T[]. For
        /// example, { "a", 1 } with T = string fails the type check with ArgumentException naming
        /// paramName.
        /// </summary>
        internal static T[] ConvertArrayToType<T>(this object[] param, string paramName, bool allowNullArray = false)
        {
            if (param == null)
            {
                if (allowNullArray) return null;
                else throw new ArgumentNullException(paramName);
            }
            if (param.Any(x => x == null))
            {
                throw new ArgumentException(string.Format("Null value in array for parameter {0}.", paramName));
            }
            if (param.Any(x => !(x is T)))
            {
                throw new ArgumentException(string.Format("Invalid type in array for parameter {0}.", paramName));
            }
            return param.Cast<T>().ToArray();
        }
        #endregion
    }
}
