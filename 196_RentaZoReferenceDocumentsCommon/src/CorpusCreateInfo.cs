using Bridarix.Utils.Serialization;
using RentaZo.Common.ResFx.Heavy;

namespace RentaZo.ReferenceDocuments.Common
{
	/// <summary>
	/// Builds creation details for a corpus, passing an empty string as the fourth base argument.
	/// The second constructor copies them from an existing CorpusInfo.
	/// </summary>
	public class CorpusCreateInfo : HrCreateInfo
	{
		public CorpusCreateInfo(string directory, string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly)
			: base(directory, name, description, "", clientId, projectId, defaultDomain, defaultSubject, isReadOnly)
		{
		}

		public CorpusCreateInfo(CorpusInfo ci)
			: this(ci.FullPath, ci.Name, ci.Description, ci.Client, ci.Project, ci.Domain, ci.Subject, ci.ReadOnly)
		{
		}

		/// <summary>
		/// Always throws, so this info cannot be compact-saved.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf)
		{
			throw new System.NotSupportedException();
		}
	}
}
