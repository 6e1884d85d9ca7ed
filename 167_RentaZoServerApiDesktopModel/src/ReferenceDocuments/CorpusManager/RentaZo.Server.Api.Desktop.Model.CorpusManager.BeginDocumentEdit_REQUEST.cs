using System;
using System.ComponentModel;
using ProtoBuf;

#nullable enable

namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	[ProtoContract]
	[Serializable]
	public partial record BeginDocumentEdit_REQUEST(
		[property: ProtoMember(1), Description("The guid of the corpus."/*tooltip for corpusGuid*/)] System.Guid corpusGuid/*tag=1, The guid of the corpus. */,
		[property: ProtoMember(2), Description("The guid of the document."/*tooltip for documentGuid*/)] System.Guid documentGuid/*tag=2, The guid of the document. */,
		[property: ProtoMember(3), Description("Date time of the last modified corpus. Used to check whether the corpus has been modified meanwhile, while the user is editing. 'DateTime.Now.ToUniversalTime()' format."/*tooltip for docLastModifiedUTC*/)] System.DateTime docLastModifiedUTC/*tag=3, Date time of the last modified corpus. Used to check whether the corpus has been modified meanwhile, while the user is editing.&#xA;'DateTime.Now.ToUniversalTime()' format. */
	)
	{
		/// <summary>
		/// Parameterless constructor for deserialization. The ids default to Guid.Empty and
		/// docLastModifiedUTC to DateTime.MinValue with an unspecified Kind, so a missing timestamp
		/// cannot be told apart from that minimum value.
		/// </summary>
		public BeginDocumentEdit_REQUEST() : this(default, default, default)
		{
		}
	}
}
