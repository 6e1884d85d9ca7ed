/*
 * Data holders for confirming an account: a parameter object carrying the confirmation code and
 * e-mail, and a result object that records either an exception or an invalid-code flag and derives
 * success from both.
 */
using System;

namespace RentaZo.Controls.LanguageTerminal.User
{
	#region Result classes
	/// <summary>
	/// Each constructor sets only one of the two fields; the other keeps its default of null or
	/// false.
	/// </summary>
	public class ConfirmAccountResult
	{
		public readonly Exception Exception;
		public readonly bool InvalidConfirmationCode = false;

		public ConfirmAccountResult( Exception e )
		{
			this.Exception = e;
		}

		public ConfirmAccountResult( bool invalidConfirmationCode )
		{
			this.InvalidConfirmationCode = invalidConfirmationCode;
		}

		/// <summary>
		/// new ConfirmAccountResult(false) is a success, while (true) or any non-null exception is
		/// a failure. Passing a null exception also counts as success.
		/// </summary>
		public bool IsSuccess
		{
			get { return this.Exception == null && !this.InvalidConfirmationCode; }
		}
	}
	#endregion

	#region Params classes
	/// <summary>
	/// Both values are readonly and fixed at construction.
	/// </summary>
	internal class ConfirmAccountParams
	{
		public readonly string ConfirmationCode;
		public readonly string EMail;

		public ConfirmAccountParams( string confirmationCode, string email )
		{
			this.ConfirmationCode = confirmationCode;
			this.EMail = email;
		}
	}
	#endregion
}
