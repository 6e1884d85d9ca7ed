/*
 * Registration outcome carrying only an optional exception; a null exception, even one passed
 * explicitly, makes IsSuccess true.
 */
using System;

namespace RentaZo.Controls.LanguageTerminal
{
    public class RegisterAccountResult
    {
        public readonly Exception Exception;

        public RegisterAccountResult(Exception e)
        {
            this.Exception = e;
        }

        public bool IsSuccess
        {
            get { return Exception == null; }
        }
    }
}
