/*
 * Login outcome in which exactly one of UserName or Exception is set, because each constructor
 * rejects null and the name constructor also rejects empty text.
 */
using System;
namespace RentaZo.Controls.LanguageTerminal.User
{
	public class LoginResult
	{
		public readonly string UserName;
		public readonly Exception Exception;

		public LoginResult( string userName )
		{
			if ( string.IsNullOrEmpty( userName ) ) throw new ArgumentNullException( "userName" );
			UserName = userName;
		}

		public LoginResult( Exception exception )
		{
			if ( exception == null ) throw new ArgumentNullException( "exception" );
			Exception = exception;
		}

		public bool IsSuccess
		{
			get
			{
				return Exception == null;
			}
		}
	}
}
