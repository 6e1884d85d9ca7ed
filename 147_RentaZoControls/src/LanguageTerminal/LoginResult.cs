/*
 * Login outcome holding either the user's full name on success or the exception on failure; each
 * constructor rejects empty input, so exactly one of the two is set.
 */
using System;

namespace RentaZo.Controls.LanguageTerminal
{
    public class LoginResult
    {
        public readonly string UserFullName;
        public readonly Exception Exception;

        public LoginResult(string fullName)
        {
            // An empty name also throws ArgumentNullException, not ArgumentException.
            if (String.IsNullOrEmpty(fullName))
            {
                throw new ArgumentNullException("fullName");
            }
            UserFullName = fullName;
        }

        public LoginResult(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            Exception = exception;
        }

        public bool IsSuccess
        {
            get { return Exception == null; }
        }
    }
}
