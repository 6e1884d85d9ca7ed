/*
 * Gathers reimport settings for the documents of a server project. Callers first register each
 * document match by its multi-doc group id, then call Prepare once. Prepare asks the server for
 * the stored configs of all registered groups and turns each one into import metadata. Afterwards,
 * lookups by group id return that metadata or its converter configuration. With nothing
 * registered, or a server older than 7.5.60, no request is made and every registered entry stays
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Utils;
using RentaZo.Controls;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Common;
using RentaZo.Security;
using ProtoBuf;

namespace RentaZo.Project.ImportExport
{
	internal class ServerProjectDocReimportConfigProvider : IReimportConfigProvider
	{
		private readonly ServerProjectDocument projectDoc;
		/// <summary>
		/// Keyed by multi-doc group id; a null value means the group was registered but no metadata
		/// came back from the server.
		/// </summary>
		private readonly Dictionary<Guid, ImportMetaData> metadata = new Dictionary<Guid, ImportMetaData>();
		private bool prepareCalled;

		public ServerProjectDocReimportConfigProvider(ServerProjectDocument serverProjectDocument)
		{
			projectDoc = serverProjectDocument;
		}

		public static ServerProjectDocReimportConfigProvider Create(ServerProjectDocument serverProjectDocument)
		{
			return new ServerProjectDocReimportConfigProvider(serverProjectDocument);
		}

		public ImportMetaData GetImportMetaData(DocumentMatchForReimport documentMatchForReimport)
		{
			if (!prepareCalled)
				throw new InvalidOperationException("Prepare has not been called.");

			// TryGetValue succeeds for a registered group even when its value is null, so only
			// unregistered ids throw here.
			if (!metadata.TryGetValue(documentMatchForReimport.MultiDocGroupId, out var importMetaData))
				throw new ApplicationException("Cannot find reimport metadata.");

			return importMetaData;
		}

		public DocumentConverterConfigurationBase GetFilterConfig(DocumentMatchForReimport documentMatchForReimport)
		{
			if (!prepareCalled)
				throw new InvalidOperationException("Prepare has not been called.");

			if (!metadata.TryGetValue(documentMatchForReimport.MultiDocGroupId, out var importMetaData))
				throw new ApplicationException("Cannot find reimport metadata.");

			// Returns null when the group was registered but the server supplied no import
			// metadata.
			return importMetaData?.CorrespondingConfiguration;
		}

		public void RegisterMe(DocumentMatchForReimport documentMatchForReimport)
		{
			if (prepareCalled)
				throw new InvalidOperationException("Prepare has already been called.");

			// Registering the same group id twice just resets it to null, so duplicates collapse
			// into one server lookup.
			metadata[documentMatchForReimport.MultiDocGroupId] = null;
		}

		public void Prepare()
		{
			if (metadata.Any() && ClientSessionManager.Instance.IsServerVersionMinimum(7, 5, 60, 
				 projectDoc.ServerURLForServerProject))
			{
				// Each group id is paired with the guid of the first project document in that
				// group; First throws if the project has no such document.
				var documentGuidsByMultiDocGroupId = metadata.Keys.ToDictionary(multiDocGroupId => multiDocGroupId, multiDocGroupId =>
					projectDoc.ServerProjectDetailedInfo.Documents.First(di =>
						di.DocumentInfo.StaticInfo.MultiDocGroupId == multiDocGroupId).DocumentGuid);

				var serverProject = RemotingObjectFactory.GetServerProjectManager(projectDoc.ServerURLForServerProject);

				var serverResult = serverProject.GetDocumentConfig(projectDoc.ServerProjectGuid, documentGuidsByMultiDocGroupId.Values.ToArray());

				// When the response carries no result yet, the server has started a job, and the
				// result is fetched once that job finishes.
				if (!serverResult.TaskReadyContainsResult)
					serverResult = waitForServerJobGetData(serverResult);

				foreach (var multiDocGroupId in metadata.Keys.ToList())
				{
					var docGuid = documentGuidsByMultiDocGroupId[multiDocGroupId];
					// Throws if the server sent no config for this document guid.
					var config = serverResult.Configs.First(d => d.DocumentGuid == docGuid);

					// Configs without import metadata leave the entry null, which later lookups
					// return as is.
					if (config.HasImportMetadata)
						metadata[multiDocGroupId] = createImportMetaData(config, projectDoc.ServerURLForServerProject);
				}
			}

			prepareCalled = true;
		}

		private GetDocumentConfigResponse waitForServerJobGetData(GetDocumentConfigResponse serverResult)
		{
			// The file format depends on the server version: newer servers send a protobuf DTO
			// that is converted back, while older ones send a binary-serialized response.
			var deserialize = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_3, 
				projectDoc.ServerURLForServerProject)
				? new Func<string, GetDocumentConfigResponse>(tempFile =>
				{
					using (var stream = new FileStream(tempFile, FileMode.Open))
					{
						return Serializer.Deserialize<GetDocumentConfigResponseDto>(stream).ToGetDocumentConfigResponse();
					}
				})
				: new Func<string, GetDocumentConfigResponse>(tempFile => (GetDocumentConfigResponse)SerializationHelper.DeserializeBinary(typeof(GetDocumentConfigResponse), tempFile));

			return Controls.Job.ServerJobExecuter.ExecuteAndDownloadFile(serverResult.JobID.Value, projectDoc.ServerURLForServerProject, false, deserialize);
		}

		private static ImportMetaData createImportMetaData(DocumentConfigForReimport config, string serverUrl)
		{
			ImportMetaData reimportConfig;
			// Stored configs also carry a resource guid, and reading its Value throws if it is
			// missing; an unknown config type throws.
			switch (config.ConfigType)
			{
				case FilterConfigType.Custom:
					reimportConfig = new ImportMetaData(MetaDataType.Custom, config.ConfigName, serverUrl);
					break;
				case FilterConfigType.Default:
					reimportConfig = new ImportMetaData(MetaDataType.Default, config.ConfigName, serverUrl);
					break;
				case FilterConfigType.Stored:
					reimportConfig = new ImportMetaData(config.FilterConfigResouceGuid.Value, config.ConfigName, "", serverUrl);
					break;
				default:
					throw new NotImplementedException("FilterConfigType not implemented");
			}

			// The converter configuration is attached only when both a filter name and config
			// bytes are present; otherwise it stays unset.
			if (!string.IsNullOrEmpty(config.FilterName) && config.DocConverterConfig != null)
			{
				reimportConfig.CorrespondingConfiguration = getFilterConfigFromBytes(config.DocConverterConfig, config.FilterName);
			}

			return reimportConfig;
		}

		private static DocumentConverterConfigurationBase getFilterConfigFromBytes(byte[] configDataBytes, string filterName)
		{
			string xmltext = null;
			// The bytes are decoded as text by StreamReader, which uses UTF-8 unless a byte order
			// mark says otherwise, and the XML is parsed by the factory for the named filter.
			using (var ms = new System.IO.MemoryStream(configDataBytes))
			using (var sr = new System.IO.StreamReader(ms))
			{
				xmltext = sr.ReadToEnd();
			}
			if(xmltext != null)
				return DocumentConverterFactory.GetConverterConfigFromXmlText(xmltext, filterName);
			return null;
		}
	}
}
