/*
 * Imports the reference material of a Transit package into a server project. Term bases and
 * translation memories are created on the server, filled by uploading zipped batches of entries
 * and running a server import job, then recorded in the shared ServerProjectModificationRequest.
 * DoJob sets the order: term bases first, then the reference TM, then a machine-translation TM
 * with its own TMSettings resource, and each step stops early once JobInfo.IsCancelled is set.
 * Every term base and TM created is tracked, so CleanUp can delete the TMSettings resource and
 * unregister them.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ModifyProject;
using RentaZo.Project.ImportExport.Transit;
using RentaZo.Security;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Converters;
using RentaZo.Termbase.Common.Server;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace RentaZo.Project.ServerProject.Transit
{
	public class ServerTransitReferenceDocsImportController : TransitReferenceDocsImportController<IGuiContextProgressForm>
	{
		private ServerProjectInfo projectInfo;

		private string serverAddress;

		/// <summary>
		/// Shared with the caller; the TB, TM and light resource changes made here are written into
		/// it.
		/// </summary>
		private ServerProjectModificationRequest request;

		/// <summary>
		/// Guids of the TMs made by createTM, unregistered again by CleanUp.
		/// </summary>
		private List<Guid> createdTMs = new List<Guid>();

		public ServerTransitReferenceDocsImportController(ServerProjectInfo projectInfo, string pxfPath, IEnumerable<string> refenceFilesList, IEnumerable<string> machineTranslatedFileList, IEnumerable<string> tbList, string serverAddress, bool importTMs, bool importTBs, bool importMTReference, int mtTmPenalty, DocumentConverterConfigurationBase config, ServerProjectModificationRequest request)
			: base(pxfPath, refenceFilesList, machineTranslatedFileList, tbList, config, importTBs, importTMs, importMTReference, mtTmPenalty)
		{
			this.serverAddress = serverAddress;
			this.projectInfo = projectInfo;
			this.request = request;
		}

		public override void DoJob()
		{
			// One global step per file of each enabled kind, e.g. 2 TM reference files and 1 term
			// base with MT import off give 3.
			base.JobInfo.MaxGlobalProgress = ((!importTM) ? 0 : tmReferenceFilesList.Count) + ((!importTB) ? 0 : termBaseFileList.Count) + ((!importMT) ? 0 : machineTranslatedReferenceList.Count);
			if (importTB)
			{
				importTBs();
			}
			if (base.JobInfo.IsCancelled)
			{
				return;
			}
			// All TMs are built for the source and the first target language only.
			LanguagePair lp = new LanguagePair(projectInfo.SourceLangCode, projectInfo.TargetLangCodes[0]);
			List<HeavyResourceInfo> list = new List<HeavyResourceInfo>();
			if (importTM && tmReferenceFilesList.Count > 0)
			{
				IEnumerable<TMEntry> entries = enumerateReferenceMaterialContent(lp, ProjectTMManager.Instance.EntryInfo);
				importTMs(entries, projectInfo.Name, list, isPrimaryMaster: true);
			}
			if (base.JobInfo.IsCancelled)
			{
				return;
			}
			if (importMT && machineTranslatedReferenceList.Count > 0)
			{
				IEnumerable<TMEntry> entries2 = enumerateMachineTranslatedContent(lp, ProjectTMManager.Instance.EntryInfo);
				// The MT TM becomes primary master only when no reference TM was added before it.
				bool isPrimaryMaster2 = !list.Any();
				TMGlobalInfo mtTM = importTMs(entries2, "MT - " + projectInfo.Name, list, isPrimaryMaster2);
				if (mtTM != null)
				{
					createTMSettingsAnddAddToProject(mtTM);
				}
			}
			// TMChanges is set only if at least one TM was added, so an empty import leaves the
			// request's TM list as it was.
			if (list.Any())
			{
				request.TMChanges = list.ToArray();
			}
		}

		/// <summary>
		/// Creates and publishes a term base with the given languages; while the server reports the
		/// name as taken, it retries with a counter suffix, e.g. "Glossary", then "Glossary1", then
		/// "Glossary2". Other exceptions go to the caller. The result joins importedTBs for
		/// CleanUp.
		/// </summary>
		protected TBGlobalInfo createTB(string tbName, List<Language> tbLangs)
		{
			TBGlobalInfo tBGlobalInfo = new TBGlobalInfo(ResourceType.Termbase, tbName, null, serverAddress, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, true, false, true);
			tBGlobalInfo.Languages.AddRange(tbLangs.Select((Language t) => t.LangCode).ToArray());
			IServerTermbaseManager serverTermbaseManager = RemotingObjectFactory.GetServerTermbaseManager(serverAddress, RemotingGuiBehavior.Silent);
			int num = 1;
			while (true)
			{
				try
				{
					tBGlobalInfo.Guid = serverTermbaseManager.CreateAndPublish(tBGlobalInfo);
				}
				catch (ResouceAlreadyExistsException)
				{
					tBGlobalInfo.Name = $"{tbName}{num++}";
					continue;
				}
				break;
			}
			importedTBs.Add(tBGlobalInfo);
			return tBGlobalInfo;
		}

		/// <summary>
		/// For each term base file, scans the package zip for the entry with exactly that name and
		/// then runs three progress steps: parse, upload and server import. A failure for one file
		/// is logged as a warning, unregisters its term base if one was created and still counts
		/// the file as done, so global progress reaches its maximum.
		/// </summary>
		private void importTBs()
		{
			base.JobInfo.LogInfoLocalized(ExceptionMessageSources.DefaultMessageSource, "Transit.PXFImport.TBImport");
			List<HeavyResourceInfo> list = new List<HeavyResourceInfo>();
			Guid guid = Guid.Empty;
			int num = 1;
			using (IEnumerator<string> enumerator = termBaseFileList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					base.JobInfo.MaxProgress = 3;
					base.JobInfo.CurrentProgress = 0;
					base.JobInfo.LogInfo(Path.GetFileNameWithoutExtension(current));
					skippedTBEntries = 0;
					if (base.JobInfo.IsCancelled)
					{
						return;
					}
					// The package zip is opened again for every term base file.
					using (ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(pxfPath))
					{
						IEnumerator enumerator2 = zipFile.GetEnumerator();
						using (enumerator2 as IDisposable)
						{
							while (enumerator2.MoveNext())
							{
								ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = (ICSharpCode.SharpZipLib.Zip.ZipEntry)enumerator2.Current;
								Guid guid2 = Guid.Empty;
								try
								{
									if (!zipEntry.Name.Equals(current))
									{
										continue;
									}
									List<Language> tbLanguages;
									// The entry is read twice, here for its languages and below
									// for its entries, each time with a fresh stream.
									using (Stream stream = zipFile.GetInputStream(zipEntry))
									{
										tbLanguages = getTBLanguages(stream);
									}
									List<Language> projectLangs = new List<Language>();
									projectLangs.Add(new Language(projectInfo.SourceLangCode));
									projectLangs.AddRange(from t in projectInfo.TargetLangCodes
									select new Language(t));
									List<Language> list2 = new List<Language>();
									// Keeps the term base languages that share a major language
									// with the project source or any target, e.g. a DE/EN/FR term
									// base in an EN to DE project keeps DE and EN.
									list2.AddRange(tbLanguages.Where((Language l) => projectLangs.Any((Language pl) => pl.MajorLang == l.MajorLang)));
									if (list2.Count < 2)
									{
										base.JobInfo.LogWarningLocalized(ExceptionMessageSources.DefaultMessageSource, "Transit.PXFImport.NotMatchingLanguages");
										base.JobInfo.CurrentGlobalProgress++;
										// break ends the zip scan, so the file is skipped without
										// going through the failure path.
										break;
									}
									TBGlobalInfo tBGlobalInfo = createTB(Path.GetFileNameWithoutExtension(current), list2);
									guid = tBGlobalInfo.Guid;
									guid2 = tBGlobalInfo.Guid;
									// Upload id for the zip of entries, separate from the term
									// base guid.
									Guid guid3 = Guid.NewGuid();
									IEnumerable<TBEntry> entries;
									using (Stream stream2 = zipFile.GetInputStream(zipEntry))
									{
										entries = parseTB(stream2, list2);
									}
									base.JobInfo.CurrentProgress++;
									if (base.JobInfo.IsCancelled)
									{
										return;
									}
									using (TempPathHelper.GetTempFileForScope(out string fileName))
									{
										using (FileStream stream3 = new FileStream(fileName, FileMode.Create, FileAccess.Write))
										{
											using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream stream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stream3))
											{
												// Zip64 off and the highest compression level.
												stream.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
												stream.SetLevel(9);
												// Entries are batched at the export batch size; each
												// full batch becomes a zip entry named by the
												// running total, e.g. with a batch of 3 and 7
												// entries the names are 3, 6 and 7.
												List<TBEntry> list3 = new List<TBEntry>(ResourceExporterToZip<TBEntry>.batchSizeOfExport);
												int entriesAdded = 0;
												foreach (TBEntry entry in entries)
												{
													if (base.JobInfo.IsCancelled)
													{
														return;
													}
													// Null entries from parsing are skipped and not
													// counted.
													if (entry != null)
													{
														list3.Add(entry);
														entriesAdded++;
														if (list3.Count >= list3.Capacity)
														{
															serializeEntries(stream, entriesAdded, list3);
															list3.Clear();
														}
													}
												}
												if (list3.Count > 0)
												{
													serializeEntries(stream, entriesAdded, list3);
												}
												stream.Flush();
												stream.Finish();
												stream.Close();
											}
										}
										// The upload starts only after the zip stream has been
										// finished and closed.
										ClientUploaderDownloader.UploadFile(serverAddress, guid3, fileName, base.JobInfo);
										base.JobInfo.CurrentProgress++;
									}
									if (base.JobInfo.IsCancelled)
									{
										return;
									}
									// Starts the server-side import of the uploaded zip into the
									// new term base and blocks until that job ends.
									Guid jobGuid = RemotingObjectFactory.GetServerTermbaseManager(serverAddress, RemotingGuiBehavior.Silent).BeginImportFromZip(tBGlobalInfo.Guid, guid3);
									ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverAddress, jobGuid);
									// The term base is added once per target language, all with
									// the same order number, which grows by one per imported term
									// base.
									foreach (string targetLangCode in projectInfo.TargetLangCodes)
									{
										list.Add(new HeavyResourceInfo(tBGlobalInfo.Guid, isPrimary: false, num, targetLangCode, Guid.Empty));
									}
									num++;
									base.JobInfo.CurrentProgress++;
									base.JobInfo.CurrentGlobalProgress++;
								}
								catch
								{
									if (guid2 != Guid.Empty)
									{
										TBFunctions.Registry.UnregisterResource(guid2);
									}
									base.JobInfo.LogWarningLocalized(ExceptionMessageSources.DefaultMessageSource, "Transit.PXFImport.Failed");
									base.JobInfo.CurrentGlobalProgress++;
								}
							}
						}
					}
				}
			}
			// Reached only when not cancelled; a cancel returns earlier and leaves TBChanges
			// untouched.
			request.TBChanges = list.ToArray();
		}

		/// <summary>
		/// Writes one batch as a zip entry named by the running count. Servers at or above the
		/// EliminateBinaryFormatterPart11_6 minimum get a protobuf list of DTOs, older servers a
		/// BinaryFormatter graph of the TBEntry list, so the format follows the server version.
		/// </summary>
		private void serializeEntries(ICSharpCode.SharpZipLib.Zip.ZipOutputStream stream, int entriesAdded, List<TBEntry> entries)
		{
			stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(entriesAdded.ToString()));
			if (ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6, serverAddress))
			{
				Serializer.Serialize(stream, entries.Select((TBEntry e) => e.ToDto()).ToList());
				return;
			}
			IFormatter formatter = new BinaryFormatter();
			formatter.Serialize(stream, entries);
		}

		/// <summary>
		/// The TM is created first, so it exists and is tracked for CleanUp even when the import is
		/// cancelled, in which case null is returned and nothing is added to tmChanges. Entries go
		/// to a temp zip in batches written by ByteBuffer.CompactSaveArrayAndGetBytes and named by
		/// the running count, as for term bases. The file is then uploaded and a server import job
		/// is run and awaited.
		/// </summary>
		private TMGlobalInfo importTMs(IEnumerable<TMEntry> tmContent, string name, List<HeavyResourceInfo> tmChanges, bool isPrimaryMaster)
		{
			TMGlobalInfo tMGlobalInfo = createTM(name);
			Guid guid = Guid.NewGuid();
			if (base.JobInfo.IsCancelled)
			{
				return null;
			}
			using (TempPathHelper.GetTempFileForScope(out string fileName))
			{
				using (FileStream stream2 = new FileStream(fileName, FileMode.Create, FileAccess.Write))
				{
					using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream stream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(stream2))
					{
						stream.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
						stream.SetLevel(9);
						List<TMEntry> list = new List<TMEntry>(ResourceExporterToZip<TMEntry>.batchSizeOfExport);
						int num = 0;
						foreach (TMEntry item in tmContent)
						{
							if (base.JobInfo.IsCancelled)
							{
								return null;
							}
							list.Add(item);
							num++;
							if (list.Count >= list.Capacity)
							{
								stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(num.ToString()));
								byte[] array = Bridarix.Utils.Serialization.ByteBuffer.CompactSaveArrayAndGetBytes(list);
								stream.Write(array, 0, array.Length);
								list.Clear();
							}
						}
						if (list.Count > 0)
						{
							stream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(num.ToString()));
							byte[] array2 = Bridarix.Utils.Serialization.ByteBuffer.CompactSaveArrayAndGetBytes(list);
							stream.Write(array2, 0, array2.Length);
						}
						stream.Flush();
						stream.Finish();
						stream.Close();
					}
				}
				ClientUploaderDownloader.UploadFile(serverAddress, guid, fileName, base.JobInfo);
			}
			if (base.JobInfo.IsCancelled)
			{
				return null;
			}
			// New properties and pick-list values are expanded into the TM, and properties of a
			// bad type are ignored.
			Guid jobGuid = RemotingObjectFactory.GetServerTranslationMemoryManager(serverAddress, RemotingGuiBehavior.Silent).BeginImportFromZip(tMGlobalInfo.Guid, guid, new TMImportParams
			{
				TMStorageBehavior = TMStorageBehavior.CreateImport(TMNewPropertyBehavior.Expand, TMNewPickListValueBehavior.Expand, TMBadPropertyTypeBehavior.Ignore)
			});
			ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverAddress, jobGuid);
			// isPrimaryMaster is passed for both primary flags, and the language is the TM's
			// target.
			tmChanges.Add(new HeavyResourceInfo(tMGlobalInfo.Guid, isPrimaryMaster, isPrimaryMaster, tMGlobalInfo.LanguagePair.Target.LangCode, false));
			return tMGlobalInfo;
		}

		/// <summary>
		/// Builds a remote TM for the source and first target language, with the same name-suffix
		/// retry as createTB; its guid goes into createdTMs.
		/// </summary>
		protected TMGlobalInfo createTM(string tmName)
		{
			TMGlobalInfo tmGlobalInfo = new TMGlobalInfo(TMType.Remote, tmName, null, serverAddress, new LanguagePair(projectInfo.SourceLangCode, projectInfo.TargetLangCodes[0]), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, true, false, true, false, true, false, DateTime.UtcNow, DateTime.UtcNow, TMEngineType.OldTMEngine, DBSchemaState.Unknown);
			int num = 1;
			while (true)
			{
				try
				{
					tmGlobalInfo.Guid = TMFunctions.CreateRemoteAndPublish(serverAddress, tmGlobalInfo);
				}
				catch (ResouceAlreadyExistsException)
				{
					tmGlobalInfo.Name = string.Format("{0}{1}", tmName, num++);
					continue;
				}
				break;
			}
			createdTMs.Add(tmGlobalInfo.Guid);
			return tmGlobalInfo;
		}

		/// <summary>
		/// Deletes the TMSettings resource if createdTMSettingsInfo is set, removes the job, then
		/// unregisters every term base in importedTBs and every TM in createdTMs.
		/// </summary>
		public void CleanUp()
		{
			if (createdTMSettingsInfo != null)
			{
				ClientResourceManager.Instance.DeleteResource("TMSettings", createdTMSettingsInfo);
			}
			ClientJobManager.Instance.RemoveJob(base.JobInfo.JobId);
			foreach (TBGlobalInfo importedTB in importedTBs)
			{
				TBFunctions.Registry.UnregisterResource(importedTB.Guid);
			}
			foreach (Guid createdTM in createdTMs)
			{
				TMFunctions.Registry.UnregisterResource(createdTM);
			}
		}

		/// <summary>
		/// Creates a TMSettings light resource from getMTTMSettings for the MT TM, named after the
		/// project with the same suffix retry. It then points the request's light resource changes
		/// at it as master in project scope, replacing any light resource lists already in the
		/// request.
		/// </summary>
		private void createTMSettingsAnddAddToProject(TMGlobalInfo mtTM)
		{
			string text = getMTTMSettingsName(projectInfo.Name);
			ResourceInfo resourceInfo = new ResourceInfo(Guid.NewGuid(), text, string.Empty, false, false);
			TMSettings mTTMSettings = getMTTMSettings(mtTM.Name);
			int num = 1;
			while (true)
			{
				try
				{
					ClientResourceManager.Instance.CreateResourceWithInitialData(serverAddress, "TMSettings", resourceInfo, mTTMSettings);
				}
				catch (ResouceAlreadyExistsException)
				{
					resourceInfo.Name = $"{text}{num++}";
					continue;
				}
				break;
			}
			request.ChangedLightResources = new List<string>
			{
				"TMSettings"
			};
			request.LightResChanges = new ServerProjectResourceInfo[1]
			{
				new ServerProjectResourceInfo(resourceInfo.Guid, isMaster: true, "project", "TMSettings")
			};
		}
	}
}
