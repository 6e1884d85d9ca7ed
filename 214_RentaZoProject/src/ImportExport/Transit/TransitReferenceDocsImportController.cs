/*
 * Turns Transit reference material into translation-memory and termbase entries for a job.
 * Reference files and machine-translated files under pxfPath are imported one at a time through
 * ImportTask and ImportWorker, and their rows are produced lazily as TMEntry objects. Termbase XML
 * is read with RentaZoXmlReader twice: first to collect the exported languages, then to stream
 * TBEntry objects whose language sets are mapped onto those languages. Cancellation checks and
 * progress updates all go through the shared JobInfo. The class also builds the penalty settings
 * for a machine-translation memory.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Segment = RentaZo.CoreStructures.Segment;
namespace RentaZo.Project.ImportExport.Transit
{
	public abstract class TransitReferenceDocsImportController<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
	{
		protected List<TBGlobalInfo> importedTBs = new List<TBGlobalInfo>();
		protected string pxfPath;
		protected List<string> tmReferenceFilesList;
		protected List<string> termBaseFileList;
		protected List<string> machineTranslatedReferenceList;
		protected readonly DocumentConverterConfigurationBase config;
		protected int skippedTBEntries;
		protected int tbEntriesCount;
		protected string sourceLangCode;
		protected string targetLangCode;
		protected bool importTB;
		protected bool importTM;
		protected bool importMT;
		protected int mtTmPenalty;
		protected RentaZo.Common.ResFx.ResourceInfo createdTMSettingsInfo;
		/// <summary>
		/// Only config, pxfPath and the TM reference list are checked for null. A null tbList or
		/// machine-translated list makes ToList throw ArgumentNullException.
		/// </summary>
		public TransitReferenceDocsImportController(string pxfPath, IEnumerable<string> tmReferenceFilesList, IEnumerable<string> machineTranslatedReferenceList, IEnumerable<string> tbList, DocumentConverterConfigurationBase config, bool importTBs, bool importTMs, bool importMTReference, int mtTmPenalty)
		{
			if (config == null)
			{
				throw new ArgumentNullException("config");
			}
			if (string.IsNullOrEmpty(pxfPath))
			{
				throw new ArgumentNullException("pxfPath");
			}
			if (tmReferenceFilesList == null)
			{
				throw new ArgumentNullException("refenceFilesList");
			}
			this.importTB = importTBs;
			this.importTM = importTMs;
			this.importMT = importMTReference;
			this.pxfPath = pxfPath;
			// ToList takes copies, so later changes to the caller's sequences do not reach this
			// controller.
			this.tmReferenceFilesList = tmReferenceFilesList.ToList<string>();
			this.config = config;
			this.termBaseFileList = tbList.ToList<string>();
			this.machineTranslatedReferenceList = machineTranslatedReferenceList.ToList<string>();
			this.mtTmPenalty = mtTmPenalty;
		}
		/// <summary>
		/// This and the machine-translated variant differ only in the file list they pass and in
		/// the flag that selects how users, dates and filtering are handled.
		/// </summary>
		protected IEnumerable<TMEntry> enumerateReferenceMaterialContent(LanguagePair langPair, TMEntryInfo defaultTMEntryValues)
		{
			return this.enumerateReferenceFilesAsTMEntries(this.tmReferenceFilesList, langPair, defaultTMEntryValues, false);
		}
		protected IEnumerable<TMEntry> enumerateMachineTranslatedContent(LanguagePair langPair, TMEntryInfo defaultTMEntryValues)
		{
			return this.enumerateReferenceFilesAsTMEntries(this.machineTranslatedReferenceList, langPair, defaultTMEntryValues, true);
		}
		/// <summary>
		/// This is an iterator, so nothing runs until a caller enumerates it. Each file is imported
		/// only when the consumer reaches it, and its task is disposed once its rows are done. The
		/// outer finally disposes any tasks never reached if enumeration stops early.
		/// </summary>
		private IEnumerable<TMEntry> enumerateReferenceFilesAsTMEntries(IEnumerable<string> filesToImport, LanguagePair langPair, TMEntryInfo defaultTMEntryValues, bool isMachineTranslatedContent)
		{
			List<ImportTask> imports = new List<ImportTask>();
			foreach (string current in filesToImport)
			{
				// The full path is pxfPath joined with the file name by a backslash, and the bare
				// file name becomes the document name. Only the pair's target language is
				// requested. Each task gets its own clone of the configuration.
				ImportTask importTask = new ImportTask(langPair.Source.LangCode, new ImportOptions(this.pxfPath + "\\" + current, current, new string[]
				{
					langPair.Target.LangCode
				}, null, null)
				{
					ImportConfig = this.config.Clone()
				}, new object[0]);
				// Flags the import task as internal in its telemetry aspect.
				DocumentImportTelemetryAspectHelper.UpdateDocumentImportTelemetryAspect(importTask, delegate(DocumentImportTelemetryAspect aspect)
				{
					aspect.IsInternalTask = true;
				});
				imports.Add(importTask);
			}
			Dictionary<string, ISegmentMatcher> segmentMatchers = new Dictionary<string, ISegmentMatcher>();
			segmentMatchers.Add(langPair.Target.LangCode, new NonSegmentingSegmentationHandler());
			// Counts the tasks already disposed, so the outer finally disposes only from this
			// index onward.
			int disposedCount = 0;
			try
			{
			foreach (ImportTask importTask2 in imports)
			{
				// Cancellation yields a null entry and the loop carries on, so consumers must skip
				// nulls and stop enumerating themselves.
				if (this.JobInfo.IsCancelled)
				{
					yield return null;
				}
				// A new worker is created for each task, so every file is imported on its own.
				ImportWorker iw = new ImportWorker(segmentMatchers, new ImportTask[]
				{
					importTask2
				});
				iw.DoImport(this.JobInfo, true);
				if (this.JobInfo.IsCancelled)
				{
					yield return null;
				}
				try
				{
					if (importTask2.Status == ImportTask.ImportStatus.Succeeded)
					{
						List<ImportResultRow> rows = importTask2.Content.Rows;
						this.JobInfo.LogInfo(importTask2.ImportOptions.DocumentName);
						// Per-file progress restarts for every successful file, with the row count
						// as its maximum. Global progress advances once per task in the finally
						// block, whether or not the import succeeded.
						this.JobInfo.MaxProgress = rows.Count;
						this.JobInfo.CurrentProgress = 0;
						string docName = importTask2.ImportOptions.DocumentName;
						for (int i = 0; i < rows.Count; i++)
						{
							JobInfo jobInfo = this.JobInfo;
							int currentProgress = jobInfo.CurrentProgress;
							jobInfo.CurrentProgress = currentProgress + 1;
							if (this.JobInfo.IsCancelled)
							{
								yield return null;
							}
							// A row is skipped when its source or target is empty.
							if (!rows[i].TranslationRow.Source.IsEmpty && !rows[i].TranslationRow.Target.IsEmpty)
							{
								Segment prevSrc = null;
								Segment nextSrc = null;
								string target;
								string source;
								DateTime entryModifiedDate;
								DateTime entryCreateDate;
								// Machine-translated rows skip the state filter and get no
								// surrounding context. Both user fields are "MT-Transit", and
								// their dates come from getModificationDateForMTContent.
								if (isMachineTranslatedContent)
								{
									target = (source = "MT-Transit");
									TransitReferenceDocsImportController<TGuiContext>.getModificationDateForMTContent(rows[i], out entryModifiedDate, out entryCreateDate);
								}
								else
								{
									// A row is kept when its state is 3000 or 3200, or when its
									// state is 1000 with a match rate of 100 or more. For example,
									// state 1000 at 95 is skipped.
									if (rows[i].TranslationRow.Decoration.TranslationState != 3000 && rows[i].TranslationRow.Decoration.TranslationState != 3200 && (rows[i].TranslationRow.Decoration.TranslationState != 1000 || rows[i].TranslationRow.Decoration.MatchRate < 100))
									{
										continue;
									}
									// target holds the last modifying user and source holds the
									// creating user. Each falls back to the default user name when
									// it is missing.
									target = (rows[i].TranslationRow.Decoration.LastModifyingUser ?? defaultTMEntryValues.UserName);
									source = (string.IsNullOrEmpty(rows[i].CreatedBy) ? defaultTMEntryValues.UserName : rows[i].CreatedBy);
									// Documents whose name starts with "_AEXTR" get no
									// surrounding-segment context and an empty document name. This
									// prefix check ignores case, as does the Document assignment
									// below.
									if (!docName.StartsWith("_AEXTR", StringComparison.OrdinalIgnoreCase) && i > 0)
									{
										// The neighbours are taken by raw row index, so context
										// can come from rows that were themselves filtered out.
										// The first row has no previous source and the last row
										// has no next source.
										prevSrc = rows[i - 1].TranslationRow.Source;
									}
									if (!docName.StartsWith("_AEXTR", StringComparison.OrdinalIgnoreCase) && i < rows.Count - 1)
									{
										nextSrc = rows[i + 1].TranslationRow.Source;
									}
									Bridarix.Utils.TimeStamp lastModified = rows[i].TranslationRow.Decoration.LastModified;
									entryModifiedDate = ((lastModified == null || lastModified.IsMinTimeStamp) ? DateTime.Now : lastModified.AsUtcDateTime());
									entryCreateDate = ((rows[i].CreatedTime == DateTime.MinValue) ? DateTime.Now : rows[i].CreatedTime);
								}
								// Subject, domain, client, project and custom fields all come from
								// the defaults passed in. Only the text, users, dates, context and
								// document name vary per row.
								yield return new TMEntry(rows[i].TranslationRow.Source, rows[i].TranslationRow.Target, false, false, Roles.None, entryModifiedDate.ToUniversalTime(), target, entryCreateDate.ToUniversalTime(), source, defaultTMEntryValues.Subject, defaultTMEntryValues.Domain, defaultTMEntryValues.ClientID, defaultTMEntryValues.ProjectID, null, prevSrc, nextSrc, null, defaultTMEntryValues.CustomFieldValues)
								{
									Document = (docName.StartsWith("_AEXTR", StringComparison.OrdinalIgnoreCase) ? "" : docName)
								};
							}
						}
					}
				}
				finally
				{
					// This runs when a file's rows are exhausted, and also when the consumer
					// disposes the enumerator partway through a file. The counter goes up before
					// Dispose, so a throwing Dispose is not repeated by the outer loop.
					JobInfo globalJobInfo = this.JobInfo;
					int currentGlobalProgress = globalJobInfo.CurrentGlobalProgress;
					globalJobInfo.CurrentGlobalProgress = currentGlobalProgress + 1;
					disposedCount++;
					importTask2.Dispose();
				}
			}
			}
			finally
			{
				// Disposes the tasks that were built but never reached, for example after a
				// consumer stops early.
				for (int k = disposedCount; k < imports.Count; k++)
				{
					imports[k].Dispose();
				}
			}
			yield break;
		}
		/// <summary>
		/// When both dates are valid they are used as they are. If only the creation time is valid,
		/// it fills both dates. If only the modification timestamp is valid, its UTC value fills
		/// both. If neither is valid, both use DateTime.UtcNow.
		/// </summary>
		private static void getModificationDateForMTContent(ImportResultRow row, out DateTime entryModifiedDate, out DateTime entryCreateDate)
		{
			Bridarix.Utils.TimeStamp lastModified = row.TranslationRow.Decoration.LastModified;
			bool flag = lastModified != null && !lastModified.IsMinTimeStamp;
			DateTime createdTime = row.CreatedTime;
			bool flag2 = createdTime != DateTime.MinValue;
			if (flag2 && flag)
			{
				entryCreateDate = createdTime;
				entryModifiedDate = lastModified.AsUtcDateTime();
				return;
			}
			if (flag2)
			{
				entryCreateDate = (entryModifiedDate = createdTime);
				return;
			}
			if (flag)
			{
				entryCreateDate = (entryModifiedDate = lastModified.AsUtcDateTime());
				return;
			}
			entryCreateDate = (entryModifiedDate = DateTime.UtcNow);
		}
		/// <summary>
		/// Reads only the databaseDesc block and returns the languages listed in its
		/// "ExportedLangs" p element. The id value is matched without regard to case.
		/// </summary>
		protected List<Language> getTBLanguages(Stream stream)
		{
			List<Language> list = new List<Language>();
			List<string> list2 = null;
			// Disposing the reader closes the caller's stream, so parseTB needs a fresh stream.
			using (StreamReader sr = new StreamReader(stream))
			{
				bool flag = false;
				RentaZoXmlReader rentaZoXmlReader = new RentaZoXmlReader(sr, null, false);
				while (!rentaZoXmlReader.EOF)
				{
					rentaZoXmlReader.Read();
					if (rentaZoXmlReader.Tag != null)
					{
						if (!string.IsNullOrEmpty(rentaZoXmlReader.Tag.Name) && rentaZoXmlReader.Tag.Name == "databaseDesc")
						{
							// Scanning starts at the opening databaseDesc tag and stops at its
							// closing tag, so the rest of the file is never read.
							flag = (rentaZoXmlReader.Tag.Type == RentaZoXmlITagType.Open);
							if (!flag)
							{
								break;
							}
						}
						if (flag && rentaZoXmlReader.Tag.Name.Equals("p") && rentaZoXmlReader.Tag.Type == RentaZoXmlITagType.Open && rentaZoXmlReader.State == RentaZoXmlReaderStates.sbase && rentaZoXmlReader.Tag.Attributes.Any((RentaZoXmlAttr a) => a.Name.Equals("id") && a.Value.Equals("ExportedLangs", StringComparison.InvariantCultureIgnoreCase)))
						{
							// The value is split on commas without trimming. For example, "A,B"
							// gives two candidate codes.
							list2 = rentaZoXmlReader.Value.Split(new char[]
							{
								','
							}).ToList<string>();
						}
					}
				}
			}
			// Each code is converted by GetLanguageIsoCodeFromTXELangCode, and codes that convert
			// to null are dropped.
			list = (from tl in from tl in list2
			select LanguageData.GetLanguageIsoCodeFromTXELangCode(tl)
			where tl != null
			select new Language(tl)).ToList<Language>();
			return list;
		}
		/// <summary>
		/// Lazy parser that yields one TBEntry per closing termEntry that gathered at least one
		/// language. Each langSet is mapped onto a member of tbLangs and cached per code. Terms are
		/// built from the termGrp and term tokens inside that langSet.
		/// </summary>
		protected IEnumerable<TBEntry> parseTB(Stream stream, List<Language> tbLangs)
		{
			// Caches the result for each raw lang attribute, including null results, so each code
			// is resolved only once per parse.
			Dictionary<string, Language> langMapping = new Dictionary<string, Language>();
			using (StreamReader sr = new StreamReader(stream))
			{
				bool inTermEntry = false;
				bool inTermGrp = false;
				bool wrongLang = false;
				TBEntry entry = null;
				TBItem tbItem = null;
				TBTerm tbTerm = null;
				Language lang = null;
				StringBuilder sb = new StringBuilder();
				RentaZoXmlReader reader = new RentaZoXmlReader(sr, null, false);
				while (!reader.EOF)
				{
					if (this.JobInfo.IsCancelled)
					{
						yield return null;
					}
					reader.Read();
					if (reader.Tag != null)
					{
						if (!string.IsNullOrEmpty(reader.Tag.Name) && reader.Tag.Name == "termEntry" && reader.State == RentaZoXmlReaderStates.stag)
						{
							// An opening tag starts a fresh entry. A closing tag yields the
							// current entry only if it has languages.
							inTermEntry = (reader.Tag.Type == RentaZoXmlITagType.Open);
							if (!inTermEntry && entry.Languages.Count > 0)
							{
								yield return entry;
							}
							else
							{
								entry = new TBEntry();
							}
						}
						if (inTermEntry)
						{
							if (this.isInsideSimpleTagWithAttribute(reader, "note", "type", "TS_Subject"))
							{
								entry.Subject = reader.Value;
							}
							if (this.isInsideSimpleTagWithAttribute(reader, "note", "type", "TS_CreateId"))
							{
								entry.Creator = reader.Value;
							}
							if (this.isInsideSimpleTagWithAttribute(reader, "note", "type", "TS_UpdateId"))
							{
								entry.Modifier = reader.Value;
							}
							if (this.isInsideSimpleTagWithAttribute(reader, "date", "type", "origination"))
							{
								// The date must match "yyyyMMddTHHmmssZ" exactly, or ParseExact
								// throws a FormatException. The parsed value is then converted to
								// UTC.
								entry.Created = DateTime.ParseExact(reader.Value, "yyyyMMddTHHmmssZ", null).ToUniversalTime();
							}
							if (this.isInsideSimpleTagWithAttribute(reader, "date", "type", "modification"))
							{
								entry.LastModified = DateTime.ParseExact(reader.Value, "yyyyMMddTHHmmssZ", null).ToUniversalTime();
							}
							// A new langSet resets wrongLang and lang before the new code is
							// resolved.
							if (reader.Tag.Name == "langSet" && reader.Tag.Type == RentaZoXmlITagType.Open && reader.State == RentaZoXmlReaderStates.stag)
							{
								if (reader.Tag.Attributes.Any((RentaZoXmlAttr a) => a.Name.Equals("lang")))
								{
									string langCode = reader.Tag.Attributes.First((RentaZoXmlAttr a) => a.Name.Equals("lang")).Value;
									wrongLang = false;
									lang = null;
									if (langMapping.ContainsKey(langCode))
									{
										lang = langMapping[langCode];
									}
									else
									{
										if (LanguageData.Languages.Any((string lc) => langCode.Equals(lc, StringComparison.InvariantCultureIgnoreCase)))
										{
											lang = new Language(langCode);
										}
										// For example, "abc-XY" gives the prefix "abc" and the
										// country "XY", and a code without '-' gives an empty
										// country.
										int num = langCode.IndexOf('-');
										string twoLetterCode = (num == -1) ? langCode : langCode.Substring(0, num);
										string countryCode = (num == -1) ? string.Empty : langCode.Substring(num + 1, langCode.Length - num - 1);
										List<Language> list = new List<Language>();
										foreach (Language current in tbLangs)
										{
											// A termbase language matches when its culture's
											// three-letter ISO name equals the prefix. It is an
											// exact match only if the text after its own '-' also
											// equals the country, ignoring case. Exact matches
											// stop the search, and prefix-only matches are kept as
											// candidates.
											string localeCodeFromIsoCode3Letter = LanguageData.GetLocaleCodeFromIsoCode3Letter(current.LangCode);
											if (!string.IsNullOrEmpty(localeCodeFromIsoCode3Letter))
											{
												CultureInfo cultureInfo = new CultureInfo(localeCodeFromIsoCode3Letter);
												int num2 = current.LangCode.IndexOf('-');
												string text = (num2 == -1) ? string.Empty : current.LangCode.Substring(num2 + 1, current.LangCode.Length - num2 - 1);
												if (cultureInfo.ThreeLetterISOLanguageName == twoLetterCode && countryCode.Equals(text, StringComparison.InvariantCultureIgnoreCase))
												{
													lang = current;
													break;
												}
												if (cultureInfo.ThreeLetterISOLanguageName == twoLetterCode)
												{
													list.Add(current);
												}
											}
										}
										// The first candidate is used only when neither a
										// known-language hit nor an exact match set lang.
										if (lang == null)
										{
											lang = list.FirstOrDefault<Language>();
										}
										langMapping.Add(langCode, lang);
									}
									// An unmapped code marks the langSet as wrongLang, so its
									// termGrp elements are ignored. A language outside tbLangs is
									// swapped for the first termbase language with the same
									// MajorLang, or marked wrongLang if there is none.
									if (lang == null)
									{
										wrongLang = true;
										continue;
									}
									else if (!tbLangs.Any((Language pl) => pl.LangCode == lang.LangCode))
									{
										Language language = tbLangs.FirstOrDefault((Language pl) => pl.MajorLang == lang.MajorLang);
										if (language == null)
										{
											wrongLang = true;
											continue;
										}
										else
										{
											lang = language;
										}
									}
								}
							}
							// Opening a termGrp creates a TBItem only the first time a language
							// appears in the entry. Each termGrp gets a fresh TBTerm, and a
							// closing termGrp clears it.
							if (!string.IsNullOrEmpty(reader.Tag.Name) && reader.Tag.Name == "termGrp" && !wrongLang && reader.State == RentaZoXmlReaderStates.stag)
							{
								inTermGrp = (reader.Tag.Type == RentaZoXmlITagType.Open);
								if (inTermGrp && !entry.Languages.ContainsStrict(lang.LangCode))
								{
									tbItem = new TBItem(lang.LangCode);
									entry.Languages.Add(tbItem);
								}
								tbTerm = (inTermGrp ? new TBTerm() : null);
							}
							if (inTermGrp)
							{
								if (this.isInsideSimpleTagWithAttribute(reader, "termNote", "type", "termType"))
								{
									// A termType note of "negative term", in any case, marks the
									// current term as forbidden.
									bool isForbidden = reader.Value.Equals("negative term", StringComparison.InvariantCultureIgnoreCase);
									if (tbTerm != null)
									{
										tbTerm.IsForbidden = isForbidden;
									}
								}
								else if (reader.Tag.Name == "term" && reader.Tag.Type == RentaZoXmlITagType.Open)
								{
									// Term text is gathered across several tokens. The buffer
									// restarts after a tag, plain text is appended, and entity
									// tokens are rebuilt as "&name;" and resolved first.
									if (reader.LastState == RentaZoXmlReaderStates.stag)
									{
										sb = new StringBuilder();
									}
									if (reader.State == RentaZoXmlReaderStates.sbase)
									{
										sb.Append(reader.Value);
									}
									else if (reader.State == RentaZoXmlReaderStates.sentity)
									{
										StringBuilder sb2 = new StringBuilder("&" + reader.Name + ";");
										this.resolveXmlEntities(sb2);
										sb.Append(sb2);
									}
								}
								else if (reader.State == RentaZoXmlReaderStates.stag && reader.Tag.Name == "term" && reader.Tag.Type == RentaZoXmlITagType.OpenClose && sb != null && sb.Length > 0)
								{
									// The term is added to the item before its text is set. Both
									// refer to the same object, so the item sees the text.
									tbItem.Terms.Add(tbTerm);
									tbTerm.Text = sb.ToString();
								}
							}
						}
					}
				}
			}
			yield break;
		}
		/// <summary>
		/// Returns true only while the reader is on text inside an open tag with this name. The tag
		/// must carry the named attribute, whose name must match exactly while its value is
		/// compared ignoring case.
		/// </summary>
		private bool isInsideSimpleTagWithAttribute(RentaZoXmlReader reader, string tagName, string attributeName, string attributeValue)
		{
			return reader.Tag.Name == tagName && reader.Tag.Type == RentaZoXmlITagType.Open && reader.State == RentaZoXmlReaderStates.sbase && reader.Tag.Attributes.Any((RentaZoXmlAttr a) => a.Name.Equals(attributeName) && a.Value.Equals(attributeValue, StringComparison.InvariantCultureIgnoreCase));
		}
		/// <summary>
		/// Only the five predefined XML entities are replaced. Any other entity stays as literal
		/// "&amp;name;" text.
		/// </summary>
		private void resolveXmlEntities(StringBuilder sb)
		{
			if (sb == null)
			{
				return;
			}
			sb.Replace("&amp;", "&");
			sb.Replace("&apos;", "'");
			sb.Replace("&quot;", "\"");
			sb.Replace("&gt;", ">");
			sb.Replace("&lt;", "<");
		}
		/// <summary>
		/// The settings hold a single penalty entry for the named memory. Convert.ToByte throws an
		/// OverflowException when the penalty is outside 0 to 255.
		/// </summary>
		protected TMSettings getMTTMSettings(string tmName)
		{
			return new TMSettings
			{
				TMPenalties = new TMTMPenalty[]
				{
					new TMTMPenalty
					{
						TMName = tmName,
						Penalty = Convert.ToByte(this.mtTmPenalty)
					}
				}
			};
		}
		/// <summary>
		/// For example, a project named "P" gives "Penalty - P".
		/// </summary>
		protected string getMTTMSettingsName(string projectName)
		{
			return "Penalty - " + projectName;
		}
	}
}
