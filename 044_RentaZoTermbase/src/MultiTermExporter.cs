/*
 * Exports a termbase as three MultiTerm-style files that share the configured output path: an .xdt
 * built from an embedded template listing the termbase's languages, a UTF-16 .xml with one
 * conceptGrp per entry, and an .xdl label file localized for the output language. Export sets the
 * order of steps. initResources must run first because it loads both templates, the culture and
 * the resource manager that the writers read. Entries are pulled one at a time from the export
 * handler and appended to a StringBuilder that is flushed to disk in chunks, while pictures are
 * rescaled and saved as BMP files in a media folder. Cancellation is checked per entry; a
 * cancelled run deletes the partial .xml and writes no .xdl.
 */
using System;
using System.IO;
using System.Text;
using RentaZo.Common.Job;

using RentaZo.Common;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Drawing;
using RentaZo.Termbase.Common;
using RentaZo.Common.Model;
using System.Xml.Linq;
using System.Xml.XPath;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Derived types supply the GUI context and call the protected Export with a handler that
	/// yields the termbase info and its entries by index.
	/// </summary>
	public abstract class MultiTermExporter<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
	{
		//strings for the result :
		protected string xdtfile; //contains the locstrings and languages 
		/// <summary>
		/// Filled by initResources; createXDLFile replaces "%1%" plus its line break with the
		/// generated label block.
		/// </summary>
		protected string xdlfile; //contains the locstrings 

		/// <summary>
		/// Directory of the output file with a trailing backslash, so plain concatenation such as
		/// filepath + filename + ".xml" forms a path.
		/// </summary>
		protected string filepath;
		/// <summary>
		/// Output file name without extension; it is the shared stem of the .xml, .xdt and .xdl
		/// files and of the media folder.
		/// </summary>
		protected string filename;

		/// <summary>
		/// Set in createXMLFile; for an output of out\tb.xml it becomes out\media_tb.
		/// </summary>
		protected string imageDir; //where should we put the pictures?

		protected readonly MultiTermExportConfig config;
		/// <summary>
		/// Built from config.outputlang; it selects the language of the .xdl labels and of the
		/// language long names.
		/// </summary>
		private CultureInfo cultureInfo;
		private ResourceManager resManString;
		/// <summary>
		/// Only stores the config and sets the job caption; templates and resources are not loaded
		/// until Export runs.
		/// </summary>
		public MultiTermExporter(MultiTermExportConfig config)
		{
			this.config = config;
			JobInfo.Description = RentaZoResourceManager.Instance.GetString("TB.ExportMultiterm.Caption");
		}
		protected void Export(ITBExportHandler tbExportHandler)
		{
			JobInfo.LogInfoLocalized(ExceptionMessageSources.General, "TB.ExportMultiTerm.Message");
			JobInfo.LogInfo(RentaZo.Common.Job.CommonProgressTexts.RetrievingDataFromServer);

			// Asks the handler to include images so picture export can read entry.Image.
			tbExportHandler.ReturnImages = true;
			// writeTBEntry raises both progress values by one for each entry it writes.
			JobInfo.MaxProgress = JobInfo.MaxGlobalProgress = tbExportHandler.ItemCount;
			// Must come before the create calls, which read the templates, cultureInfo and
			// resManString it sets.
			initResources(this.config.outputlang);

			filename = Path.GetFileNameWithoutExtension(config.outputFilename);
			filepath = Path.GetDirectoryName(config.outputFilename)+ "\\";

			TBInfo info = tbExportHandler.Info;

			// The .xdt is written before any entry is read, so it stays on disk even when the
			// export is cancelled.
			createXDTFile(info, true);
			createXMLFile(tbExportHandler, this.config);
			// On cancellation this skips the .xdl and the final log messages.
			if (JobInfo.IsCancelled) return;
			createXDLFile(info, true);

			JobInfo.LogInfo(RentaZo.Common.Job.CommonProgressTexts.Finished);
			JobInfo.LogInfo(string.Format(
				RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ExportedTo", null),
				config.outputFilename));
		}
		//create date - format was a hack
		private void addMultiDateTime(StringBuilder sb, DateTime t)
		{
			// Produces yyyy-MM-ddTHH:mm:ss by prefixing one zero to each part below 10, so month 3
			// becomes "03"; the year is not padded, and neither fractional seconds nor
			// DateTimeKind are written.
			sb.Append(t.Year);
			sb.Append("-");
			if (t.Month < 10) sb.Append("0");
			sb.Append(t.Month);
			sb.Append("-");
			if (t.Day < 10) sb.Append("0");
			sb.Append(t.Day);

			sb.Append("T");
			if (t.Hour < 10) sb.Append("0");
			sb.Append(t.Hour);

			sb.Append(":");
			if (t.Minute < 10) sb.Append("0");
			sb.Append(t.Minute);

			sb.Append(":");
			if (t.Second < 10) sb.Append("0");
			sb.Append(t.Second);
		}

		/// <summary>
		/// Treats null, empty and the six-dash placeholder as having no value; any other text,
		/// including whitespace, counts as data.
		/// </summary>
		private bool hasValidData(string s)
		{
			if (s == null) return false;
			if (s == "") return false;
			if (s == "------") return false;
			return true;
		}

		/// <summary>
		/// Maps English grammar values to short codes by exact, case-sensitive comparison and
		/// returns unknown values unchanged. Noun and Neuter both become "N", so only the descrip
		/// type they are written under tells them apart.
		/// </summary>
		private string neutralizeData(string s)
		{
			if (s == "Noun") return "N";
			if (s == "Adjective") return "Adj";
			if (s == "Adverb") return "Adv";
			if (s == "Verb") return "V";
			if (s == "Other") return "X";
			if (s == "Masculine") return "Masc";
			if (s == "Neuter") return "N";
			if (s == "Feminine") return "Fem";
			if (s == "Singular") return "Sing";
			if (s == "Plural") return "Pl";

			return s;
		}
		//escape
		private string escapeXMLContent(string text)
		{
			// The ampersand is replaced first so the entities added afterwards are not escaped
			// again; non-breaking spaces become plain spaces. The text must not be null.
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("\u00A0", " ");
		}
		private void createXMLFile(ITBExportHandler tbExportHandler, MultiTermExportConfig cfg)
		{
			StringBuilder sb = new StringBuilder();
			// The XML header goes into the buffer and reaches the file with the first flush.
			startXmlFile(sb);
			//where are the images?
			imageDir = filepath + "media_" + filename;

			// Create a new file 
			string fullPathAndFilenameEntry = filepath + filename + ".xml";
			// Encoding.Unicode writes UTF-16 with a byte order mark, matching the declaration from
			// startXmlFile; FileMode.Create overwrites an existing file.
			using (StreamWriter wOutput = new StreamWriter(
				new System.IO.FileStream(fullPathAndFilenameEntry, System.IO.FileMode.Create),
				Encoding.Unicode))
			{

				// go through the entries
				tbExportHandler.ReturnImages = true;
				// Incremented for every index, null entries included, so concept numbers equal
				// index + 1 and have gaps where entries are null.
				int entrycnt = 1;
				int hossz = tbExportHandler.ItemCount;
				for (int i = 0; i < hossz; i++)
				{
					if (JobInfo.IsCancelled)
					{
						// The writer is closed first so the open file can be deleted.
						wOutput.Close();
						File.Delete(fullPathAndFilenameEntry);
						return;
					}
					//all in one string and when too big, written to file
					TBEntry entry = tbExportHandler.GetItemEntry(i);
					if (entry != null) writeTBEntry(entry, cfg, sb, entrycnt, imageDir);
					// The buffer is flushed once it exceeds 16384 characters, checked after each
					// entry, so one large entry can push it well past that size; resetting Length
					// keeps the allocated capacity.
					if (sb.Length > 16384)
					{
						wOutput.Write(sb.ToString());
						sb.Length = 0;
					}
					entrycnt++;
				}

				//close the mtf
				endXmlFile(sb);
				// Writes whatever remains in the buffer together with the closing mtf tag.
				wOutput.Write(sb.ToString());
			}
		}

		protected void endXmlFile(StringBuilder sb)
		{
			sb.Append("</mtf>\r\n");
		}
		 
		/// <summary>
		/// The encoding named here must match the writer's encoding in createXMLFile.
		/// </summary>
		protected void startXmlFile(StringBuilder sb)
		{
			//start the mtf file
			sb.Append("<?xml version=\"1.0\" encoding=\"UTF-16\"?>\r\n<mtf>\r\n");
		}

		/// <summary>
		/// Appends one complete conceptGrp to sb: entry metadata, optional entry-level fields, an
		/// optional picture, then one languageGrp per language that has a MultiTerm mapping.
		/// </summary>
		protected void writeTBEntry(TBEntry entry, MultiTermExportConfig cfg, StringBuilder sb, int entrycnt, string imageDir)
		{
			JobInfo.CurrentGlobalProgress++;
			JobInfo.CurrentProgress++;

			// get the entry itself

				sb.Append("\t<conceptGrp>\r\n\t\t<concept>");
				// The concept number is the running counter, not entry.ID; the ID is written
				// separately as a descrip.
				sb.Append(entrycnt.ToString());
				sb.Append("</concept>\r\n");
				// Every entry is written with entry class 0.
				sb.Append("\t\t<system type=\"entryClass\">0</system>\r\n");
				// dates
				sb.Append("\t\t<transacGrp>\r\n\t\t\t<transac type=\"origination\">");
				sb.Append(escapeXMLContent(entry.Creator));
				sb.Append("</transac>\r\n\t\t\t<date>");
				addMultiDateTime(sb,entry.Created);
				sb.Append("</date>\r\n\t\t</transacGrp>\r\n");
				sb.Append("\t\t<transacGrp>\r\n\t\t\t<transac type=\"modification\">");
				sb.Append(escapeXMLContent(entry.Modifier));
				sb.Append("</transac>\r\n\t\t\t<date>");
				addMultiDateTime(sb, entry.LastModified);
				sb.Append("</date>\r\n\t\t</transacGrp>\r\n");
				//entry properties - multiterm has no entry level so I drop this
				sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"ID\">");
				// The ID is appended without escaping.
				sb.Append(entry.ID);
				sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
				// These entry fields are skipped only when null or empty; unlike the
				// language-level fields, they do not go through hasValidData, so the dash
				// placeholder is exported.
				if (entry.ClientID != null && entry.ClientID.Length > 0)
				{
					sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Client\">");
					sb.Append(escapeXMLContent(entry.ClientID));
					sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
				}
				if (entry.Domain != null && entry.Domain.Length > 0)
				{
					sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Domain\">");
					sb.Append(escapeXMLContent(entry.Domain));
					sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
				}
				if (entry.Subject != null && entry.Subject.Length > 0)
				{
					sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Subject\">");
					sb.Append(escapeXMLContent(entry.Subject));
					sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
				}
				if (entry.ProjectID != null && entry.ProjectID.Length > 0)
				{
					sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Project\">");
					sb.Append(escapeXMLContent(entry.ProjectID));
					sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
				}
				if (entry.Note != null && entry.Note.Length > 0)
				{
					sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Note\">");
					sb.Append(escapeXMLContent(entry.Note));
					sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
				}
				//put the image out, if any
				if (cfg.exportPictures && entry.Image != null)
				{
					// The media folder is created only when the first picture is exported, so an
					// export without pictures leaves no folder.
					if (!Directory.Exists(imageDir)) System.IO.Directory.CreateDirectory(imageDir);
					// The descrip holds the bare file name, relative to the media folder; entries
					// that share an image ID write to the same file.
					string imgFilename = entry.Image.ID.ToString() + ".bmp";
					sb.Append( "\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Image\">");
					sb.Append(imgFilename);
					sb.Append( "</descrip>\r\n\t\t</descripGrp>\r\n");
					// A loaded image is rescaled and saved. An image that is neither loaded nor
					// marked missing throws and aborts the export. A missing image still gets its
					// descrip but no file.
					if (entry.Image.IsLoaded)
					{
						//it is loaded
						System.IO.Stream image = entry.Image.Data.ImageBytes;
						// with GDI+ we open the image
						using (Image img = Image.FromStream(image))
						{
						// Fits the image within 780 x 300 while keeping its aspect ratio, using
						// integer division. For example, 1560 x 900 becomes 780 x 450 in the width
						// step, then 520 x 300 in the height step. Smaller images are not
						// enlarged.
						int actWidth = img.Width;
						int actHeight = img.Height;
						if (actWidth > 780)
						{
							actHeight = (actHeight * 780) / actWidth;
							actWidth = 780;
						}
						if (actHeight > 300)
						{
							actWidth = (actWidth * 300) / actHeight;
							actHeight = 300;
						}
						// The Bitmap constructor redraws the image at the new size, and it is
						// always saved as BMP, matching the .bmp name.
						using (Bitmap squeezedImage = new Bitmap(img, new Size(actWidth, actHeight)))
						// we save it again
						squeezedImage.Save(imageDir + "/" + imgFilename, System.Drawing.Imaging.ImageFormat.Bmp);
						}

					}
					else if (!entry.Image.IsMissing)
					{
						//no it is not loaded!
						throw new Exception("An image was not available during the export.");
					}
				}

				//write out the languages
				foreach (RentaZo.Termbase.Common.TBItem langData in entry.Languages)
				{
					// find the mlang id
					string lang = RentaZo.Languages.LanguageData.MultiTermLanguageForExport(langData.Language);
					// if no mlang id, skip it
					if (lang != null)
					{
						// The mapping string is split at its first ';': the part before becomes
						// the lang attribute and the part after becomes the type. Languages
						// without a mapping are skipped with all their terms, and a mapping
						// without ';' makes Substring throw.
						string outLang = lang.Substring(0, lang.IndexOf(';'));
						lang = lang.Substring(lang.IndexOf(';') + 1);
						sb.Append("\t\t<languageGrp>\r\n");
						sb.Append("\t\t\t<language type=\"");
						// Both attribute values are appended without escaping.
						sb.Append(lang);
						sb.Append("\" lang=\"");
						sb.Append(outLang);
						sb.Append("\"/>\r\n");
						//write out the definition
						if (hasValidData(langData.Definition))
						{
							sb.Append("\t\t\t<descripGrp>\r\n\t\t\t\t<descrip type=\"Definition\">");
							sb.Append(escapeXMLContent(langData.Definition));
							sb.Append("</descrip>\r\n\t\t\t</descripGrp>\r\n");
						}

						// go through the terms
						foreach (RentaZo.Termbase.Common.TBTerm term in langData.Terms)
						{

							// Each term repeats the entry's creator, modifier and dates, because
							// no term-level values are read.
							sb.Append("\t\t\t<termGrp>\r\n\t\t\t\t<term>");
							sb.Append(escapeXMLContent(term.Text));
							sb.Append("</term>\r\n");
							//dates
							sb.Append("\t\t\t\t<transacGrp>\r\n\t\t\t\t\t<transac type=\"origination\">");
							sb.Append(escapeXMLContent(entry.Creator));
							sb.Append("</transac>\r\n\t\t\t\t\t<date>");
							addMultiDateTime(sb, entry.Created);
							sb.Append("</date>\r\n\t\t\t\t</transacGrp>\r\n");
							sb.Append("\t\t\t\t<transacGrp>\r\n\t\t\t\t\t<transac type=\"modification\">");
							sb.Append(escapeXMLContent(entry.Modifier));
							sb.Append("</transac>\r\n\t\t\t\t\t<date>");
							addMultiDateTime(sb, entry.LastModified);
							sb.Append("</date>\r\n\t\t\t\t</transacGrp>\r\n");

							// example
							if (hasValidData(term.Example))
							{
								sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Usage example\">");
								sb.Append(escapeXMLContent(term.Example));
								sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
							}
							//forbidden
							if (term.IsForbidden)
							{
								// Forbidden terms get a literal Status descrip; other terms get
								// none.
								sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Status\">");
								sb.Append("Forbidden");
								sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
							}

							// part of speech
							if (hasValidData(term.GrammarPartOfSpeech))
							{
								sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Part of speech\">");
 								// Grammar values are shortened first and then escaped.
 								sb.Append(escapeXMLContent(neutralizeData(term.GrammarPartOfSpeech)));
								sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
							}
							
							// number
							if (hasValidData(term.GrammarNumber))
							{
								sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Number (grammar)\">");
 								sb.Append(escapeXMLContent(neutralizeData(term.GrammarNumber)));
								sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
							}

							// gender
							if (hasValidData(term.GrammarGender))
							{
 								sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Gender (grammar)\">");
 								sb.Append(escapeXMLContent(neutralizeData(term.GrammarGender)));
								sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
							}
							//finish term
							sb.Append("\t\t\t</termGrp>\r\n");
						}
						//finish language
						sb.Append("\t\t</languageGrp>\r\n");
					}
				}
				//finish entry
				sb.Append("\t</conceptGrp>\r\n");
			
		}



		/// <summary>
		/// Builds three lists from the termbase languages that have a MultiTerm mapping:
		/// ItemLocale/ItemText pairs, pipe-separated names and pipe-separated codes. It substitutes
		/// them into the .xdt template and, if toFile is true, saves the result as UTF-8.
		/// </summary>
		protected void createXDTFile(TBInfo info, bool toFile)
		{
			// these will contain the english names and second the lang codes
			StringBuilder items = new StringBuilder();
			StringBuilder enames = new StringBuilder();
			StringBuilder ecodes = new StringBuilder();
			// this is the full lang codes
			foreach (string lang in info.Languages)
			{
				// find multiterm id - if not existing, skip
				string s = RentaZo.Languages.LanguageData.MultiTermLanguageForExport(lang);
				if (s != null)
				{
					string code = s.Substring(0, s.IndexOf(';'));
					s = s.Substring(s.IndexOf(';') + 1);
					items.Append("<ItemLocale>");
					items.Append(code);
					items.Append("</ItemLocale>\r\n\t");
					items.Append("<ItemText>");
					items.Append(s);
					items.Append("</ItemText>\r\n\t");
					// english
					enames.Append(s);
					enames.Append('|');
					ecodes.Append(code);
					ecodes.Append('|');
				}
			}
			// shorten the strings
			if (items.Length > 0)
			{
				// Removes the trailing separators: the three characters "\r\n\t" from items and
				// one '|' from each list. For example, codes a and b give "a|b|", trimmed to
				// "a|b". All three builders grow together, so checking items alone is enough.
				items.Length -= 3;
				enames.Length -= 1;
				ecodes.Length -= 1;
			}

			// %1% takes the item pairs, %2% the names and %3% the codes; with no mapped languages
			// all three become empty.
			xdtfile = xdtfile.Replace("%1%", items.ToString());
			xdtfile = xdtfile.Replace("%2%", enames.ToString());
			xdtfile = xdtfile.Replace("%3%", ecodes.ToString());
			// When toFile is false, only the xdtfile field is updated.
			if (toFile)
			{
				//finally save the file
				using (StreamWriter swriter = new StreamWriter(
					new System.IO.FileStream(filepath + filename + ".xdt", System.IO.FileMode.Create),
					System.Text.Encoding.UTF8))
				{
					swriter.Write(xdtfile);
					swriter.Close();
				}
			}
		
		}
		/// <summary>
		/// Appends one label line with s1 as the field attribute and s2 as its text, neither
		/// escaped.
		/// </summary>
		void addLocEntry(ref StringBuilder sb1, string s1, string s2)
		{
			sb1.Append("        <label field=\"");
			sb1.Append(s1);
			sb1.Append("\">");
			sb1.Append(s2);
			sb1.Append("</label>\r\n");
		}

		
		/// <summary>
		/// Pairs fixed English field names with labels looked up in cultureInfo. The language
		/// labels use the name after ';' as the field and the language's long name in the output
		/// culture as the text. If toFile is true, the result is saved as UTF-16.
		/// </summary>
		protected void createXDLFile(TBInfo info, bool toFile)
		{

			StringBuilder sb1 = new StringBuilder();
			addLocEntry(ref sb1,"Created by",resManString.GetString("Termbase.Entry.Field.Creator.Title", cultureInfo));
			addLocEntry(ref sb1,"Created on",resManString.GetString("Termbase.Entry.Field.Created.Title", cultureInfo));
			addLocEntry(ref sb1,"Modified by",resManString.GetString("Termbase.Entry.Field.Modifier.Title", cultureInfo));
			addLocEntry(ref sb1,"Modified on",resManString.GetString("Termbase.Entry.Field.LastModified.Title", cultureInfo));
			addLocEntry(ref sb1,"Entry class",resManString.GetString("Termbase.Entry.Field.Class", cultureInfo));
			addLocEntry(ref sb1,"Entry number",resManString.GetString("Termbase.Entry.Field.Number", cultureInfo));
			addLocEntry(ref sb1,"Entry level",resManString.GetString("Termbase.Entry.Field.Level", cultureInfo));
			// An empty label line separates the entry fields from the language labels, and another
			// one separates the languages from the descriptive fields.
			sb1.Append("        <label field=\"\"/>\r\n");
			foreach (string lang in info.Languages)
			{
				// find multiterm id - if not existing, skip
				string s = RentaZo.Languages.LanguageData.MultiTermLanguageForExport(lang);
				if (s != null)
				{
					s = s.Substring(s.IndexOf(';') + 1);
					addLocEntry(ref sb1,s,RentaZo.Languages.Language.GetLongName(lang, cultureInfo));
  				}
			}
			addLocEntry(ref sb1, "Term", resManString.GetString("Termbase.Entry.Field.Term", cultureInfo));
			sb1.Append("        <label field=\"\"/>\r\n");
			addLocEntry(ref sb1, "ID", resManString.GetString("Termbase.Entry.Field.ID.Title", cultureInfo));
			addLocEntry(ref sb1, "Note", resManString.GetString("Termbase.Entry.Field.Note.Title", cultureInfo));
			addLocEntry(ref sb1, "Project", resManString.GetString("Termbase.Entry.Field.ProjectID.Title", cultureInfo));
			addLocEntry(ref sb1, "Client", resManString.GetString("Termbase.Entry.Field.ClientID.Title", cultureInfo));
			addLocEntry(ref sb1, "Domain", resManString.GetString("Termbase.Entry.Field.Domain.Title", cultureInfo));
			addLocEntry(ref sb1, "Subject", resManString.GetString("Termbase.Entry.Field.Subject.Title", cultureInfo));
			addLocEntry(ref sb1, "Definition", resManString.GetString("Termbase.Entry.Field.Definition.Title", cultureInfo));
			addLocEntry(ref sb1, "Usage example", resManString.GetString("Termbase.Entry.Field.Example.Title", cultureInfo));
			addLocEntry(ref sb1, "Forbidden term", resManString.GetString("Termbase.Entry.Field.ForbiddenTerm", cultureInfo));
			addLocEntry(ref sb1, "Part of speech", resManString.GetString("Termbase.Entry.Field.PartOfSpeech", cultureInfo));
			addLocEntry(ref sb1, "Number (grammar)", resManString.GetString("Termbase.Entry.Field.NumberGrammar", cultureInfo));
			addLocEntry(ref sb1, "Gender (grammar)", resManString.GetString("Termbase.Entry.Field.GenderGrammar", cultureInfo));
			addLocEntry(ref sb1, "Image", resManString.GetString("Termbase.Entry.Field.Image.Title", cultureInfo));


			// The placeholder must be followed by exactly CRLF in the template, otherwise nothing
			// is replaced.
			xdlfile = xdlfile.Replace("%1%\r\n", sb1.ToString());
			if (toFile)
			{
				//finally save the file
				using (StreamWriter swriter = new StreamWriter(
					new System.IO.FileStream(filepath + filename + ".xdl", System.IO.FileMode.Create),
					System.Text.Encoding.Unicode))
				{
					swriter.Write(xdlfile);
				}
			}
		}

		protected void initResources(string outputlang)
		{
			//load the xdl file
			Assembly myAssemly = Assembly.GetExecutingAssembly();
			// The .xdl template is read as UTF-16. If the resource name is not found,
			// GetManifestResourceStream returns null and the StreamReader constructor throws.
			System.IO.Stream fs = myAssemly.GetManifestResourceStream("RentaZo.Termbase.MultiTerm.MultiTerm.xdl");
			StreamReader fin = new StreamReader(fs, Encoding.Unicode);
			xdlfile = fin.ReadToEnd();
			fin.Close();
			fs.Close();
			//load the xdt file
			fs = myAssemly.GetManifestResourceStream("RentaZo.Termbase.MultiTerm.MultiTerm.xdt");
			// The .xdt template is read with StreamReader's default UTF-8 decoding, which also
			// detects a byte order mark.
			fin = new StreamReader(fs);
			xdtfile = fin.ReadToEnd();
			fin.Close();
			fs.Close();
			// An unknown culture name throws CultureNotFoundException.
			cultureInfo = new CultureInfo(config.outputlang);
			//get the resman
			Assembly auxEx = Assembly.Load("RentaZo.Resources");
			// GetString returns null for a missing key, and appending null adds nothing, so that
			// label is left empty.
			resManString = new ResourceManager("RentaZo.Resources.ManualDialogTexts", auxEx);
		}
	}
}
