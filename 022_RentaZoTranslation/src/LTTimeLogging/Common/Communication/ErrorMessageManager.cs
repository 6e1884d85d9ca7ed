/*
 * Maps the Result key of a failed upload to user-facing text from RentaZoResourceManager. A listed
 * key resolves to "TimeLogging.Error.General." followed by the key itself. Any other error key
 * falls back to the general unknown-error text.
 */
using System;
using System.Windows;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.Controls;

namespace RentaZo.Translation.LTTimeLogging.Common.Communication
{
	internal static class ErrorMessageManager
	{
		public static string GetErrorMessage(string key)
		{
			// A key that TimeLoggingErrors.IsError rejects raises InvalidOperationException
			// instead of returning text, so callers must deal with success before calling.
			if (TimeLoggingErrors.IsError(key) == false) { throw new InvalidOperationException("You cannot get error message for a key that represents success " + key); }

			switch (key)
			{
				case "LTSaysProjectStateIsInvalidBecauseClosed":
				case "ServerSaysLoggingIsOnlyForInHouseVendors":
				case "LTSaysProjectStateIsInvalidBecauseCancelled":
				case "LTSaysProjectStateIsInvalidBecauseDeleted":
				case "LTSaysProjectStateIsInvalidBecauseAlreadyStarted":
				case "ServerSaysLTProjectStatusIsInvalidBecauseDeleted":
				case "LTSaysProjectStateIsInvalidBecauseElse":
				case "LTCannotFindProject":
				case "LTSaysUserDoesNotExist":
				case "ServerIsNotLTConnected":
				case "LTSaysOperationIsDeprecated":
				case "ServerCantCommunicateWithLT":
				case "ServerSaysProjectDoesNotExist":
				case "ServerSaysProjectNotLaunched":
				case "ServerSaysProjectIsNotLTConnected":
				case "ServerSaysTimeLoggingIsNotAllowed":
				case "ServerSaysLTProjectStatusIsInvalidBecauseClosed":
				case "ServerSaysLTProjectStatusIsInvalidBecauseCancelled":
				case "ServerSaysThereIsNoSession":
					// For example, "ServerSaysThereIsNoSession" looks up
					// "TimeLogging.Error.General.ServerSaysThereIsNoSession". A key left out of
					// this list gets the unknown text even if a resource exists for it.
					return RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.General." + key);

				default:
					return RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.General.Unknown");
			}
		}
	}
}
