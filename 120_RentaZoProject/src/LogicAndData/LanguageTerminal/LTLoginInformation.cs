/*
 * Immutable parameter and result objects for the Language Terminal login, account registration and
 * account confirmation steps; each result reports success through IsSuccess.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    internal class LoginParams
    {
        public readonly string EMailAddress;
        public readonly string Password;

        public LoginParams(string emailAddress, string password)
        {
            this.EMailAddress = emailAddress;
            this.Password = password;
        }
    }

    /// <summary>
    /// Exactly one of UserFullName and Exception is set, depending on the constructor used; both
    /// constructors reject empty input, so a result can never be a success with no name.
    /// </summary>
    internal class LoginResult
    {
        public readonly string UserFullName;

        public readonly Exception Exception;

        public LoginResult(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                throw new ArgumentNullException("fullName");

            this.UserFullName = fullName;
        }

        public LoginResult(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            this.Exception = exception;
        }

        /// <summary>
        /// A failed result is one that holds an exception, so IsSuccess is true only for results
        /// made with a user name.
        /// </summary>
        public bool IsSuccess
        {
            get { return this.Exception == null; }
        }
    }

    #region Register account

    internal class RegisterAccountParams
    {
        public readonly string UserName;
        public readonly string EMailAddress;
        public readonly string Password;
        public readonly string FirstName;
        public readonly string LastName;        

        public RegisterAccountParams(string userName, string emailAddress, string password, string firstName, string lastName)
        {
            this.UserName = userName;
            this.EMailAddress = emailAddress;
            this.Password = password;
            this.FirstName = firstName;
            this.LastName = lastName;
        }        
    }

    internal class RegisterAccountResult
    {
        public readonly Exception Exception;

        /// <summary>
        /// Passing null means the registration succeeded.
        /// </summary>
        public RegisterAccountResult(Exception e)
        {
            this.Exception = e;
        }

        public bool IsSuccess
        {
            get { return this.Exception == null; }
        }
    }

    #endregion Register account

    #region Confirmation

    internal class ConfirmAccountParams
    {
        public readonly string ConfirmationCode;

        public readonly string EMail;

        public ConfirmAccountParams(string confirmationCode, string email)
        {
            this.ConfirmationCode = confirmationCode;
            this.EMail = email;
        }
    }

    /// <summary>
    /// Failure can be an exception or a rejected code. new ConfirmAccountResult(true) fails. new
    /// ConfirmAccountResult(false) and new ConfirmAccountResult(null) both succeed.
    /// </summary>
    internal class ConfirmAccountResult
    {
        public readonly Exception Exception;

        public readonly bool InvalidConfirmationCode;

        public ConfirmAccountResult(Exception e)
        {
            this.Exception = e;
        }

        public ConfirmAccountResult(bool invalidConfirmationCode)
        {
            this.InvalidConfirmationCode = invalidConfirmationCode;
        }

        public bool IsSuccess
        {
            get { return this.Exception == null && !this.InvalidConfirmationCode; }
        }
    }

    #endregion Confirmation
}
