/*
 * Exports a termbase to a set of interchange files that share one base name: a UTF-16 XML data
 * file, a definition file (.xdt) and a layout file (.xdl), plus resized bitmap images in a
 * "media_" folder when pictures are enabled. Export drives the steps in order: initResources loads
 * the .xdt and .xdl templates and the resource managers, createXDTFile fills and writes the
 * definition, createXMLFile streams every entry through writeTBEntry, and createXDLFile writes the
 * layout unless the job was cancelled. The template strings, the culture and the output path
 * fields are shared state, so they must be set before the create methods run. Language codes are
 * looked up in a resource table whose values hold a locale part and a display text part separated
 * by ';'.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

using Bridarix;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;
using System.Resources;
using System.Reflection;
using System.Globalization;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Abstract job base for the export; a subclass supplies an ITBExportHandler and calls Export.
	/// The job is marked unattended in the constructor.
	/// </summary>
	public abstract class MultiTermExporter<TGuiContext, TResumableContext> : JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext>
		where TGuiContext : IGuiContext
		where TResumableContext : IResumableContext
	{
		/// <summary>
		/// Supplies outputFilename, outputlang and exportPictures for the export.
		/// </summary>
		protected readonly MultiTermExportConfig config;
		/// <summary>
		/// Culture built from config.outputlang; it picks the language of the field labels and
		/// language names in the layout file.
		/// </summary>
		private CultureInfo cultureInfo;
		/// <summary>
		/// Maps a language code, with '-' replaced by '_', to a "locale;text" value; case is
		/// ignored. Languages with no value are left out of every output file.
		/// </summary>
		private ResourceManager resMultiLang;
		/// <summary>
		/// Supplies the localized field label texts written into the layout file.
		/// </summary>
		private ResourceManager resManString;

        #region File naming and locations
        /// <summary>
        /// Definition template text loaded by initResources; createXDTFile replaces its %1%, %2%
        /// and %3% placeholders in place.
        /// </summary>
        protected string xdtfile;
        /// <summary>
        /// Layout template text loaded by initResources; createXDLFile replaces its "%1%\r\n"
        /// placeholder in place.
        /// </summary>
        protected string xdlfile;
        /// <summary>
        /// Output directory with a trailing backslash; for "C:\out\tb.xml" it is "C:\out\" and
        /// filename is "tb".
        /// </summary>
        private string filepath;
        private string filename;
		#endregion

		public MultiTermExporter(MultiTermExportConfig config)
		{
			this.config = config;
			this.JobInfo.Description = RentaZo.Common.RentaZoResourceManager.Instance.GetString("TB.ExportMultiterm.Caption");
			this.JobInfo.UnattendedJob = true;
		}

		/// <summary>
		/// Progress maximum is the handler's item count, but writeTBEntry advances progress only
		/// for non-null entries, so null entries leave it short of the maximum.
		/// </summary>
		protected void Export(ITBExportHandler tbExportHandler)
		{
			this.JobInfo.LogInfoLocalized(RentaZo.Common.ExceptionMessageSources.UnexpectedError, "TB.ExportMultiTerm.Message");
			tbExportHandler.ReturnImages = true;
			this.JobInfo.MaxProgress = this.JobInfo.MaxGlobalProgress = tbExportHandler.ItemCount;

			// Must run before the create methods, which read the templates, the culture and both
			// resource managers it sets.
			initResources(config.outputlang);

			filename = Path.GetFileNameWithoutExtension(config.outputFilename);
            filepath = Path.GetDirectoryName(config.outputFilename) + "\\";

			// create xdt file
			TBInfo info = tbExportHandler.Info;
            // The definition file is written before any entry is read, so it stays on disk even
            // when the export is later cancelled.
            createXDTFile(info, true);
			// create the actual XML
			createXMLFile(tbExportHandler, config);
			// After a cancel createXMLFile has already deleted the partial XML file; returning
			// here skips the layout file.
			if (this.JobInfo.IsCancelled) return;
			//create xdl file
            createXDLFile(info, true);
		}

		/// <summary>
		/// Adds date/time to a string builder
		/// </summary>
		/// <param name="sb"></param>
		/// <param name="t"></param>
		private void addMultiDateTime(StringBuilder sb, DateTime t)
		{
			// Produces "yyyy-MM-ddTHH:mm:ss" by padding each part below 10 with a '0': month 3 and
			// hour 9 give "03" and "09". The year is not padded, and no fraction or time zone is
			// written.
			sb.Append(t.Year);
			sb.Append('-');
			if (t.Month < 10)
				sb.Append('0');
			sb.Append(t.Month);
			sb.Append('-');
			if (t.Day < 10)
				sb.Append('0');
			sb.Append(t.Day);
			sb.Append('T');
			if (t.Hour < 10)
				sb.Append('0');
			sb.Append(t.Hour);
			sb.Append(':');
			if (t.Minute < 10)
				sb.Append('0');
			sb.Append(t.Minute);
			sb.Append(':');
			if (t.Second < 10)
				sb.Append('0');
			sb.Append(t.Second);
		}

		/// <summary>
		/// Checks whether a given piece of data should be exported or if it should be ignored (empty or placeholder values)
		/// </summary>
		/// <param name="s">The string to check</param>
		/// <returns>A boolean value determining whether data should be exported or not</returns>
		private bool hasValidData(string s)
		{
			if (s == null)
				return false;
			if (s == "")
				return false;
			// A run of six hyphens is the placeholder value, so it counts as empty just like null
			// and "".
			if (s == "------")
				return false;
			return true;
		}

        /// <summary>
        /// Checks whether a given piece of data is a part of speech or grammar information and returns the neutral value accordingly.
        /// </summary>
        /// <param name="s">The string to check</param>
        /// <returns>A string defining the neutral value</returns>
        private string neutralizeData(string s)
        {
            // Matches are exact and case-sensitive; anything else, including localized labels,
            // passes through unchanged. "Noun" and "Neuter" both become "N"; the surrounding
            // descrip type tells part of speech from gender.
            if (s == "Noun")
                return "N";
            if (s == "Adjective")
                return "Adj";
            if (s == "Adverb")
                return "Adv";
            if (s == "Verb")
                return "V";
            if (s == "Other")
                return "X";
            if (s == "Masculine")
                return "Masc";
            if (s == "Neuter")
                return "N";
            if (s == "Feminine")
                return "Fem";
            if (s == "Singular")
                return "Sing";
            if (s == "Plural")
                return "Pl";
            return s;
        }

		/// <summary>
		/// "&amp;" is replaced first so the entities produced by the later replacements are not
		/// escaped twice. Non-breaking spaces become plain spaces. The text must not be null, since
		/// Replace is called on it directly.
		/// </summary>
		private string escapeXMLContent(string text)
		{
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace('\u00A0'.ToString(), " ");
		}
	
		#region New XML writing code
		/// <summary>
		/// Streams the XML body through a buffer that is flushed to the file once it passes 16384
		/// characters, keeping memory bounded for large termbases. entrycnt advances for every
		/// index, including null and skipped entries, so concept numbers equal index + 1 and can
		/// have gaps.
		/// </summary>
		private void createXMLFile(ITBExportHandler tbExportHandler, MultiTermExportConfig cfg)
		{
			StringBuilder sb = new StringBuilder();
            startXmlFile(sb);
			// Image folder sits beside the output files, e.g. "C:\out\media_tb" for base name
			// "tb".
			String imageDir = filepath + "media_" + filename;
			String outfilename = filepath + filename + ".xml";

            // Encoding.Unicode writes UTF-16, matching the encoding declared by startXmlFile.
            using (StreamWriter sw = new StreamWriter(new FileStream(outfilename, FileMode.Create), System.Text.Encoding.Unicode))
            {
				tbExportHandler.ReturnImages = true;
                int entrycnt = 1;
				// The item count is read once before the loop; later changes to the handler's
				// count are not seen.
				for (int x = tbExportHandler.ItemCount, i = 0; i < x; i++)
				{
					// On cancel the writer is closed before the delete so the file is no longer
					// held open; nothing is written after that.
					if (this.JobInfo.IsCancelled)
					{
						sw.Close();
						File.Delete(outfilename);
						return;
					}

					TBEntry entry = tbExportHandler.GetItemEntry(i);

					if (entry != null)
                        writeTBEntry(entry, cfg, sb, entrycnt, imageDir);
					// Only whole entries are flushed, because the check runs after each
					// writeTBEntry call.
					if (sb.Length > 16384)
					{
						sw.Write(sb.ToString());
						sb.Length = 0;
					}
                    entrycnt++;
				}
                // The closing tag goes into the buffer and is written together with any unflushed
                // entries.
                endXmlFile(sb);
                sw.Write(sb.ToString());
            }
        }

        protected void endXmlFile(StringBuilder sb)
        {
            sb.Append("</mtf>\r\n");
        }

        protected void startXmlFile(StringBuilder sb)
        {
            // The header declares UTF-16, so the stream that receives this text must use a UTF-16
            // encoding.
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-16\"?>\r\n<mtf>\r\n");
        }

        /// <summary>
        /// Appends one conceptGrp for the entry, with entry-level transactions, descriptive fields,
        /// an optional image reference and one languageGrp per known language. Progress is counted
        /// before the forbidden-term check, so an entry whose terms are all forbidden, or that has
        /// no terms, adds progress but writes nothing.
        /// </summary>
        protected void writeTBEntry(TBEntry entry, MultiTermExportConfig cfg, StringBuilder sb, int entrycnt, String imageDir)
        {
            this.JobInfo.CurrentGlobalProgress++;
            this.JobInfo.CurrentProgress++;

            //first of all count the number of non-forbidden terms in the entry
            int non_forb_cnt = 0;
            foreach (TBItem ti in entry.Languages)
                foreach (TBTerm term in ti.Terms)
                    if (!term.IsForbidden)
                        non_forb_cnt++;

            if (non_forb_cnt == 0)
                return;

            // entrycnt goes into the concept element, while the termbase's own entry.ID is written
            // separately as the "ID" descrip.
            sb.Append("\t<conceptGrp>\r\n\t\t<concept>");
            sb.Append(entrycnt.ToString());
            sb.Append("</concept>\r\n");
            sb.Append("\t\t<system type=\"entryClass\">0</system>\r\n");
            sb.Append("\t\t<transacGrp>\r\n\t\t\t<transac type=\"origination\">");
            sb.Append(escapeXMLContent(entry.Creator));
            sb.Append("</transac>\r\n\t\t\t<date>");
            addMultiDateTime(sb, entry.Created);
            sb.Append("</date>\r\n\t\t</transacGrp>\r\n");
            sb.Append("\t\t<transacGrp>\r\n\t\t\t<transac type=\"modification\">");
            sb.Append(escapeXMLContent(entry.Modifier));
            sb.Append("</transac>\r\n\t\t\t<date>");
            addMultiDateTime(sb, entry.LastModified);
            sb.Append("</date>\r\n\t\t</transacGrp>\r\n");
            //add id - <descrip type="ID">1</descrip>
            sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"ID\">");
            sb.Append(entry.ID);
            sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
            // Optional entry fields are written only when non-null and non-empty; their values are
            // escaped, but entry.ID is appended as it is.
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

            // The image folder is created only when the first entry with an image is written, so
            // exports without pictures create no folder.
            if (cfg.exportPictures && entry.Image != null)
            {
                if (!Directory.Exists(imageDir))
                {
                    Directory.CreateDirectory(imageDir);
                }
                // The file name comes from the image ID, and the reference is written even when
                // the image is missing and no file gets saved.
                String imgName = entry.Image.ID.ToString() + ".bmp";
                sb.Append("\t\t<descripGrp>\r\n\t\t\t<descrip type=\"Image\">");
                sb.Append(imgName);
                sb.Append("</descrip>\r\n\t\t</descripGrp>\r\n");
                // Scales the picture to fit 780 wide and 300 high while keeping its aspect ratio,
                // using integer division. For 1560x400 the width step gives 780x200 and the height
                // step leaves it; for 600x900 the height step gives 200x300.
                if (entry.Image.IsLoaded)
                {
                    Stream memstr = entry.Image.Data.ImageBytes;
                    var bmp2 = Image.FromStream(memstr);
                    int nw = bmp2.Width;
                    int nh = bmp2.Height;
                    if (nw > 780)
                    {
                        nh = nh * 780 / nw;
                        nw = 780;
                    }
                    if (nh > 300)
                    {
                        nw = nw * 300 / nh;
                        nh = 300;
                    }
                    using (var bit = new Bitmap(bmp2, new Size(nw, nh)))
                        bit.Save(imageDir + "/" + imgName, ImageFormat.Bmp);
                    bmp2.Dispose();
                }
                else if (!entry.Image.IsMissing)
                {
                    // An image that is neither loaded nor marked missing aborts the whole export
                    // with this exception.
                    throw new Exception("An image was not available during the export.");
                }
            }

            foreach (TBItem item in entry.Languages)
            {
                // Languages without a resource value are skipped here, as they are in the
                // definition and layout files, so the three files list the same languages.
                String s = resMultiLang.GetString(item.Language.Replace('-', '_'));
                if (s == null)
                {
                    continue;
                }
                // The value must contain ';': without it IndexOf returns -1 and Substring(0, -1)
                // throws. The part before ';' becomes the lang attribute and the part after it the
                // type attribute.
                string t = s.Substring(0, s.IndexOf(';'));
                s = s.Substring(s.IndexOf(';') + 1);
                sb.Append("\t\t<languageGrp>\r\n");
                sb.Append("\t\t\t<language type=\"");
                sb.Append(s);
                sb.Append("\" lang=\"");
                sb.Append(t);
                sb.Append("\"/>\r\n");
                if (hasValidData(item.Definition))
                {
                    sb.Append("\t\t\t<descripGrp>\r\n\t\t\t\t<descrip type=\"Definition\">");
                    sb.Append(escapeXMLContent(item.Definition));
                    sb.Append("</descrip>\r\n\t\t\t</descripGrp>\r\n");
                }
                // Forbidden terms are written first as language-level descrips, and only
                // non-forbidden terms become termGrp elements.
                foreach (TBTerm term in item.Terms)
                {
                    if (term.IsForbidden)
                    {
                        sb.Append("\t\t\t<descripGrp>\r\n\t\t\t\t<descrip type=\"Forbidden term\">");
                        sb.Append(escapeXMLContent(term.Text));
                        sb.Append("</descrip>\r\n\t\t\t</descripGrp>\r\n");
                    }
                }
                foreach (TBTerm term in item.Terms)
                {
                    if (!term.IsForbidden)
                    {
                        sb.Append("\t\t\t<termGrp>\r\n\t\t\t\t<term>");
                        sb.Append(escapeXMLContent(term.Text));
                        sb.Append("</term>\r\n");
                        // Each term repeats the entry's creator, modifier and dates, since no
                        // per-term transaction data is read here.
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
                        if (hasValidData(term.Example))
                        {
                            sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Usage example\">");
                            sb.Append(escapeXMLContent(term.Example));
                            sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
                        }
                        // Grammar values are shortened by neutralizeData before escaping; the
                        // usage example is written as it is.
                        if (hasValidData(term.GrammarPartOfSpeech))
                        {
                            sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Part of speech\">");
                            sb.Append(escapeXMLContent(neutralizeData(term.GrammarPartOfSpeech)));
                            sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
                        }
                        if (hasValidData(term.GrammarNumber))
                        {
                            sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Number (grammar)\">");
                            sb.Append(escapeXMLContent(neutralizeData(term.GrammarNumber)));
                            sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
                        }
                        if (hasValidData(term.GrammarGender))
                        {
                            sb.Append("\t\t\t\t<descripGrp>\r\n\t\t\t\t\t<descrip type=\"Gender (grammar)\">");
                            sb.Append(escapeXMLContent(neutralizeData(term.GrammarGender)));
                            sb.Append("</descrip>\r\n\t\t\t\t</descripGrp>\r\n");
                        }
                        sb.Append("\t\t\t</termGrp>\r\n");
                    }
                }
                sb.Append("\t\t</languageGrp>\r\n");
            }

            sb.Append("\t</conceptGrp>\r\n");
        }
		#endregion

		/// <summary>
		/// Fills the definition template from the termbase languages. %1% gets ItemLocale/ItemText
		/// pairs joined by "\r\n\t", %2% the text parts joined by '|', and %3% the locale parts
		/// joined by '|'. For values "x;X" and "y;Y", %2% becomes "X|Y" and %3% "x|y". Because
		/// xdtfile is changed in place, a second call finds no placeholders until initResources
		/// reloads it. With toFile false only the template is filled.
		/// </summary>
		protected void createXDTFile(TBInfo info, bool toFile)
		{
			StringBuilder locEntries = new StringBuilder();
			StringBuilder termLocEntries = new StringBuilder();
			StringBuilder termEntries = new StringBuilder();

            string s;
            foreach (String lang in info.Languages)
            {
                string t;
                s = resMultiLang.GetString(lang.Replace('-', '_'));
                if (s == null)
                {
                    continue;
                }
                // Splits at the first ';' in the same way as writeTBEntry, so a value without ';'
                // throws here as well.
                t = s.Substring(0, s.IndexOf(';'));
                s = s.Substring(s.IndexOf(';') + 1);
                locEntries.Append("<ItemLocale>");
                locEntries.Append(t);
                locEntries.Append("</ItemLocale>\r\n\t");
                locEntries.Append("<ItemText>");
                locEntries.Append(s);
                locEntries.Append("</ItemText>\r\n\t");

                termLocEntries.Append(s);
                termLocEntries.Append('|');

                termEntries.Append(t);
                termEntries.Append('|');
            }
            // Strips the trailing "\r\n\t" appended after the last ItemText. If no language had a
            // resource value the builders are empty and are left as they are.
            if (termEntries.Length > 0)
            {
                locEntries.Length -= 3;
                termLocEntries.Length -= 1;
                termEntries.Length -= 1;
            }
            xdtfile = xdtfile.Replace("%1%", locEntries.ToString());
            xdtfile = xdtfile.Replace("%2%", termLocEntries.ToString());
            xdtfile = xdtfile.Replace("%3%", termEntries.ToString());

            if (toFile)
            {
                // The definition file is written as UTF-8, unlike the XML and layout files, which
                // use UTF-16.
                using (StreamWriter sw = new StreamWriter(new FileStream(filepath + filename + ".xdt", FileMode.Create),
                                                  System.Text.Encoding.UTF8))
                {
                    sw.Write(xdtfile);
                }
            }
        }

        /// <summary>
        /// Appends one indented label line that maps field name s1 to display text s2; neither
        /// value is escaped.
        /// </summary>
        private void addLocEntry(ref StringBuilder sb1, String s1, String s2)
        {
            sb1.Append("        <label field=\"");
            sb1.Append(s1);
            sb1.Append("\">");
            sb1.Append(s2);
            sb1.Append("</label>\r\n");
        }

		/// <summary>
		/// Builds the layout labels in a fixed order: entry-level fields, a blank separator label,
		/// one label per known language, then "Term", another separator, and the descriptive
		/// fields. The field names must match the descrip type strings writeTBEntry writes.
		/// </summary>
		protected void createXDLFile(TBInfo info, bool toFile)
		{
			StringBuilder sb1 = new StringBuilder();
            #region Adding all fields to the sb

            addLocEntry(ref sb1, "Created by", resManString.GetString("Termbase.Entry.Field.Creator.Title", cultureInfo));
            addLocEntry(ref sb1, "Created on", resManString.GetString("Termbase.Entry.Field.Created.Title", cultureInfo));
            addLocEntry(ref sb1, "Modified by", resManString.GetString("Termbase.Entry.Field.Modifier.Title", cultureInfo));
            addLocEntry(ref sb1, "Modified on", resManString.GetString("Termbase.Entry.Field.LastModified.Title", cultureInfo));
            addLocEntry(ref sb1, "Entry class", resManString.GetString("Termbase.Entry.Field.Class", cultureInfo));
            addLocEntry(ref sb1, "Entry number", resManString.GetString("Termbase.Entry.Field.Number", cultureInfo));
            addLocEntry(ref sb1, "Entry level", resManString.GetString("Termbase.Entry.Field.Level", cultureInfo));
            sb1.Append("        <label field=\"\"/>\r\n");

            String s;
            foreach (String lang in info.Languages)
            {
                s = resMultiLang.GetString(lang.Replace('-', '_'));
                if (s != null)
                {
                    // Here a value without ';' does not throw: IndexOf gives -1, so the whole
                    // value is used as the field name.
                    s = s.Substring(s.IndexOf(';') + 1);
                    // The language's display name comes from Bridarix.Utils.Language in the output
                    // culture, not from the resource value.
                    addLocEntry(ref sb1, s, Bridarix.Utils.Language.GetLongName(lang, cultureInfo));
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
            #endregion
            // The placeholder includes its line break because each generated label line ends with
            // its own "\r\n".
            xdlfile = xdlfile.Replace("%1%\r\n", sb1.ToString());
            if (toFile)
            {
                using (StreamWriter sw = new StreamWriter(new FileStream(filepath + filename + ".xdl", FileMode.Create), System.Text.Encoding.Unicode))
                {
                    sw.Write(xdlfile);
                }
            }
        }

		/// <summary>
		/// Loads both templates from the resource assembly, so each call resets xdtfile and xdlfile
		/// to fresh copies with their placeholders. It also builds the culture from
		/// config.outputlang and the two resource managers.
		/// </summary>
		protected void initResources(string outputlang)
		{
            var asm = Assembly.Load("RentaZo.Resources");
            Stream data = asm.GetManifestResourceStream("RentaZo.Resources.MultiTerm.xdl");
            // The layout template is read as UTF-16; the definition template below uses the
            // reader's default decoding.
            StreamReader sr = new StreamReader(data, System.Text.Encoding.Unicode);
            xdlfile = sr.ReadToEnd();
            sr.Close();
            data.Close();
            data = asm.GetManifestResourceStream("RentaZo.Resources.MultiTerm.xdt");
            sr = new StreamReader(data);
            xdtfile = sr.ReadToEnd();
            sr.Close();
            data.Close();
            cultureInfo = new CultureInfo(config.outputlang);
            resMultiLang = new ResourceManager("RentaZo.Resources.MultitermLanguages", asm);
            // Case-insensitive lookup lets language codes match resource keys whatever their
            // casing.
            resMultiLang.IgnoreCase = true;
            resManString = new ResourceManager("RentaZo.Resources.ManualDialogTexts", asm);
        }
	}
}
