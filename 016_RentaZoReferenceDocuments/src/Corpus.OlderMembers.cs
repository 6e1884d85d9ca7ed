using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// The older form of the properties update that CorpusManagerBase.ModifyLocal
	/// calls with the registry's CorpusInfo (the older Corpus.Properties was settable). It hands on to
	/// UpdateProperties(CorpusProperties), which keeps the guid, data version, engine and languages.
	/// </summary>
	public sealed partial class Corpus
	{
		public void UpdateProperties(CorpusInfo info)
		{
			// only the editable fields count: UpdateProperties keeps the rest from the corpus
			UpdateProperties(new CorpusProperties { Name = info.Name, Description = info.Description, ReadOnly = info.ReadOnly,
				Project = info.Project, Client = info.Client, Domain = info.Domain, Subject = info.Subject });
		}

		/// <summary>
		/// Written from 237's ServerCorpusManager.RemoveDocuments (it asks before removing):
		/// whether any of the documents is open in edit mode, the test RemoveDocuments(RefDocInfo[]) makes itself.
		/// </summary>
		public bool IsAnyOpenForEditing(RefDocInfo[] rdis)
		{
			using (this.threadGuard.GetActivityScope())
			{
				foreach (RefDocInfo rdi in rdis)
					if (this.documentLockingTable.IsLocked(getStorageDocumentId(rdi.CorpusId)))
						return true;
				return false;
			}
		}
	}
}
