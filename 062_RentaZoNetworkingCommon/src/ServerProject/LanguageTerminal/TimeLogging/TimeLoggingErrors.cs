/*
 * String keys for time logging outcomes, each constant's value spelled exactly like its name.
 * Three keys mean success. The rest are failures whose prefixes say where the problem was found:
 * the server, or LT. IsError treats every string other than the three success keys as an error, so
 * a new success-like key also needs adding to IsError.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public static class TimeLoggingErrors
	{
		public const string Success = "Success";
		public const string PartialSuccess = "PartialSuccess";
		public const string PseudoSuccess = "PseudoSuccess";

		/// <summary>
		/// Keys from here on are failures. The ServerSays and Server prefixes mark conditions found
		/// on the server side, and the LTSays and LT prefixes further down mark conditions found on
		/// the LT side.
		/// </summary>
		public const string ServerSaysProjectDoesNotExist = "ServerSaysProjectDoesNotExist";
		public const string ServerSaysProjectNotLaunched = "ServerSaysProjectNotLaunched";
		public const string ServerSaysProjectIsNotLTConnected = "ServerSaysProjectIsNotLTConnected";

		public const string ServerSaysLTProjectStatusIsInvalidBecauseClosed = "ServerSaysLTProjectStatusIsInvalidBecauseClosed";
		public const string ServerSaysLTProjectStatusIsInvalidBecauseCancelled = "ServerSaysLTProjectStatusIsInvalidBecauseCancelled";
		public const string ServerSaysLTProjectStatusIsInvalidBecauseDeleted = "ServerSaysLTProjectStatusIsInvalidBecauseDeleted";

		public const string ServerSaysTimeLoggingIsNotAllowed = "ServerSaysTimeLoggingIsNotAllowed";

		public const string ServerSaysThereIsNoSession = "ServerSaysThereIsNoSession";
		public const string ServerIsNotLTConnected = "ServerIsNotLTConnected";
		public const string ServerSaysLoggingIsOnlyForInHouseVendors = "ServerSaysLoggingIsOnlyForInHouseVendors";
		public const string ServerCantCommunicateWithLT = "ServerCantCommunicateWithLT";

		public const string LTSaysProjectStateIsInvalidBecauseClosed = "LTSaysProjectStateIsInvalidBecauseClosed";
		public const string LTSaysProjectStateIsInvalidBecauseCancelled = "LTSaysProjectStateIsInvalidBecauseCancelled";
		public const string LTSaysProjectStateIsInvalidBecauseDeleted = "LTSaysProjectStateIsInvalidBecauseDeleted";
		public const string LTSaysProjectStateIsInvalidBecauseAlreadyStarted = "LTSaysProjectStateIsInvalidBecauseAlreadyStarted";
		public const string LTSaysProjectStateIsInvalidBecauseElse = "LTSaysProjectStateIsInvalidBecauseElse";
		public const string LTCannotFindProject = "LTCannotFindProject";
		public const string LTSaysOperationIsDeprecated = "LTSaysOperationIsDeprecated";
		public const string LTSaysUserDoesNotExist = "LTSaysUserDoesNotExist";

		/// <summary>
		/// Uses ordinary string inequality, which is ordinal and case-sensitive, so null and any
		/// unknown text count as errors. For example, IsError("PartialSuccess") returns false,
		/// while IsError("success") returns true because the case differs.
		/// </summary>
		public static bool IsError(string key)
		{
			return key != Success && key != PartialSuccess && key != PseudoSuccess;
		}
	}
}
