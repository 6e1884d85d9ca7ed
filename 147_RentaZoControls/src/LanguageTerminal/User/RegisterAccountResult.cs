/*
 * Registration outcome; passing null, as registerAccountCore does, makes IsSuccess true.
 */
using System;
namespace RentaZo.Controls.LanguageTerminal.User
{
	public class RegisterAccountResult
	{
		public readonly Exception Exception;

		public RegisterAccountResult( Exception e )
		{
			Exception = e;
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
