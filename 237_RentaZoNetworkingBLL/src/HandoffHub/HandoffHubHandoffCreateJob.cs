/*
 * Builds handoff packages for handoff-hub server projects by overriding steps of the base
 * HandoffCreateJob. createPackage records each new package on the server through HandoffHubDAL.
 * exportDocuments loads each assigned document's data from the server and writes it into the
 * package zip as bilingual XLIFF. exportTBs and exportTMs write an XML descriptor for each
 * assigned termbase or memory, plus its content as CSV or TMX when the project marks it as handled
 * locally. The server project details cached at construction decide how each item is treated,
 * while the base class's actionsPerUser supplies each user's assignments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using ICSharpCode.SharpZipLib.Zip;

using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Networking.BLL.Termbase;
using RentaZo.Networking.BLL.TranslationMemory;
using RentaZo.Networking.Common.HandoffHub;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common;
using RentaZo.Networking.DAL;
using RentaZo.Project;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
// The handoff package record is 214's (120's older copy in LogicAndData/HandoffDelivery is out as its repeat).
using HandoffPackageInfo = RentaZo.Project.HandoffDelivery.HandoffPackageInfo;
// The older document records, as 120's HandoffCreateJob names them: a project document's record is ProjectTranslationDocumentInfo.
using TranslationDocInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using DocumentInfo = RentaZo.Project.ProjectTranslationDocumentInfo;
using SerializationHelper = Bridarix.Utils.SerializationHelper;
// The older exporter of a memory into a writer: 169's older TMXExporter's (built in 136), nested there beside 136's current one.
using LocalTMXExporter = RentaZo.TranslationMemory.TMXExporter.LocalTMXExporter;


namespace RentaZo.Networking.BLL.HandoffHub
{
	public class HandoffHubHandoffCreateJob : HandoffCreateJob
	{
		/// <summary>
		/// The detailed server project info, taken from the document provider at construction and
		/// read by every override.
		/// </summary>
		ServerProjectDetailedInfo spdi;


		public HandoffHubHandoffCreateJob(ICreateHandoffDocumentProvider projectDoc)
		: base(null, projectDoc)
		{
			// The as-cast yields null for any other provider type, and dereferencing it then
			// throws, so this job requires a HandoffHubServerProjectDocument.
			spdi = (documentProvider as HandoffHubServerProjectDocument).ServerProjectDetailedInfo;
		}

		protected override HandoffPackageInfo createPackage(string user)
		{
			// The base builds the package first; the hub record then reuses its id, deadline,
			// master project, user name and role.
			HandoffPackageInfo packageInfo = base.createPackage(user);
		    // UserID comes from matching the package's user name against the project's users, and
		    // Single throws unless exactly one user has that name; Created uses local time.
		    HandoffHubDAL.NewHandoff(new HandoffOnServerInfo()
		                   {
		                       CheckedOut = false,
		                       Created = DateTime.Now,
		                       Deadline = packageInfo.Deadline,
		                       FileName = System.IO.Path.GetFileName(GetHandoffPackagePath(user)),
		                       Guid = packageInfo.Id,
		                       MasterProjectGuid = packageInfo.MasterProjectGuid,
		                       UserID = spdi.ServerProjectUsers.Where(userInfo => userInfo.UserName.Equals(packageInfo.UserName)).Single().UserSid.Guid,
		                       UserRole = packageInfo.HandoffRole
		                   });
		    return packageInfo;
		}

	    protected override void exportDocuments(ZipOutputStream packageZip, string user, HandoffPackageInfo packageInfo)
		{
			// The first pass builds a record for every server document that is assigned to this
			// user and is New or Updated; the second loop looks these records up by guid.
			var exportedDocument = new List<TranslationDocInfo>();

			int i;
			for (i = 0; i < spdi.ServerProjectTranslationDocs.Count; i++)
			{
			    ServerProjectTranslationDocInfo sptdi = spdi.ServerProjectTranslationDocs[i];
                if (actionsPerUser[user].DocumentsAssigned.Where(doc => doc.DocumentGuid.Equals(sptdi.DocumentGuid)).Count() >0)
			        if (sptdi.InfoState == InfoState.New || sptdi.InfoState == InfoState.Updated)
			        {
			            TranslationDocInfo o = TranslationDocInfo.CreateNew(sptdi.DocumentGuid);
                        o.Name = sptdi.Name;
                        o.documentLanguagePair = new LanguagePair(documentProvider.SourceLangCode, sptdi.TargetLangCode);

			            // The content comes from the server-side DAL, while the filter name is
			            // read from the local .mbd file named after the document, for example
			            // "Guide" gives <ProjectDirectory>\Guide.mbd.
			            TranslationDocData mddd = TranslationDocumentDAL.Load(documentProvider.ProjectGuid, sptdi.DocumentGuid);
                        o.Document = new TranslationDocument(sptdi.TargetLangCode);
                        o.Document.Data = mddd;
			            o.Document.Name = sptdi.Name;
			            o.ExportPath = sptdi.ExportPath;

			            string fileMbdPath = Path.Combine(documentProvider.ProjectDirectory, o.Name + ".mbd");
			            o.FilterName = BiLingImporter.ReadTranslationDocInfoFromMbd(File.OpenRead(fileMbdPath)).FilterName;
			            o.SourceFilePath = sptdi.OriginalPath;

			            o.AllSegmentCount = o.Document.FullRowCount;
			            o.Valid = true;

			            exportedDocument.Add(o);
			        }
			}
			// The Temp folder under the project directory holds the .mrd files handed to the XLIFF
			// exporter and is removed at the end.
			string tempDir = Path.Combine(documentProvider.ProjectDirectory, "Temp");

            foreach (HandoffDocumentInfoBase di in actionsPerUser[user].DocumentsAssigned)
		    {	
                // Each assigned document gets an entry such as "Translation Documents\Guide -
                // de.xlf", built from its name and language short name.
                packageZip.PutNextEntry(new ZipEntry(string.Format("Translation Documents\\{0} - {1}.xlf", di.DocumentName, di.LanguageShortName)));
		        DocumentInfo docInfo;
		        // The provider's translation or view record is used only for its guid and is then
		        // replaced by the first-pass record.
		        if (!di.DocumentIsView)
		        {
		            docInfo = documentProvider.TranslationInfos[di.DocumentGuid];
		        }
		        else
		        {
		            docInfo = documentProvider.ViewInfos[di.DocumentGuid];
		        }
                // Single throws unless exactly one first-pass record has this guid, so every
                // assigned document must have been New or Updated on the server.
                TranslationDocInfo documentInfo = exportedDocument.Where(trDoc => trDoc.DocumentGuid.Equals(docInfo.DocumentGuid)).Single();
                docInfo = documentInfo;

			    // The document data is written to <tempDir>\<name>.mrd before the export, which is
			    // given tempDir as its working folder.
			    SerializationHelper.SerializeBinary(documentInfo.Document._data,
                    Path.Combine(tempDir, documentInfo.Document.Name + ".mrd"));

				// Writes one document per call into the current zip entry, uncompressed and
				// without multiple documents, taking skeleton and preview inclusion from the
				// general configuration.
				BiLingXliffExporter.ExportDocumentBilingualXliff(packageZip, new[] { docInfo }, tempDir,
					new BiLingualExportOption(TranslationDocExportController.ExportModeEnum.XLIFF)
					{
						BilingualXLIFFIncludeMultipleDocs = false,
						BilingualXLIFFIncludeSkeleton = generalConfig.IncludeSkeletons,
						BilingualXLIFFSaveAsCompressed = false,
						BilingualXLIFFIncludePreview = generalConfig.IncludePreviews
					});
			}

			// The recursive delete removes the folder together with every .mrd written above; the
			// Exists check avoids an exception when the folder is absent.
			if (Directory.Exists(tempDir))
			    Directory.Delete(tempDir, true);
		}

	    protected override void exportTBs(ZipOutputStream packageZip, string user)
		{
			if (actionsPerUser[user].TBs.Count == 0) return;

			foreach (TBGlobalInfo tbgi in actionsPerUser[user].TBs)
			{
				// handleLocally is true only when exactly one project termbase with this guid is
				// flagged HandledLocally.
				bool handleLocally = spdi.ServerProjectTBs.Where(
						tbInfo => (tbInfo.Guid.Equals(tbgi.Guid) && tbInfo.HandledLocally))
						.Count() == 1;

				packageZip.PutNextEntry(new ZipEntry(string.Format("{0}\\{1}.tbi", "TB", tbgi.Name)));
				XmlSerializer serializer = new XmlSerializer(typeof(TBGlobalInfo));

				// The edits are made on the clone, not on tbgi, and their order matters:
				// ServerSide becomes OfflineSnapshot, local handling then overrides it to
				// LocalServerProject, and only a type still OfflineSnapshot gets the URL
				// "localhost". For example, a server-side termbase handled locally ends as
				// LocalServerProject with its URL unchanged.
				TBGlobalInfo newTbGi = tbgi.Clone();
				if (newTbGi.Type == ResourceType.ServerSide)
					newTbGi.Type = ResourceType.OfflineSnapshot;
				if (handleLocally)
					newTbGi.Type = ResourceType.LocalServerProject;
				if (newTbGi.Type == ResourceType.OfflineSnapshot)
					newTbGi.Url = "localhost";

				serializer.Serialize(packageZip, newTbGi);
				if (handleLocally)
				{
					// Locally handled termbases also get their entries as UTF-8 CSV with a header,
					// in a .csv entry beside the .tbi.
					packageZip.PutNextEntry(new ZipEntry(string.Format("{0}\\{1}.csv", "TB", tbgi.Name)));
					// The writer is never disposed, because disposing would close the zip stream;
					// DontCloseWriter and the Flush below keep the stream open and push the
					// buffered text into the current entry.
					StreamWriter streamWriter = new StreamWriter(packageZip, System.Text.Encoding.UTF8);
					using (ITBExportHandler handler = ServerTermbaseManager.Instance.CreateExportHandler(tbgi))
					{
						CSVExporter csvExporter = new CSVExporter(null, tbgi, handler);
						csvExporter.SetExportConfig(new CSVExportConfiguration() { WriteHeader = true, Encoding = System.Text.Encoding.UTF8, EntryOptions = CSVExportEntryOptions.GetSimpleDefaultOptions(), DontCloseWriter = true },
							streamWriter);
						csvExporter.JobIsNotResumable = true;
						// The progress baseline and tmtbrdExpJobId are set while the export runs so
						// progress can be tracked; the id is reset in finally.
						baselineProgressInTMTBRDExp = JobInfo.CurrentProgress;
						// The exporter runs as a registered local job while this thread blocks
						// until it finishes; finally ends the job even if waiting throws.
						ClientJobManager.Instance.RegisterLocalJob(csvExporter, false);
						tmtbrdExpJobId = csvExporter.JobInfo.JobId;
						try
						{
							ClientJobManager.Instance.WaitForJobToFinish(csvExporter.JobInfo.JobId, false, false, null);
						}
						finally
						{
							tmtbrdExpJobId = Guid.Empty;
							ClientJobManager.Instance.EndJob(csvExporter.JobInfo.JobId);
						}
						streamWriter.Flush();
					}
				}
			}
		}

		protected override void exportTMs(ZipOutputStream packageZip, string user)
		{
			if (actionsPerUser[user].TMs.Count == 0) return;

			foreach (TMGlobalInfo tmgi in actionsPerUser[user].TMs)
			{
				// Same rule as for termbases: exactly one matching project memory flagged
				// HandledLocally.
				bool handleLocally = spdi.ServerProjectTMs.Where(
						tmInfo => (tmInfo.Guid.Equals(tmgi.Guid) && tmInfo.HandledLocally))
						.Count() == 1;

				packageZip.PutNextEntry(new ZipEntry(string.Format("{0}\\{1}.tmi", "TM", tmgi.Name)));
				XmlSerializer serializer = new XmlSerializer(typeof(TMGlobalInfo));

				// The same type and URL rewriting as for termbases, applied to the cloned memory
				// descriptor.
				TMGlobalInfo newTmGi = tmgi.Clone();
				if (newTmGi.Type == ResourceType.ServerSide)
					newTmGi.Type = ResourceType.OfflineSnapshot;
				if (handleLocally)
					newTmGi.Type = ResourceType.LocalServerProject;
				if (newTmGi.Type == ResourceType.OfflineSnapshot)
					newTmGi.Url = "localhost";

				serializer.Serialize(packageZip, newTmGi);
				if (handleLocally)
				{
					// The memory's project info from the server manager is passed to the TMX
					// exporter, which writes into the same UTF-8 writer over the zip stream.
					TMProjectInfo tmpi = ServerTranslationMemoryManager.Instance.GetTMProjectInfo(tmgi.Guid);

					packageZip.PutNextEntry(new ZipEntry(string.Format("{0}\\{1}.tmx", "TM", tmgi.Name)));
					StreamWriter streamWriter = new StreamWriter(packageZip, System.Text.Encoding.UTF8);

					LocalTMXExporter exporter = new LocalTMXExporter(tmgi, tmpi, streamWriter, null, null);
					exporter.JobIsNotResumable = true;
					ClientJobManager.Instance.RegisterLocalJob(exporter, false);
					// tmtbrdExpJobId points at the running export only while it runs and is reset
					// in finally.
					tmtbrdExpJobId = exporter.JobInfo.JobId;
					try
					{
						ClientJobManager.Instance.WaitForJobToFinish(exporter.JobInfo.JobId, false, false, null);
					}
					finally
					{
						tmtbrdExpJobId = Guid.Empty;
						ClientJobManager.Instance.EndJob(exporter.JobInfo.JobId);
					}
					// Flushing after the job pushes the remaining TMX text into the .tmx entry
					// before the next PutNextEntry.
					streamWriter.Flush();
				}
			}
		}
	}
}
