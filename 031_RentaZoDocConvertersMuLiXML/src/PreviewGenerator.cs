/*
 * Renders translation units as paged XHTML preview files plus one shared stylesheet. CreatePreview
 * wraps the whole run, so any error comes back as a Failed state. Context ids come from the source
 * language's dictionary and are split into pages of 100, one file per page. Each source section
 * becomes a table holding the source text, the target's segment parts between numbered label
 * spans, the other languages' text, the id, comments and any length limit. The label counter is
 * passed by reference through every page, so numbering never restarts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security;
using System.Text;

using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
	class PreviewGenerator
	{
		/// <summary>
		/// Page n holds context ids 100*n through 100*n+99 in the order of the source keys.
		/// </summary>
		private const int TranslationUnitsPerFile = 100;

		/// <summary>
		/// Never throws. Any failure is returned through previewCreationError, with
		/// PreviewState.Failed, and pages already written are left on disk.
		/// </summary>
		public static PreviewState CreatePreview(Dictionary<string, Dictionary<int, TranslationUnit>> units,
																			string outputPathChunk, string source, string target,
																			out Exception previewCreationError)
		{
			var fileSystem = DocConverterFileSystem.Default;

			PreviewState result;
			try
			{
				createPreview(units, outputPathChunk, source, target, fileSystem);

				previewCreationError = null;
				result = PreviewState.Succeeded;
			}
			catch (Exception ex)
			{
				previewCreationError = ex;
				result = PreviewState.Failed;
			}
			return result;
		}

		/// <summary>
		/// The source key must be present in units, or the lookup throws and CreatePreview reports
		/// the failure. With 250 source ids the loop writes pages 0, 1 and 2, holding 100, 100 and
		/// 50 units; with no ids it writes no page but still writes the stylesheet.
		/// </summary>
		private static void createPreview(Dictionary<string, Dictionary<int, TranslationUnit>> units,
																			string outputPathChunk, string source, string target,
																			IFileSystem fileSystem)
		{
			var partNum = 0;
			var contextList = units[source].Keys.ToList();
			var labelIndex = 0;

			while (partNum * TranslationUnitsPerFile < contextList.Count)
			{
				// For a prefix P the pages are named P0.htmlp, P1.htmlp and so on.
				var outputPath = outputPathChunk + partNum + ".htmlp";

				using (var stream = fileSystem.File.Create(outputPath))
				using (var writer = new StreamWriter(stream, Encoding.UTF8, 16384))
				{
					openPreviewFile(writer);

					var currentPartIds = contextList
						.Skip(TranslationUnitsPerFile * partNum).Take(TranslationUnitsPerFile)
						.ToList();

					addContentToPreview(writer, units, currentPartIds, source, target, ref labelIndex);

					closePreviewFile(writer);
				}

				++partNum;
			}

			// The stylesheet goes into the prefix's folder, which is where the relative link in
			// each page head looks for it.
			copyPreviewCssToFolder(Path.GetDirectoryName(outputPathChunk), fileSystem);
		}

		/// <summary>
		/// A missing target unit, or one without content, still gets a target row, holding a single
		/// label.
		/// </summary>
		private static void addContentToPreview(StreamWriter writer, Dictionary<string, Dictionary<int, TranslationUnit>> units,
																						List<int> contextList, string source, string target, ref int index)
		{
			string sourceString = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Preview.Source");
			string idString = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Preview.ID");
			string commentString = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ColumnMeanings.Comment");
			string maxLengthString = RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.Preview.LengthRestriction");

			foreach (var context in contextList)
			{
				var source_TU = units[source][context];
				TranslationUnit target_TU = null;
				if (units[target].ContainsKey(context))
				{
					target_TU = units[target][context];
				}
				var other_TUs = getOtherTransUnits(units, source, target, context);

				// Source section i is paired with target segment-part list i, so a target with
				// content must have a part list for every source section.
				for (var i = 0; i < source_TU.Sections.Count; i++)
				{
					writer.Write("<p>");
					writer.Write("<table>");
					var sourceRepresentation = SectionToPreviewString(source_TU, i);

					writer.Write("<tr class=\"source\">");
					writer.Write("<td class=\"left\">{0}</td>", sourceString);
					writer.Write("<td class=\"right\">" + SecurityElement.Escape(sourceRepresentation) + "</td>");
					writer.Write("</tr>");

					List<string> targetItems = null;
					if (target_TU != null && target_TU.HasContent)
					{
						targetItems = target_TU.SegmentParts[i];
					}

					writer.Write("<tr class=\"target\">");
					writer.Write("<td class=\"left\">" + target + "</td>");
					writer.Write("<td class=\"right\">");
					// For parts [a, b] with index at 5, this emits LAB5 a LAB6 b LAB7 and leaves
					// index at 8.
					writeLabels(writer, targetItems, ref index);

					writer.Write("</td></tr>");

					foreach (var otu in other_TUs)
					{
						var otuTargetRepresentation = string.Empty;
						// A language with no section at this index gets an empty row.
						if (otu.Sections.Count > i)
						{
							otuTargetRepresentation = SectionToPreviewString(otu, i);
						}
						writer.Write("<tr class=\"source\">");
						writer.Write("<td class=\"left\">{0}</td>", otu.LanguageCode);
						writer.Write("<td class=\"right\">" + SecurityElement.Escape(otuTargetRepresentation) + "</td>");
						writer.Write("</tr>");
					}

					writer.Write("<tr class=\"other\">");
					writer.Write("<td>{0}</td>", idString);
					writer.Write("<td class=\"right\">");
					writer.Write(SecurityElement.Escape(source_TU.ContextId));
					writer.Write("</td></tr>");

					// Comments come only from the source unit, and empty ones get no row.
					foreach (var comment in source_TU.Comments.Where(comment => !string.IsNullOrEmpty(comment.Value)))
					{
						writer.Write("<tr class=\"other\">");
						writer.Write("<td>{0}</td>", commentString);
						writer.Write("<td class=\"right\">");
						writer.Write(SecurityElement.Escape(comment.Value));
						writer.Write("</td></tr>");
					}

					// Only a positive target limit is shown; the source unit's limit never appears
					// here.
					if (target_TU != null && target_TU.MaxLength > 0)
					{
						writer.Write("<tr class=\"other\">");
						writer.Write("<td>{0}</td>", maxLengthString);
						writer.Write("<td class=\"right\">");
						writer.Write(target_TU.MaxLength);
						writer.Write("</td></tr>");
					}

					writer.WriteLine("</table></p>");
				}
			}
		}

		private static void openPreviewFile(StreamWriter sw)
		{
			sw.AutoFlush = false;
			sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
			sw.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
			sw.WriteLine("<head>");
			sw.WriteLine("\t<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />");
			sw.WriteLine("\t<link href=\"muliPreview.css\" rel=\"stylesheet\" type=\"text/css\" />");
			sw.WriteLine("</head>");
			sw.WriteLine("<body>");
			sw.Flush();
		}

		private static void closePreviewFile(StreamWriter sw)
		{
			sw.WriteLine("</body>");
			sw.WriteLine("</html>");
			sw.Flush();
		}

		/// <summary>
		/// Emits one more label than there are parts, marking the boundary before the first part
		/// and after each part.
		/// </summary>
		private static void writeLabels(StreamWriter writer, List<string> segmentPartItems, ref int index)
		{
			writeLabel(writer, ref index);
			if (segmentPartItems == null || segmentPartItems.Count == 0)
			{
				return;
			}

			foreach (var part in segmentPartItems)
			{
				writer.Write(SecurityElement.Escape(part));
				writeLabel(writer, ref index);
			}
		}

		private static void writeLabel(StreamWriter writer, ref int index)
		{
			writer.Write("<span data-labIdx=\"" + index + "\">");
			writer.Write("LAB" + index);
			writer.Write("</span>");
			index++;
		}

		/// <summary>
		/// Returns the units for this context id from every language other than source and target,
		/// in dictionary order; languages without the id are skipped.
		/// </summary>
		private static List<TranslationUnit> getOtherTransUnits(Dictionary<string, Dictionary<int, TranslationUnit>> units,
																														string source, string target, int context)
		{
			var result = new List<TranslationUnit>();
			foreach (var currentLangUnits in units)
			{
				var currentLanguage = currentLangUnits.Key;
				if (currentLanguage == source || currentLanguage == target)
					continue;

				if (currentLangUnits.Value.ContainsKey(context))
				{// context found for Language
					result.Add(currentLangUnits.Value[context]);
				}
			}
			return result;
		}

		private static void copyPreviewCssToFolder(string path, IFileSystem fileSystem)
		{
			using (var fs = fileSystem.File.Create(Path.Combine(path, "muliPreview.css")))
			using (var sw = new StreamWriter(fs))
			{
				sw.Write(Properties.Resources.muliPreview);
			}
		}

		/// <summary>
		/// Each structural-tag character is replaced by the next entry of the section's
		/// segment-part list, inline tags are replaced by their preview form, and other characters
		/// are kept. A section with two structural tags uses part entries 0 and 1, in that order.
		/// </summary>
		internal static string SectionToPreviewString(TranslationUnit translationUnit, int sectionIndex)
		{
			var result = new StringBuilder();
			var lastListItem = 0;

			foreach (var character in translationUnit.Sections[sectionIndex].Chars)
			{
				if (character.IsStructuralTag)
				{
					result.Append(translationUnit.SegmentParts[sectionIndex][lastListItem]);
					lastListItem++;
				}
				else if (character.ITag != null)
				{
					result.Append(sectionTagToPreviewString(character.ITag));
				}
				else
				{
					result.Append(character.Char.Value);
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// mq:ch and mq:nt show their first attribute's value and mq:pi shows it in angle brackets,
		/// so these tags need at least one attribute; any other tag uses the shared tag-to-string
		/// conversion.
		/// </summary>
		private static string sectionTagToPreviewString(SectionTag tag)
		{
			string result;
			switch (tag.Name)
			{
				case "mq:ch":
				case "mq:nt":
					result = tag.Attributes[0].Value;
					break;
				case "mq:pi":
					result = string.Format("<{0}>", tag.Attributes[0].Value);
					break;
				default:
					result = StaticMethods.SectionTagToString(tag);
					break;
			}

			return result;
		}
	}
}
