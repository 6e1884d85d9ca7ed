using System;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Older members of the termbase model that the server's termbase manager (237's ServerTermbaseManager, in no part of the
	/// first commit) calls; written from those calls.
	/// </summary>
	public partial class TBGlobalInfo
	{
		/// <summary>A new, empty termbase info (the server fills in a stand-in for a registered termbase it cannot find).</summary>
		public static TBGlobalInfo GetNewTBGlobalInfo()
		{
			return new TBGlobalInfo();
		}
	}

	public partial class TBInfo
	{
		/// <summary>The termbase's meta definitions, when the server sends them with its info (GetTBInfo).</summary>
		[OptionalField]
		public TBMetaDefinitionData MetaDefinitions;

		/// <summary>The termbase-level meta values, when the server sends them with its info (GetTBInfo).</summary>
		[OptionalField]
		public TBMetaData TBLevelMetaData;

		public TBInfo(TBGlobalInfo info, TBMetaDefinitionData metaDefinitions, TBMetaData tbLevelMetaData)
			: this(info)
		{
			MetaDefinitions = metaDefinitions;
			TBLevelMetaData = tbLevelMetaData;
		}
	}

	public partial class TBProjectInfo
	{
		/// <summary>The older form without a target language (the server's registered termbases serve every language).</summary>
		public static TBProjectInfo CreateNewBasedOnGlobalInfo(string username, string passwordHash, TBGlobalInfo tbGlobalInfo)
		{
			return CreateNewBasedOnGlobalInfo(username, passwordHash, tbGlobalInfo, null);
		}
	}

	/// <summary>
	/// An entry as a client of a given version reads it (the server converts what it sends). The current entry model is the one
	/// every client the server still serves reads (older clients are refused before), so the entry goes as it is.
	/// </summary>
	public static class TBEntryVersionExtensions
	{
		public static TBEntry ConvertToVersion(this TBEntry entry, RentaZoVersion clientVersion)
		{
			return entry;
		}
	}

	/// <summary>
	/// An operation that a qTerm termbase does not allow (the server's termbase lookup throws it to clients that query a qTerm
	/// termbase without a filter). Written from that call: a user exception with a message id and its arguments.
	/// </summary>
	[Serializable]
	public class QTermInvalidOperationException : UserException
	{
		public QTermInvalidOperationException(ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
		}

		protected QTermInvalidOperationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
