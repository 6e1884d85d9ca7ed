/*
 * Data-contract results for a termbase morpho search: each hit names the term, entry and termbase
 * it came from, and TermBaseInfo pairs a termbase name with its Guid.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common.Annotations;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
	/// <summary>
	/// Termbase morpho search result.
	/// </summary>
	[DataContract]
	public class SearchResultTerm
	{
		[DataMember]
		[NotNull]
		public string Text { get; set; }
		[DataMember]
		public int TermId { get; set; }
		[DataMember]
		public int EntryId { get; set; }
		[DataMember]
		public Guid TbGuid { get; set; }
		[DataMember]
		[NotNull]
		public string TbName { get; set; }
		[DataMember]
		public int PrettyPrintIdx { get; set; }

		public SearchResultTerm([NotNull] string text, int termId, int entryId, Guid tbGuid, [NotNull] string tbName)
		{
			Text = text;
			TermId = termId;
			EntryId = entryId;
			TbGuid = tbGuid;
			TbName = tbName;
			// Minus one stands until an index is assigned; deserialization does not run this
			// constructor, so a received instance takes its value from the stream.
			PrettyPrintIdx = -1;
		}
	}

	[DataContract]
	public class TermBaseInfo
	{
		[DataMember]
		[NotNull]
		public string Name { get; set; }
		[DataMember]
		public Guid Guid { get; set; }

		public TermBaseInfo() { }

		public TermBaseInfo([NotNull] string name, Guid guid)
		{
			Name = name;
			Guid = guid;
		}
	}
}
