using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Remoting;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;

namespace RentaZo.ReferenceDocuments.Transport
{
	// In no part: the list of a whole server corpus that the job's whole-corpus constructor exports; it asked the older
	// ClientCorpusManager's corpus proxy (016, out), and asks the corpus's server here, as that proxy did.
	public partial class ExportRemoteReferenceDocsJob
	{
		private static List<RefDocInfo> listServerDocuments(CorpusInfo corpusInfo)
		{
			IServerCorpusManager serverCorpusManager = (IServerCorpusManager)RemotingClientHelper.Instance.GetObject(typeof(IServerCorpusManager), corpusInfo.ServerURL, "ServerCorpusManager");
			return new ByteBuffer(serverCorpusManager.ListDocuments(corpusInfo.Guid, null)).CreateAndCompactLoadArray(false, b => new RefDocInfo(b)).ToList();
		}
	}
}
