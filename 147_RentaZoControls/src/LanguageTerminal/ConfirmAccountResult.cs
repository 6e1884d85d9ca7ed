/*
 * Outcome of an account confirmation, holding either an exception or a flag for a rejected code;
 * IsSuccess is true only when neither is set.
 */
using System;

namespace RentaZo.Controls.LanguageTerminal
{
    public class ConfirmAccountResult
    {
        public readonly Exception Exception;
        public readonly bool InvalidConfirmationCode;

        public ConfirmAccountResult(Exception e)
        {
            this.Exception = e;
        }

        /// <summary>
        /// Passing false here gives a result whose IsSuccess is true.
        /// </summary>
        public ConfirmAccountResult(bool invalidConfirmationCode)
        {
            this.InvalidConfirmationCode = invalidConfirmationCode;
        }

        public bool IsSuccess
        {
            get { return Exception == null && InvalidConfirmationCode == false; }
        }
    }
}
