using Belikov.GenuineChannels.GenuineExceptions;

using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Remoting;
using RentaZo.DocConverterConfiguration;
using RentaZo.Networking.Common.ServerDocument;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Security;
using RentaZo.Translation;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
// Built in 120 by path: the older names pointed at the current ones there.
using IServerDocumentManager = RentaZo.Networking.Common.ServerDocument.IServerDocumentManager;
using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
using InfoState = RentaZo.Networking.Common.InfoState;

namespace RentaZo.Networking.Client.ServerProject
{
	[Serializable]
	public class ServerProjectDocOperations
	{
		public delegate void ServerProjectChangeExportPathDelegate(BindingList<IExportableDocumentInfo> documents, IProjectInfo projectInfo);
		public delegate void ServerProjectSetExportPathDelegate(IProjectInfo projectInfo);
		public delegate void ServerProjectImportFolderStructureDelegate(ExportPathRule projectFolderExportPathRule, out SortableBindingList<ImportableFile> importableFiles, out ExportPathRule selectedExportPathRule, out string selectedFolder, out bool cancelled);
		public delegate void ServerProjectStatisticsDelegate(Form ownerForm, ServerProjectDetailedInfo spdi, List<ServerProjectTranslationDocInfo> documents, string serverAddress);
		public delegate void ServerProjectExportDocumentsDelegate(Form ownerForm, ServerProjectTranslationDocInfoCollection documents, ServerProjectDetailedInfo spdi, ExportModeEnumSP exportMode, ExportPathModeSP exportPathMode);
		public delegate void ServerProjectImportDocumentDelegate(Form ownerForm, SPTranslationDocImportController.ImportModeEnumSP importMode, ServerProjectDetailedInfo projectDetailedInfo);

		private static ServerProjectDocOperations __instance = null;
		public static ServerProjectDocOperations Instance
		{
			get
			{
				if (ServerProjectDocOperations.__instance == null)
					ServerProjectDocOperations.__instance = new ServerProjectDocOperations();

				return ServerProjectDocOperations.__instance;
			}
		}

		private ServerProjectDocOperations()
		{
		}

		#region Events

		public event ServerProjectChangeExportPathDelegate ServerProjectChangeExportPath;
		public event ServerProjectSetExportPathDelegate ServerProjectSetExportPath;
		public event ServerProjectImportFolderStructureDelegate ServerProjectImportFolderStructure;

		public event ServerProjectStatisticsDelegate ServerProjectStatistics;
		public event ServerProjectExportDocumentsDelegate ServerProjectExportDocuments;
		public event ServerProjectImportDocumentDelegate ServerProjectImportDocument;

		#endregion
    	
		public void raiseServerProjectChangeExportPath(BindingList<IExportableDocumentInfo> documents, IProjectInfo projectInfo)
		{
			if (this.ServerProjectChangeExportPath != null)
				this.ServerProjectChangeExportPath(documents, projectInfo);
		}
		
		public void raiseServerProjectSetExportPath(IProjectInfo projectInfo)
		{
			if (this.ServerProjectSetExportPath != null)
				this.ServerProjectSetExportPath(projectInfo);
		}

		public void raiseServerProjectImportFolderStructure(ExportPathRule projectFolderExportPathRule, out SortableBindingList<ImportableFile> importableFiles, out ExportPathRule selectedExportPathRule, out string selectedFolder, out bool cancelled)
		{
			importableFiles = null;
			selectedExportPathRule = null;
			selectedFolder = null;
			cancelled = true;
			if (this.ServerProjectImportFolderStructure != null)
				this.ServerProjectImportFolderStructure(projectFolderExportPathRule, out importableFiles, out selectedExportPathRule, out selectedFolder, out cancelled );
		}

		public void raiseServerProjectStatistics(Form ownerForm, ServerProjectDetailedInfo spdi, List<ServerProjectTranslationDocInfo> documents, String serverAddress)
		{
			if (this.ServerProjectStatistics != null)
				this.ServerProjectStatistics(ownerForm, spdi, documents, serverAddress);

		}

		public void raiseServerProjectExportDocuments(Form ownerForm, ServerProjectTranslationDocInfoCollection documents, ServerProjectDetailedInfo spdi, ExportModeEnumSP exportMode, ExportPathModeSP exportPathMode)
		{
            if (this.ServerProjectExportDocuments != null)
                this.ServerProjectExportDocuments(ownerForm, documents, spdi, exportMode, exportPathMode);
		}

		public static List<TranslationDocInfo> GetDocumentInfosFromSPDocs(ServerProjectTranslationDocInfoCollection documents, String serverAddress, Guid serverProjectGuid, TranslationDocument[] clientVersionDocuments)
		{
			List<TranslationDocInfo> returnValue = new List<TranslationDocInfo>();
			IServerDocumentManager serverDocumentHandler = ((IServerDocumentManager) RemotingClientHelper.Instance.GetObject(typeof(IServerDocumentManager), serverAddress, "ServerDocumentManager"));
			for (int i = 0; i < documents.Count; i++)
			{
				ServerProjectTranslationDocInfo docInfo = documents[i];
				// The older states New and Loaded (a document the server holds, not loaded or loaded on the client; one the client
				// added was Added) are every state but New now (added on the client), as in 120's newer copy.
				if (docInfo.InfoState != InfoState.New)
				{
					// The older download by document name is 120's newer one by document guid (the contract has no by-name calls).
					TranslationDocData translationData = RentaZo.Project.ServerProjectDocOperations.DownloadTranslationDocData(serverDocumentHandler, serverAddress,
						serverProjectGuid, docInfo.DocumentGuid, docInfo.Name, docInfo.TargetLangCode, null);
					TranslationDocument document;
					if ((clientVersionDocuments == null) || (clientVersionDocuments[i] == null))
					{
						document = new TranslationDocument();
						document.Data = translationData;
					}
					else
					{
						document = clientVersionDocuments[i];
						// The server's rows, statuses and times taken over (the older Data.source/target/... assignments).
						clientVersionDocuments[i].ReplaceDataWithServerSideData(translationData);
					}
					document.Name = docInfo.Name;
					// The older record (CreateNew with a new guid, then its name, paths and row count set, and Valid) is made
					// at once from the current document info's parts (120's ServerProjectDocumentRecord).
					TranslationDocInfo transDocInfo = RentaZo.Project.ServerProjectDocumentRecord.Create(Guid.NewGuid(), docInfo, document.SegmentCount);
					transDocInfo.Document = document;
					returnValue.Add(transDocInfo);
				}
			}
			return returnValue;
		}

		public void raiseServerProjectImportDocument(Form ownerForm, SPTranslationDocImportController.ImportModeEnumSP importMode, ServerProjectDetailedInfo projectDetailedInfo)
		{
			if (this.ServerProjectImportDocument != null)
				this.ServerProjectImportDocument(ownerForm, importMode, projectDetailedInfo);
		}

#if SERVERPROJECTDOCOPERATIONS_REPEATS
		// The older copy of 120's RentaZo.Project.ServerProjectDocOperations.DownloadTranslationDocData (the same job, by document
		// name, for three older server versions; the current contract downloads by document guid only); the caller above uses 120's.
		public static TranslationDocData DownloadTranslationDocData(IServerDocumentManager serverDocManager, Guid projectId, String documentName, String serverUrl)
		{
			TranslationDocData translationData;
			if (ClientSessionManager.Instance.IsServerVersionMinimum(new RentaZoVersion(3, 2, 10), serverUrl))
			{
				using (RemotingInvocationContext invocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long))
				{
					long length;
					serverDocManager.BeginGetTranslationDocumentData(projectId, documentName, out length);
					MemoryStream data = new MemoryStream((int) length);
					int chunkLength = 0;
					int numberOfRetries = 3;
					long offset = 0;
					do
					{
						try
						{
							byte[] chunk;
							chunkLength = serverDocManager.GetTranslationDocumentDataChunk(16*1024, out chunk, offset);
							if (chunkLength > 0)
							{
								data.Write(chunk, 0, chunkLength);
								offset += chunkLength;
							}
							numberOfRetries = 3;
						}
						catch (ServerDidNotReply)
						{
							if (--numberOfRetries <= 0) throw;
							chunkLength = 1;
						}
					} while (chunkLength > 0);
					data.Seek(0, SeekOrigin.Begin);
					translationData = (TranslationDocData) SerializationHelper.DeserializeFromMemory(data);
				}
			}

			else if (ClientSessionManager.Instance.IsServerVersionMinimum(SPModificationController.onlineDocumentStorageV2, serverUrl))
			{
				RemotingInvocationContext invocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long);
				try
				{
					long length;
					serverDocManager.BeginGetTranslationDocumentData(projectId, documentName, out length);
					MemoryStream data = new MemoryStream((int) length);
					for (; ; )
					{
						byte[] chunk;
						int chunkLength = serverDocManager.GetTranslationDocumentDataChunk(16*1024, out chunk);
						if (chunkLength <= 0) break;
						data.Write(chunk, 0, chunkLength);
					}
					data.Seek(0, SeekOrigin.Begin);
					translationData = (TranslationDocData) SerializationHelper.DeserializeFromMemory(data);
				}
				finally
				{
					invocationContext.Dispose();
				}
			}
			else
			{
				RemotingInvocationContext invocationContext = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.Long);
				try
				{
					translationData = serverDocManager.GetTranslationDocumentData(projectId, documentName);
				}
				finally
				{
					invocationContext.Dispose();
				}
			}
			return translationData;
		}
#endif

	}
}
