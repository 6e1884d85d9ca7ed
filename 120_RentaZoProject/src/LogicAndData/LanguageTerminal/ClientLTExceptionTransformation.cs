using System;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.LanguageTerminal.Cas;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	/// <summary>
	/// The desktop client's reading of Language Terminal login failures (LTManager registers it with
	/// ExceptionHandlerHelper): a wrong user name or password, or no stored account, becomes a
	/// UserException whose message tells the user what to do, instead of a general failure text.
	/// Every other exception is left as it is (returned unchanged).
	/// </summary>
	internal class ClientLTExceptionTransformation : IExceptionTransformation
	{
		public Exception Transform(Exception exception)
		{
			if (exception is InvalidCredentialCasException)
			{
				return new UserException(RentaZoResourceManager.Instance.GetString("LanguageTerminal.InvalidUserNameOrPassword"), exception);
			}

			if (exception is NoLTCredentialAvailableException)
			{
				return new UserException(RentaZoResourceManager.Instance.GetString("LanguageTerminal.NoAccount.Message"), exception);
			}

			return exception;
		}
	}
}
