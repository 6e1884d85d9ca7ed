/*
 * Turns a statistics result into XML, HTML and CSV reports, writing the intermediate files to a
 * per-user temporary folder. One of the SetStatInfo methods must run first. It stores the result
 * and a shallow copy of its top-level fields. In all-language mode it also merges the documents
 * paired under each key into the first of them and drops the rest from the array. The merged
 * result is serialized with XmlSerializer and run through embedded XSLT stylesheets, while the
 * CSV_RentaZo and multi-language CSV exports rebuild a per-language document list from the copy
 * and from snapshots taken before merging.
 */
using RentaZo.Common;
using RentaZo.Project.POVReports;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using FileMode = System.IO.FileMode;

namespace RentaZo.Project
{
	/// <summary>
	/// Instances are stateful. An export method called before SetStatInfo, SetStatInfoAndSaveXML or
	/// SetStatInfoAndSaveXMLAndHTML finds StatisticsResult unset.
	/// </summary>
	public class StatisticsResultHandler
	{
		/// <summary>
		/// Both temporary file names below are fixed, so every handler created for the same user
		/// reads and writes the same two files.
		/// </summary>
		private readonly string tempDir = AppDefines.TempDirForUser;

		/// <summary>
		/// Written by saveXML and read back by transformHTMLAndSaveToFile, so the HTML step depends
		/// on the XML having been saved first.
		/// </summary>
		private readonly string tempXMLFilePath;

		public readonly string ResultHTMLFilePath;

		/// <summary>
		/// The resource string is formatted with two filter fragments, giving a file-dialog filter
		/// with one entry for .csv and one for .txt.
		/// </summary>
		public readonly string SaveAsCSVFilter = String.Format(Common.RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsCSV"), "(*.csv)|*.csv|", "(*.txt)|*.txt");

		public readonly string SaveAsHTMLFilter = String.Format(Common.RentaZoResourceManager.Instance.GetString("Statistics.Export.SaveAsHTML"), "(*.html)|*.html");

		/// <summary>
		/// Keyed by DocInfo.IdentifyingGuid of the first document in each merged group. Each value
		/// is a one-document StatInfo holding that document's values as they were before merging,
		/// and prepareRawStatInfo reads it back.
		/// </summary>
		private Dictionary<Guid, StatisticsResult.StatInfo> firstStatInfoByOrigGuid = new Dictionary<Guid, StatisticsResult.StatInfo>();

		/// <summary>
		/// Maps the array index of each group's first document to its IdentifyingGuid, filled at
		/// the same moment as firstStatInfoByOrigGuid.
		/// </summary>
		private Dictionary<int, Guid> firstStatsPositions = new Dictionary<int, Guid>();

		private readonly bool allLangMode;

		private readonly WeightConfig weightConfig;

		/// <summary>
		/// Holds the top-level fields of the last StatInfo passed in, captured before any merge;
		/// the multi-language exports build their document list from it.
		/// </summary>
		private StatisticsResult.StatInfo _rawStatInfo;
		/// <summary>
		/// The result serialized for HTML and for most CSV output; in all-language mode it holds
		/// the merged form.
		/// </summary>
		public StatisticsResult.StatInfo StatisticsResult { get; private set; }

		/// <summary>
		/// When true, CSV output uses ";" as separator, otherwise a tab.
		/// </summary>
		private bool commaSeparator;

		/// <summary>
		/// Each key groups document GUIDs, matched against DocumentInfo.DocGuid, that are merged
		/// into one entry in all-language mode; keys with an empty list are skipped.
		/// </summary>
		private Dictionary<Guid, List<Guid>> multiLangDocsPaired;

		/// <summary>
		/// Passed to the HTML and CSVWithTable stylesheets as the WriteMTTranslatedSegments
		/// parameter.
		/// </summary>
		private readonly bool isMTTranslatedSegmentsSupported;


		/// <summary>
		/// Merging of the paired documents only happens when allLangMode is true.
		/// </summary>
		public StatisticsResultHandler(Dictionary<Guid, List<Guid>> multiLangDocsPaired, bool allLangMode, WeightConfig weightConfig, bool isMTSegmentsSupported = true)
		{
			tempXMLFilePath = Path.Combine(tempDir, "statres.xml");
			ResultHTMLFilePath = Path.Combine(tempDir, "StatRes.html");
			this.multiLangDocsPaired = multiLangDocsPaired;
			this.allLangMode = allLangMode;
			this.weightConfig = weightConfig;

			this.isMTTranslatedSegmentsSupported = isMTSegmentsSupported;
		}

		/// <summary>
		/// Leaves allLangMode false and the pairing empty, so SetStatInfoAndSaveXML never merges
		/// and exports use the document list as given.
		/// </summary>
		public StatisticsResultHandler(WeightConfig weightConfig, bool isMTSegmentsSupported)
		{
			tempXMLFilePath = Path.Combine(tempDir, "statres.xml");
			ResultHTMLFilePath = Path.Combine(tempDir, "StatRes.html");
			this.multiLangDocsPaired = new Dictionary<Guid, List<Guid>>();

			this.weightConfig = weightConfig;
			this.isMTTranslatedSegmentsSupported = isMTSegmentsSupported;
		}


		/// <summary>
		/// Stores the result without merging or writing any file, so after this call alone
		/// SaveAsHTML still copies whatever HTML an earlier call produced.
		/// </summary>
		public void SetStatInfo(StatisticsResult.StatInfo statInfo)
		{
			StatisticsResult = statInfo;
			// Copies the top-level fields into a separate StatInfo, so a later reassignment of
			// statInfo.DocumentInfos to a shorter array leaves _rawStatInfo.DocumentInfos pointing
			// at the original array.
			_rawStatInfo = new StatisticsResult.StatInfo
			{
				DocumentInfos = statInfo.DocumentInfos,
				HeaderInfo = statInfo.HeaderInfo,
				PostTranslationCounts = statInfo.PostTranslationCounts,
				ProjectTMDataFile = statInfo.ProjectTMDataFile,
				SummaryInfo = statInfo.SummaryInfo,
				UserCounts = statInfo.UserCounts
			};
		}


		/// <summary>
		/// Same capture as SetStatInfo; in all-language mode it then merges in place, and it always
		/// finishes by writing the XML file.
		/// </summary>
		public void SetStatInfoAndSaveXML(StatisticsResult.StatInfo statInfo)
		{
			StatisticsResult = statInfo;
			_rawStatInfo = new StatisticsResult.StatInfo
			{
				DocumentInfos = statInfo.DocumentInfos,
				HeaderInfo = statInfo.HeaderInfo,
				PostTranslationCounts = statInfo.PostTranslationCounts,
				ProjectTMDataFile = statInfo.ProjectTMDataFile,
				SummaryInfo = statInfo.SummaryInfo,
				UserCounts = statInfo.UserCounts
			};

			// Merging edits statInfo directly; in single-language mode it is serialized unchanged.
			if (allLangMode)
			{
				foreach (Guid key in multiLangDocsPaired.Keys)
				{
					StatisticsResult.StatInfo multiLangStatInfo = new StatisticsResult.StatInfo();
					List<StatisticsResult.CountInfo> countInfos = new List<StatisticsResult.CountInfo>();
					List<StatisticsResult.TMAnalysisInfo> TMAnalysisInfos = new List<StatisticsResult.TMAnalysisInfo>();
					List<int> indexes = new List<int>();

					List<StatisticsResult.PostTranslationCountInfoForDocument> postTranslationCountInfos = new List<StatisticsResult.PostTranslationCountInfoForDocument>();
					List<int> indPostTranslationCountInfos = new List<int>();

					List<StatisticsResult.UserCountInfo> userCountInfos = new List<StatisticsResult.UserCountInfo>();
					List<int> indUserCountInfos = new List<int>();

					if (multiLangDocsPaired[key].Count > 0)
					{
						// Collects, in ascending array order, the count and TM analysis data of
						// every document in this group together with its index, so indexes[0] is
						// the group's earliest document.
						for (int i = 0; i < statInfo.DocumentInfos.Length; i++)
						{
							StatisticsResult.DocumentInfo docInfo = statInfo.DocumentInfos[i];
							if (multiLangDocsPaired[key].Contains(docInfo.DocGuid))
							{
								countInfos.Add(docInfo.AnalysisGroup.CountInfo);
								TMAnalysisInfos.Add(docInfo.AnalysisGroup.TMAnalysisInfo);
								indexes.Add(i);
							}
						}

						// Pairs each post-translation entry with the raw document at the same
						// position, so PostTranslationCounts must be index-aligned with the
						// original DocumentInfos array. _rawStatInfo is used because
						// statInfo.DocumentInfos may already have been shortened while handling an
						// earlier key.
						for (int i = 0; i < statInfo.PostTranslationCounts.Count; i++)
						{
							StatisticsResult.DocumentInfo docInfo = _rawStatInfo.DocumentInfos[i];
							if (multiLangDocsPaired[key].Contains(docInfo.DocGuid))
							{
								foreach (var postTransDocInfo in statInfo.PostTranslationCounts[i].ByDocument)
                                {
									postTranslationCountInfos.Add(postTransDocInfo);
									indPostTranslationCountInfos.Add(i);
								}
							}
						}


						// Snapshot of the first document, built field by field before the merged
						// totals below overwrite its CountInfo and TMAnalysisInfo;
						// TMAnalysisInfoByTM and the document fields are carried over as they are.
						StatisticsResult.StatInfo firstInfo = new StatisticsResult.StatInfo();
						firstInfo.DocumentInfos = new StatisticsResult.DocumentInfo[1];

						if (countInfos.Count > 0 && indexes.Count > 0)
						{
							firstInfo.DocumentInfos[0] = new StatisticsResult.DocumentInfo() { AnalysisGroup = new StatisticsResult.AnalysisGroup() { CountInfo = new StatisticsResult.CountInfo() { All = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.All, CountStatusReport = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.CountStatusReport, Locked = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.Locked, Repetition = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.Repetition, Scope = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.Scope, ScopeHTML = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.ScopeHTML, XTranslated = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.XTranslated }
								   , TMAnalysisInfo = new StatisticsResult.TMAnalysisInfo() { Resources = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.Resources, ResourceGuid = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.ResourceGuid,
									   Scope = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.Scope, ScopeHTML = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.ScopeHTML, TMAll = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMAll, TMHits100 = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMHits100, TMHits101 = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMHits101, TMHits50_74 = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMHits50_74, TMHits75_84 = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMHits75_84, TMHits85_94 = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMHits85_94, TMHits95_99 = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMHits95_99, TMNoHits = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMNoHits, TMRepetition = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.TMRepetition, XTranslated = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.XTranslated }
									   , TMAnalysisInfoByTM = statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfoByTM
								   }, DocGuid = statInfo.DocumentInfos[indexes[0]].DocGuid, DocInfo = statInfo.DocumentInfos[indexes[0]].DocInfo, FileName = statInfo.DocumentInfos[indexes[0]].FileName, FullPath = statInfo.DocumentInfos[indexes[0]].FullPath, Name = statInfo.DocumentInfos[indexes[0]].Name };
							// Only the first snapshot per IdentifyingGuid is kept, so calling
							// SetStatInfoAndSaveXML again on the same handler does not replace an
							// earlier pre-merge snapshot.
							if (!firstStatInfoByOrigGuid.ContainsKey(firstInfo.DocumentInfos[0].DocInfo.IdentifyingGuid))
							{
								firstStatInfoByOrigGuid.Add(firstInfo.DocumentInfos[0].DocInfo.IdentifyingGuid, firstInfo);
								firstStatsPositions[indexes[0]] = firstInfo.DocumentInfos[0].DocInfo.IdentifyingGuid;
							}


							// Replaces the first document's counts with the sum over the group and
							// appends the group size to its HTML scope. For a group of three
							// documents, a scope label "X" becomes "X (3)".
							statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo = RentaZo.Project.StatisticsResult.CountInfo.FromRawCountInfo(
								RentaZo.Project.StatisticsResult.CountInfo.MergeCountInfos(countInfos),
								statInfo.HeaderInfo.CountOptions.StatusReport,
								statInfo.HeaderInfo.CountOptions.IncludeTarget,
								statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.Scope,
								statInfo.DocumentInfos[indexes[0]].AnalysisGroup.CountInfo.ScopeHTML + " (" + countInfos.Count.ToString() + ")");

							// The merged TM analysis is copied into a plain AnalysisInfo because
							// FromRawAnalysisInfo takes that type. Scope, HTML scope with the same
							// "(n)" suffix, and resources come from the first document.
							StatisticsResult.TMAnalysisInfo mergedAnalysisInfo = RentaZo.Project.StatisticsResult.TMAnalysisInfo.MergeAnalysisInfos(TMAnalysisInfos);
							AnalysisInfo rawAnalysisInfo = new AnalysisInfo()
							{
								TMAll = mergedAnalysisInfo.TMAll,
								TMHits100 = mergedAnalysisInfo.TMHits100,
								TMHits101 = mergedAnalysisInfo.TMHits101,
								TMHits50_74 = mergedAnalysisInfo.TMHits50_74,
								TMHits75_84 = mergedAnalysisInfo.TMHits75_84,
								TMHits85_94 = mergedAnalysisInfo.TMHits85_94,
								TMHits95_99 = mergedAnalysisInfo.TMHits95_99,
								TMNoHits = mergedAnalysisInfo.TMNoHits,
								TMRepetition = mergedAnalysisInfo.TMRepetition,
								XTranslated = mergedAnalysisInfo.XTranslated
							};
							statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo = RentaZo.Project.StatisticsResult.TMAnalysisInfo.FromRawAnalysisInfo(rawAnalysisInfo,
																								statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.Scope,
																								statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.ScopeHTML + " (" + countInfos.Count.ToString() + ")",
																								statInfo.DocumentInfos[indexes[0]].AnalysisGroup.TMAnalysisInfo.Resources);
						}


						StatisticsResult.DocumentInfo[] shortenedArrayOfDocInfos = new StatisticsResult.DocumentInfo[1];
						// Removes every other group member from the array one at a time, keeping
						// the merged first entry. Each pass copies all elements except indexes[i]
						// into an array one shorter, then decrements the later indexes because
						// they shifted left. Example: with five documents and group indexes [0, 2,
						// 4], removing 2 leaves four documents and turns 4 into 3; removing 3 then
						// leaves the original documents 0, 1 and 3.
						for (int i = 1; i < indexes.Count; i++)
						{
							StatisticsResult.DocumentInfo[] docInfo2 = new StatisticsResult.DocumentInfo[statInfo.DocumentInfos.Length - 1];
							if (indexes[i] > 0)
							{
								Array.Copy(statInfo.DocumentInfos, 0, docInfo2, 0, indexes[i]);
							}
							// Copies the tail after the removed element only when that element is
							// not the last one.
							if (indexes[i] < statInfo.DocumentInfos.Length - 1)
							{
								Array.Copy(statInfo.DocumentInfos, indexes[i] + 1, docInfo2, indexes[i], statInfo.DocumentInfos.Length - indexes[i] - 1);
							}
							for (int j = i + 1; j < indexes.Count; j++)
							{
								indexes[j]--;
							}
							statInfo.DocumentInfos = docInfo2;
						}
						// Merges all post-translation document entries of the group into one and
						// stores it as the sole entry of the first matching post-translation slot.
						// The ByDocument lists of the other matching slots are emptied, mirroring
						// the document merge.
						if (postTranslationCountInfos.Count > 0)
						{							
							StatisticsResult.PostTranslationCountInfoForDocument mergedResult = RentaZo.Project.StatisticsResult.PostTranslationCounts.MergePostCountInfos(postTranslationCountInfos);
							if (allLangMode && indPostTranslationCountInfos.Count > 0)
							{								
								if (statInfo.PostTranslationCounts.Count >= indPostTranslationCountInfos[0])
								{
									statInfo.PostTranslationCounts[indPostTranslationCountInfos[0]].ByDocument = new List<StatisticsResult.PostTranslationCountInfoForDocument>();

									statInfo.PostTranslationCounts[indPostTranslationCountInfos[0]].ByDocument.Add(mergedResult);

									if (indPostTranslationCountInfos.Count > 1)
                                    {
										for (int i = 1; i < indPostTranslationCountInfos.Count; i++)
										{											
											statInfo.PostTranslationCounts[indPostTranslationCountInfos[i]].ByDocument = new List<StatisticsResult.PostTranslationCountInfoForDocument>();
										}
									}
								}
							}
						}
					}
				}
			}

			// Runs in both modes, so in single-language mode the XML is the result exactly as
			// given.
			saveXML();
		}

		/// <summary>
		/// The HTML is produced from the XML file just written, so these two steps must run in this
		/// order.
		/// </summary>
		public void SetStatInfoAndSaveXMLAndHTML(StatisticsResult.StatInfo statInfo)
		{
			SetStatInfoAndSaveXML(statInfo);
			transformHTMLAndSaveToFile();
		}

		/// <summary>
		/// Copies the HTML produced by SetStatInfoAndSaveXMLAndHTML, overwriting any file at path;
		/// File.Copy throws if that HTML was never created.
		/// </summary>
		public void SaveAsHTML(string path)
		{
			File.Copy(ResultHTMLFilePath, path, true);
		}

		/// <summary>
		/// Affects only later CSV exports; the HTML transform ignores it.
		/// </summary>
		public void setSeparator(bool usingComma)
		{
			commaSeparator = usingComma;
		}

		/// <summary>
		/// CSV_RentaZo bypasses XSLT entirely and ignores sourceXMLStream. It exports from the
		/// raw, per-language documents and returns early. The other CSV formats run an embedded
		/// stylesheet over the serialized XML.
		/// </summary>
		public void TransformCSV(Stream sourceXMLStream, TextWriter targetCSVStreamWriter, SaveFormat format)
		{
			XslCompiledTransform xslt = new XslCompiledTransform();
			// The CSVWithTable and CSV_TRADOS branches load an embedded stylesheet and continue to
			// the shared transform below. Any other format, HTML included, throws
			// NotSupportedException.
			if (format == SaveFormat.CSVWithTable)
			{
				System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
				XmlReader xr = XmlReader.Create(_assembly.GetManifestResourceStream("RentaZo.Project.ProjectOperations.StatisticsTransformations.StatCSV.xslt"));
				xslt.Load(xr);
			}
			else if (format == SaveFormat.CSV_RentaZo)
			{
				StatisticsResult.TMAnalysisInfo analysisInfo;

				// With no summary, the first document's analysis is used, which requires at least
				// one document.
				if (StatisticsResult.SummaryInfo == null)
				{
					analysisInfo = StatisticsResult.DocumentInfos[0].AnalysisGroup.TMAnalysisInfo;
				}
				else
				{
					analysisInfo = StatisticsResult.SummaryInfo.AnalysisGroup.TMAnalysisInfo;
				}

				// A true commaSeparator selects a semicolon, matching the SeparatorChar values set
				// in prepareArgs.
				var sep = commaSeparator ? ";" : "\t";
				// The document list comes from prepareRawStatInfo, so CSV_RentaZo output always
				// uses the rebuilt, language-prefixed documents from _rawStatInfo, even when
				// StatisticsResult holds the merged form.
				var reportExporter = new POVReports.ReportExporter(new POVReports.AnalysisReports(new ReportInfo(), new AnalysisReportSettings(0, 0, false, 1, false, false, false, true, false, false))
					, new AnalysisReport("dummy", analysisInfo, prepareRawStatInfo(_rawStatInfo).DocumentInfos)
					, sep);
				reportExporter.Export(targetCSVStreamWriter);
				// Flushes so that callers reading the underlying stream right afterwards, such as
				// GetCSVBytes, see the full output.
				targetCSVStreamWriter.Flush();
				return;
			}
			else if (format == SaveFormat.CSV_TRADOS)
			{
				System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
				XmlReader xr = XmlReader.Create(_assembly.GetManifestResourceStream("RentaZo.Project.ProjectOperations.StatisticsTransformations.StatCSVTRADOS.xslt"));
				xslt.Load(xr);
			}
			else
			{
				throw new NotSupportedException();
			}

			// Reads the XML from the stream's current position, which every caller shown resets to
			// 0 after serializing.
			XPathDocument doc = new XPathDocument(sourceXMLStream);
			XsltArgumentList arg = prepareArgs(format, commaSeparator);
			xslt.Transform(doc, arg, targetCSVStreamWriter);
		}

		/// <summary>
		/// Writes UTF-16 (Encoding.Unicode) CSV to path, creating or truncating the file. In
		/// all-language mode it serializes the prepared per-language documents rather than the
		/// merged result.
		/// </summary>
		public void TransformAndSaveAsCSV(string path, SaveFormat format)
		{
			using (MemoryStream ms = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(ms, Encoding.Unicode))
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
			using (StreamWriter resultStream = new StreamWriter(fs, Encoding.Unicode))
			{
				if (allLangMode)
				{
					saveToXMLToStreamMultiLang(sw);
				}
				else
				{
					saveXMLToStream(sw);
				}
				// Rewinds the in-memory XML so the transform reads it from the start.
				ms.Position = 0;
				TransformCSV(ms, resultStream, format);
			}
		}

		/// <summary>
		/// Sends HTML to GetHTMLBytes and every other format to GetCSVBytes.
		/// </summary>
		public byte[] GetResultBytes(SaveFormat format)
		{
			if (format == SaveFormat.HTML)
			{
				return GetHTMLBytes();
			}
			else
			{
				return GetCSVBytes(format);
			}
		}

		/// <summary>
		/// Transforms entirely in memory without touching the temporary files. It serializes
		/// StatisticsResult, so in all-language mode it reports the merged documents.
		/// </summary>
		public byte[] GetHTMLBytes()
		{
			using (MemoryStream ms = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(ms, Encoding.Unicode))
			using (MemoryStream resultStream = new MemoryStream())
			{
				saveXMLToStream(sw);
				ms.Position = 0;
				transformHTML(ms, resultStream);
				return resultStream.ToArray();
			}
		}

		/// <summary>
		/// Same in-memory route as GetHTMLBytes but through TransformCSV, with output encoded as
		/// UTF-16. Unlike TransformAndSaveAsCSV, it always serializes StatisticsResult and never
		/// the multi-language form.
		/// </summary>
		public byte[] GetCSVBytes(SaveFormat format)
		{
			using (MemoryStream ms = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(ms, Encoding.Unicode))
			using (MemoryStream resultStream = new MemoryStream())
			using (StreamWriter resSw = new StreamWriter(resultStream, Encoding.Unicode))
			{
				saveXMLToStream(sw);
				ms.Position = 0;
				TransformCSV(ms, resSw, format);
				return resultStream.ToArray();
			}
		}
		
		/// <summary>
		/// Like GetCSVBytes, but collects the CSV in a StringWriter, so no byte encoding is applied
		/// to the result.
		/// </summary>
		public string GetCSVAsString(SaveFormat format)
		{
			using (MemoryStream ms = new MemoryStream())
			using (StreamWriter sw = new StreamWriter(ms, Encoding.Unicode))
            using (StringWriter sb = new StringWriter())
			{
				saveXMLToStream(sw);
				ms.Position = 0;
				TransformCSV(ms, sb, format);
                return sb.ToString();
			}
		}

		/// <summary>
		/// Gets the arguments for the XSL transformation.
		/// </summary>
		/// <param name="format">The output format of the transform.</param>
		/// <returns>An arglist for the transform.</returns>
		private XsltArgumentList prepareArgs(SaveFormat format, bool usingComma)
		{
			// The five basic labels go to every format except CSV_TRADOS. HTML and CSVWithTable
			// add the full label set, the weights, a WeightedCountsHelper extension object and the
			// MT flag. The CSV_TRADOS branch adds only SeparatorChar.
			XsltArgumentList argList = new XsltArgumentList();
			if (format != SaveFormat.CSV_TRADOS)
			{
				argList.AddParam("LabelSegments", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelSegments"));
				argList.AddParam("LabelPercent", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelPercent"));
				argList.AddParam("LabelFragments", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelFragments"));
				argList.AddParam("LabelNoMatch", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelNoMatch"));
				argList.AddParam("LabelXTranslated", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelXTranslated"));

			}
			if (format == SaveFormat.HTML || format == SaveFormat.CSVWithTable)
			{
				argList.AddParam("LabelCounts", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelCounts"));
				argList.AddParam("LabelAnalysis", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelAnalysis"));
				argList.AddParam("LabelScope", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelScope"));
				argList.AddParam("LabelResources", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelResources"));
				argList.AddParam("LabelSourceWords", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceWords"));
				argList.AddParam("LabelSourceNonAsianWords", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceNonAsianWords"));
				argList.AddParam("LabelSourceAsianChars", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceAsianChars"));
				argList.AddParam("LabelTargetNonAsianWords", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetNonAsianWords"));
				argList.AddParam("LabelTargetAsianChars", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetAsianChars"));
				argList.AddParam("LabelSourceChars", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceChars"));
				argList.AddParam("LabelWeight", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelWeight"));
				argList.AddParam("LabelSourceTags", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelSourceTags"));
				argList.AddParam("LabelTargetWords", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetWords"));
				argList.AddParam("LabelTargetChars", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetChars"));
				argList.AddParam("LabelTargetTags", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelTargetTags"));
				argList.AddParam("LabelType", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelType"));
				argList.AddParam("LabelAll", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelAll"));
				argList.AddParam("LabelNotStarted", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelNotStarted"));
				argList.AddParam("LabelPretranslated", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelPreTranslated"));
				argList.AddParam("LabelEdited", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelEdited"));
				argList.AddParam("LabelRejected", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelRejected"));
				argList.AddParam("LabelConfirmed", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelConfirmed"));
				argList.AddParam("LabelR1Confirmed", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelR1Confirmed"));
				argList.AddParam("LabelProofread", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelProofread"));
				argList.AddParam("LabelLocked", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelLocked"));
				argList.AddParam("LabelRepetition", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelRepetition"));
				argList.AddParam("LabelMT", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelMT"));
				argList.AddParam("WeightXTranslated", "", weightConfig.XTranslated);
				argList.AddParam("WeightTMHits101", "", weightConfig.TMHits101);
				argList.AddParam("WeightTMRepetition", "", weightConfig.TMRepetition);
				argList.AddParam("WeightTMHits100", "", weightConfig.TMHits100);
				argList.AddParam("WeightTMHits95_99", "", weightConfig.TMHits95_99);
				argList.AddParam("WeightTMHits85_94", "", weightConfig.TMHits85_94);
				argList.AddParam("WeightTMHits75_84", "", weightConfig.TMHits75_84);
				argList.AddParam("WeightTMHits50_74", "", weightConfig.TMHits50_74);
				argList.AddParam("WeightTMNoHits", "", weightConfig.TMNoHits);
				// Also passes the nine weights as one semicolon-joined string in the order
				// XTranslated, TMHits101, TMRepetition, TMHits100, TMHits95_99, TMHits85_94,
				// TMHits75_84, TMHits50_74, TMNoHits. The stylesheets receive that order, so it
				// must not change here alone.
				argList.AddParam("Weights", "", weightConfig.XTranslated + ";" + weightConfig.TMHits101 + ";" + weightConfig.TMRepetition + ";" + weightConfig.TMHits100 + ";" +
					weightConfig.TMHits95_99+ ";" + weightConfig.TMHits85_94 + ";" + weightConfig.TMHits75_84 + ";" + weightConfig.TMHits50_74 + ";" +
					weightConfig.TMNoHits);
				argList.AddExtensionObject("WeightedCountsHelper", new WeightedCountsHelper());
				argList.AddParam("WriteMTTranslatedSegments", "", this.isMTTranslatedSegmentsSupported);
				

				// HTML gets no SeparatorChar, so the usingComma value passed for HTML has no
				// effect.
				if (format == SaveFormat.CSVWithTable)
				{
					if (usingComma)
					{
						argList.AddParam("SeparatorChar", "", ";");
					}
					else
					{
						argList.AddParam("SeparatorChar", "", "\t");
					}
				}
			}
			else if (format == SaveFormat.CSV_RentaZo)
			{
				argList.AddParam("LabelAverageCharPerWord", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelAverageCharNumberPerWord"));
				argList.AddParam("LabelWords", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelWords"));
				argList.AddParam("LabelChars", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelChars"));
				argList.AddParam("LabelFile", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelFile"));
				argList.AddParam("LabelTotal", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelTotal"));
				// In this branch LabelRepetition is read from a different resource key than in the
				// HTML branch.
				argList.AddParam("LabelRepetition", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatTradosLabelRepetition"));
				if (usingComma)
				{
					argList.AddParam("SeparatorChar", "", ";");
				}
				else
				{
					argList.AddParam("SeparatorChar", "", "\t");
				}
				argList.AddParam("LabelUnused", "", Common.RentaZoResourceManager.Instance.GetString("Project.StatLabelUnused"));
			}
			else if (format == SaveFormat.CSV_TRADOS)
			{
				if (usingComma)
				{
					argList.AddParam("SeparatorChar", "", ";");
				}
				else
				{
					argList.AddParam("SeparatorChar", "", "\t");
				}
			}

			return argList;
		}

		/// <summary>
		/// Transforms the stat xml file to html.
		/// </summary>
		private void transformHTMLAndSaveToFile()
		{
			// Requires the XML file written by saveXML; FileMode.Create overwrites any earlier
			// HTML output.
			using (FileStream fsIn = new FileStream(tempXMLFilePath, FileMode.Open, FileAccess.Read))
			using (FileStream fsOut = new FileStream(ResultHTMLFilePath, FileMode.Create, FileAccess.Write))
			{
				transformHTML(fsIn, fsOut);
			}
		}


		/// <summary>
		/// Loads the embedded HTML stylesheet on every call and applies it with the HTML argument
		/// set.
		/// </summary>
		private void transformHTML(Stream sourceXMLStream, Stream targetHTMLStream)
		{
			XslCompiledTransform xslt = new XslCompiledTransform();
			System.Reflection.Assembly _assembly = System.Reflection.Assembly.GetExecutingAssembly();
			XmlReader xr = XmlReader.Create(_assembly.GetManifestResourceStream("RentaZo.Project.ProjectOperations.StatisticsTransformations.StatHTML.xslt"));
			xslt.Load(xr);

			XPathDocument doc = new XPathDocument(sourceXMLStream);
			XsltArgumentList arg = prepareArgs(SaveFormat.HTML, true);
			xslt.Transform(doc, arg, targetHTMLStream);
		}

		/// <summary>
		/// Saves the statistics xml-serialized to a file.
		/// </summary>
		private void saveXML()
		{
			// Truncates and rewrites the shared temporary XML. This StreamWriter uses its default
			// UTF-8 encoding, unlike the UTF-16 writers used for the in-memory exports.
			using (FileStream fs = new FileStream(tempXMLFilePath, FileMode.Create, FileAccess.Write))
			using (StreamWriter sw = new StreamWriter(fs))
			{
				saveXMLToStream(sw);
			}
		}

		private void saveXMLToStream(StreamWriter sw)
		{
			// The serializer is built from the runtime type of StatisticsResult, which must
			// already be set.
			XmlSerializer serializer = new XmlSerializer(this.StatisticsResult.GetType());
			serializer.Serialize(sw, this.StatisticsResult);
		}

		private void saveToXMLToStreamMultiLang(StreamWriter sw)
		{
			XmlSerializer serializer = new XmlSerializer(this.StatisticsResult.GetType());

			// Uses the type of StatisticsResult for the serializer but writes the prepared
			// per-language copy of _rawStatInfo.
			serializer.Serialize(sw, prepareRawStatInfo(_rawStatInfo));
		}

		/// <summary>
		/// Prepare raw statisticts result data for export
		/// </summary>
		/// <param name="rawStatInfo">Raw statistics result info.</param>
		/// <returns>Prepared statistics result data for export.</returns>
		private StatisticsResult.StatInfo prepareRawStatInfo(StatisticsResult.StatInfo rawStatInfo)
		{
			// Builds new DocumentInfo objects, so the language prefixes added below change only
			// these copies. As a result, _rawStatInfo keeps its names, and repeated calls do not
			// stack prefixes.
			StatisticsResult.StatInfo preparedStatInfo = new StatisticsResult.StatInfo();
			List<StatisticsResult.DocumentInfo> preparedDocInfos = new List<StatisticsResult.DocumentInfo>();

			if (rawStatInfo.DocumentInfos.Length != 0)
			{
				if (allLangMode)
				{
					for (int i = 0; i < rawStatInfo.DocumentInfos.Length; i++)
					{
						Guid docGuid = rawStatInfo.DocumentInfos[i].DocGuid;
						// Groups whose first document was snapshotted take their pre-merge values
						// from firstStatInfoByOrigGuid. The lookup uses DocGuid against keys
						// stored from IdentifyingGuid.
						if (firstStatInfoByOrigGuid.ContainsKey(docGuid))
						{
							var beforeChange = firstStatInfoByOrigGuid[docGuid];
							var newDoc = new StatisticsResult.DocumentInfo
							{
								DocInfo = beforeChange.DocumentInfos[0].DocInfo
							,
								AnalysisGroup = beforeChange.DocumentInfos[0].AnalysisGroup
							,
								FileName = beforeChange.DocumentInfos[0].FileName
							,
								DocGuid = beforeChange.DocumentInfos[0].DocGuid
							,
								FullPath = beforeChange.DocumentInfos[0].FullPath
							,
								Name = beforeChange.DocumentInfos[0].Name
							};
							preparedDocInfos.Add(newDoc);
						}
						else
						{
							var newDoc = new StatisticsResult.DocumentInfo
							{
								DocInfo = rawStatInfo.DocumentInfos[i].DocInfo
							,
								AnalysisGroup = rawStatInfo.DocumentInfos[i].AnalysisGroup
							,
								FileName = rawStatInfo.DocumentInfos[i].FileName
							,
								DocGuid = rawStatInfo.DocumentInfos[i].DocGuid
							,
								FullPath = rawStatInfo.DocumentInfos[i].FullPath
							,
								Name = rawStatInfo.DocumentInfos[i].Name
							};
							preparedDocInfos.Add(newDoc);
						}
					}
					// FullPath is prefixed only in all-language mode. For example, FullPath
					// "a\b.docx" with target "de-DE" becomes "[de-DE] a\b.docx".
					for (int i = 0; i < preparedDocInfos.Count; i++)
					{
						preparedDocInfos[i].FullPath = "[" + preparedDocInfos[i].DocInfo.TargetLangCode + "] " + preparedDocInfos[i].FullPath;
					}
				}
				else
				{
					foreach (StatisticsResult.DocumentInfo docInfo in rawStatInfo.DocumentInfos)
					{
						preparedDocInfos.Add(new StatisticsResult.DocumentInfo { DocInfo = docInfo.DocInfo, AnalysisGroup = docInfo.AnalysisGroup, FileName = docInfo.FileName, DocGuid = docInfo.DocGuid, FullPath = docInfo.FullPath, Name = docInfo.Name });
					}
				}
				// Sorts by target language, then by file name, before Name is prefixed, so the
				// prefix does not affect the order.
				preparedDocInfos.Sort(
									(firstElement, secondElement) =>
									{
										return compareDocumentNamesWithLangCodes(firstElement, secondElement);
									}
									);


				for (int i = 0; i < preparedDocInfos.Count; i++)
				{
					// Name is prefixed in both modes.
					preparedDocInfos[i].Name = "[" + preparedDocInfos[i].DocInfo.TargetLangCode + "] " + preparedDocInfos[i].Name;
				}
				preparedStatInfo.DocumentInfos = preparedDocInfos.ToArray();
				// Header, summary and the other totals are taken over as they are; only the
				// document list is rebuilt.
				preparedStatInfo.HeaderInfo = rawStatInfo.HeaderInfo;
				preparedStatInfo.PostTranslationCounts = rawStatInfo.PostTranslationCounts;
				preparedStatInfo.ProjectTMDataFile = rawStatInfo.ProjectTMDataFile;
				preparedStatInfo.SummaryInfo = rawStatInfo.SummaryInfo;
				preparedStatInfo.UserCounts = rawStatInfo.UserCounts;
				return preparedStatInfo;
			}
			else
			{
				// With no documents, the method returns null rather than an empty result.
				return null;
			}
		}

		/// <summary>
		/// Compares documents info by language code, and if the language code is same then compares by file name.
		/// </summary>
		/// <param name="docInfo1">Document info.</param>
		/// <param name="docInfo2">Document info.</param>
		private static int compareDocumentNamesWithLangCodes(StatisticsResult.DocumentInfo docInfo1, StatisticsResult.DocumentInfo docInfo2)
		{
			// Compares in invariant culture, ignoring case; String.Compare orders a null code
			// before any non-null one.
			int value = String.Compare(docInfo1.DocInfo.TargetLangCode, docInfo2.DocInfo.TargetLangCode, StringComparison.InvariantCultureIgnoreCase);
			if (value == 0)
			{
				return String.Compare(docInfo1.FileName, docInfo2.FileName, StringComparison.InvariantCultureIgnoreCase);
			}
			return value;
		}

		/// <summary>
		/// Tries to find the XSLT file in the directory containing the exe, or,
		/// if it is not there, in the development version's XSLT directory.
		/// </summary>
		private string getXSLTPath(string fileName)
		{
			// Returns the path beside the executable when that file exists. Otherwise it returns a
			// path in a fixed directory without checking whether the file is there.
			string appLoc = Bridarix.Utils.Application.AppUtils.GetAppStartupPath();
			if (File.Exists(Path.Combine(appLoc, fileName)))
				return Path.Combine(appLoc, fileName);
			string rentaZoTestDir = @"c:\_RentaZoTest_";
			return Path.Combine(rentaZoTestDir, fileName);
		}

		public void CleanupFiles()
		{
			// Deletion failures are swallowed, so a file that cannot be deleted stays behind
			// without an error reaching the caller.
			if (File.Exists(tempXMLFilePath))
			{
				try
				{ Bridarix.Utils.IOHelper.DeleteFileRetry(tempXMLFilePath); }
				catch { }
			}

			if (File.Exists(ResultHTMLFilePath))
			{
				try
				{ Bridarix.Utils.IOHelper.DeleteFileRetry(ResultHTMLFilePath); }
				catch { }
			}
		}

		/// <summary>
		/// The output format of the transformation.
		/// </summary>
		public enum SaveFormat
		{
			/// <summary>
			/// TransformCSV rejects HTML; only the HTML methods handle this value.
			/// </summary>
			HTML,
			CSVWithTable,
			CSV_TRADOS,
			CSV_RentaZo
		}
	}
}
