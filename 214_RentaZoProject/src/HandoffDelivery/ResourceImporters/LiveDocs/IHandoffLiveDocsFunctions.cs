/*
 * Collects the LiveDocs operations a handoff import calls: creating or updating a local corpus,
 * finding a free name, reading corpus info, filling a corpus from package data, and registering a
 * remote corpus restricted to one project.
 */
using System;
using System.IO;
using RentaZo.Common.Job;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs
{
	//Wraps up all the 3rd party internals needed to handle LiveDocs resources.
	public interface IHandoffLiveDocsFunctions
	{
		Guid CreateLocalLiveDocs(CorpusInfo corpusInfo);
		string FindUniqueLiveDocsName(string originalName);
		CorpusInfo GetLiveDocsInfo(Guid liveDocsGuid);

		/// <summary>
		/// Binary and zip data come through a stream factory that the callee opens; directory data
		/// comes as a path.
		/// </summary>
		void ImportFromBinaryFile(IJob parentJob, Func<Stream> openDataStream, Guid liveDocsGuid);
		void ImportFromZipFile(IJob parentJob, Func<Stream> openDataStream, Guid liveDocsGuid);
		void ImportFromDirectory(IJob parentJob, string path, Guid liveDocsGuid);

		void UpdateLocalLiveDocs(CorpusInfo corpusInfo);

		CorpusInfo PrepareAndRegisterRemoteLiveDocs(CorpusInfo corpusInfo, Guid restrictedToProjectGuid);
		void EnsureLiveDocsRootFolderExists(string rootFolder);
	}
}
