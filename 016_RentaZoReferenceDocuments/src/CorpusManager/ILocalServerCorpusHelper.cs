/*
 * Declares the corpus operations of a local server helper, each taking a CorpusInfo: filtered and
 * pinned listing, create, register and unregister, update, modify, delete, opening a CorpusProxy
 * with a user name provider, and exclusive acquire and release.
 */
using System.Collections.Generic;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.ReferenceDocuments.CorpusManager
{
	public interface ILocalServerCorpusHelper
	{
		List<CorpusInfo> GetLocalList(CorpusInfo filter);
		List<CorpusInfo> GetPinnedCorpusInfos(CorpusInfo filter);
		CorpusInfo CreateCorpus(CorpusInfo ci);
		bool RegisterCorpus(CorpusInfo ci);
		bool UnregisterCorpus(CorpusInfo ci);
		CorpusInfo UpdateCorpusInfo(CorpusInfo ci);
		bool ModifyCorpus(CorpusInfo ci);
		void DeleteCorpus(CorpusInfo ci);
		CorpusProxy GetCorpus(CorpusInfo ci, IUserNameProvider userNameProvider);
		void GetCorpusExclusive(CorpusInfo corpusInfo);
		void ReleaseCorpusExclusive(CorpusInfo corpusInfo);
	}
}
