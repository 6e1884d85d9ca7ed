/*
 * Turns an open termbase into a TBX document whose header carries the XCS data-category
 * description, then zips it in the output folder together with resized copies of entry and meta
 * images. The static Export derives every path from the configured output file and creates the
 * three name lists; the instance Export opens an export handler, builds the XCS text in memory,
 * builds and writes the .tbx while saving images, zips the result and releases the handler in a
 * finally block. The XCS pass has to run first. It produces the text the header embeds, and it
 * fills the lists that tell the TBX writers which meta names take a scope suffix or a
 * multiple-picklist prefix, so that each descrip type in the body matches a descripSpec name. All
 * XML is built by string concatenation, and free text goes through escapeXMLContent.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using RentaZo.Termbase.Common;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using RentaZo.Common.ResFx;
using RentaZo.Common;
// The older entry model's names (032's TBEntryEx.cs, BridgeServiceObjects.cs: repeats, out) for the current classes.
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;
using TBItemEx = RentaZo.Termbase.Common.TBItem;
using TBTermEx = RentaZo.Termbase.Common.TBTerm;
using LanguageCodeMapper = Bridarix.Utils.LanguageCodeMapper;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Exports a readonly termbase to a TBX+XCS file.
	/// </summary>
	public class TBXExporter
	{
        #region member variables
        /// <summary>
        /// Set by Export through the direct-access helper and read by every body writer for entries
        /// and satellite images; it is null outside a running Export.
        /// </summary>
        protected ITBExportHandler tbExportHandler;
        protected TBProjectInfo tbInfo;
        protected bool exportPictures;
        protected string fileName;
        protected string filePath;
        protected string imageDir;
        protected string imageFolderName;
        protected string zipFilePath;
        /// <summary>
        /// Keys of the form scope name followed by meta name, for example "TermTermColor", added by
        /// the XCS pass for value-set definitions that allow several values; writeMetasToTBXFile
        /// builds the same key to choose the xMultiplePicklist_ prefix.
        /// </summary>
        protected List<string> multiplePicklistMetas;
        /// <summary>
        /// Every meta name already written to the XCS, across all scopes; a name seen a second time
        /// marks a definition that needs a scope suffix.
        /// </summary>
        protected List<string> metaNames;
        /// <summary>
        /// Keys of the form meta name followed by scope name, for example "NoteTerm", for
        /// definitions whose data-category name got the "_mmq_" plus scope suffix; the key order is
        /// the reverse of multiplePicklistMetas.
        /// </summary>
        protected List<string> metasWithSuffix;
        /// <summary>
        /// Unused by the shown code; createTBXFile writes the TBX text to disk directly instead of
        /// keeping it here.
        /// </summary>
        protected string tbxFile;
        /// <summary>
        /// The complete XCS document text, set by createXCSFile and pasted into the TBX header, so
        /// it must be filled before createTBXFile runs.
        /// </summary>
        protected string xcsFile;
        #endregion
		/// <summary>
		/// Static method to export a term base to TBX+XCS.
		/// </summary>
		/// <param name="tbInfo">TBProjectInfo object, with the term base open.</param>
		/// <param name="config">Export configuration.</param>
		public static void Export(TBProjectInfo tbInfo, TBXExportConfig config)
		{
			// Each call uses a fresh exporter, so the name lists start empty and suffix decisions
			// never carry over between exports.
			TBXExporter exporter = new TBXExporter();
			exporter.tbInfo = tbInfo;
            exporter.exportPictures = config.ExportPictures;
            // For an output path C:\out\tb.tbx this gives fileName "tb" and filePath "C:\out". The
            // .tbx, the media_tb image folder and tb.zip are all placed in C:\out.
            exporter.fileName = Path.GetFileNameWithoutExtension(config.OutputFilePath);
            exporter.filePath = Path.GetDirectoryName(config.OutputFilePath);
            // The output folder is the termbase's own export folder (the server's TBXExport\<guid>),
            // so it is wiped recursively before anything is written and no file of an earlier export
            // stays; the folder is recreated when the TBX is written.
            if(Directory.Exists(exporter.filePath))
            {
                Directory.Delete(exporter.filePath, true);
            }
            // The image folder name goes into each xref target as a relative path and also
            // prefixes the zip entry names, so the links in the TBX still resolve after unzipping.
            exporter.imageFolderName = "media_" + exporter.fileName;
            // The image folder is not created here; exportImage creates it when the first picture
            // is written, so an export without pictures has no image folder and the zip gets no
            // image entries.
            exporter.imageDir = Path.Combine(exporter.filePath, exporter.imageFolderName);
            exporter.zipFilePath = Path.Combine(exporter.filePath, exporter.fileName + ".zip");

            exporter.multiplePicklistMetas = new List<string>();
            exporter.metaNames = new List<string>();
            exporter.metasWithSuffix = new List<string>();

			// Runs the export and lets any exception pass to the caller.
			exporter.Export();
		}
		
        /// <summary>
        /// Runs the three steps in the order they depend on each other: XCS text, then TBX, then
        /// zip.
        /// </summary>
        public void Export()
        {
            // The handler must return image data, otherwise exportImage would find pictures
            // unloaded.
            // The local termbase's export handler, through the helper the termbase screens use.
            TBDirectAccessHelper.InitTBExportHandler(tbInfo.GlobalInfo, out tbExportHandler, false);
            tbExportHandler.ReturnImages = true;
            try
            {
                // With toFile false the XCS is kept only in xcsFile. This call also fills
                // metaNames, metasWithSuffix and multiplePicklistMetas, which the TBX writers
                // read.
                createXCSFile(tbInfo, false);
                // Images are written to disk during this step, which is why zipFiles can only run
                // after it.
                createTBXFile(true);
                zipFiles();
            }
            finally
            {
                if (tbExportHandler != null)
                {
                    TBDirectAccessHelper.UnInitTBExportHandler(tbInfo.GlobalInfo, ref tbExportHandler);
                }
                // Cleared even when it was already null, so the instance holds no handler after
                // the export.
                tbExportHandler = null;
            }
        }

        /// <summary>
        /// Builds the whole document in memory and, when toFile is true, writes it as fileName.tbx
        /// in UTF-8; a StreamWriter with Encoding.UTF8 writes a byte order mark at the start.
        /// </summary>
        protected void createTBXFile(bool toFile)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
			// The root martif element opened here is closed only after the header and the whole
			// body have been appended.
			sb.AppendLine(@"<!DOCTYPE martif SYSTEM ""TBXcoreStructV02.dtd"">");
			sb.AppendLine(@"<martif type=""TBX"" xml:lang=""en"">");
			
            writeHeaderNodeToTBXFile(sb);
            writeTextNodeToTBXFile(sb);

			sb.AppendLine(@"</martif>");
			
            if (toFile)
            {
                // Static Export deleted this folder, but exportImage may already have recreated it
                // while writing pictures, so the existence check covers both cases.
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                // FileMode.Create overwrites an existing file of the same name.
                StreamWriter writer = new StreamWriter(new FileStream(Path.Combine(filePath, fileName + ".tbx"), FileMode.Create), Encoding.UTF8);
                writer.Write(sb.ToString());
                writer.Close();
            }
		}

        /// <summary>
        /// Writes an empty title and source description; the only real content of the header is the
        /// embedded XCS text.
        /// </summary>
        protected void writeHeaderNodeToTBXFile(StringBuilder sb)
        {
            sb.AppendLine("\t<martifHeader>");

            sb.AppendLine("\t\t<fileDesc>");
            sb.AppendLine("\t\t\t<titleStmt>");
            sb.AppendLine("\t\t\t\t<title></title>");
            sb.AppendLine("\t\t\t</titleStmt>");
            sb.AppendLine("\t\t\t<sourceDesc>");
            sb.AppendLine("\t\t\t\t<p></p>");
            sb.AppendLine("\t\t\t</sourceDesc>");
            sb.AppendLine("\t\t</fileDesc>");

            sb.AppendLine("\t\t<encodingDesc>");
            sb.AppendLine("\t\t\t<p type=\"XCSContent\">");
            // The XCS goes in as it is, declaration and DOCTYPE included: TBXImporter cuts it out
            // as text, up to </TBXXCS>, and writes it as the XCS file.
            sb.Append(xcsFile);
            sb.AppendLine("\t\t\t</p>");
            sb.AppendLine("\t\t</encodingDesc>");
            sb.AppendLine("\t</martifHeader>");
        }

        protected void writeTextNodeToTBXFile(StringBuilder sb)
        {
            sb.AppendLine("\t<text>");
            writeBodyNodeToTBXFile(sb);
            sb.AppendLine("\t</text>");
        }

        /// <summary>
        /// Reads entries by index from 0 to ItemCount minus 1 and skips any index where the handler
        /// returns null, so the body may hold fewer termEntry elements than ItemCount.
        /// </summary>
        protected void writeBodyNodeToTBXFile(StringBuilder sb)
        {
            sb.AppendLine("\t\t<body>");
            for (int i = 0; i < tbExportHandler.ItemCount; i++)
            {
                TBEntryEx entry = tbExportHandler.GetItemEntry(i);
                if (entry != null)
                {
                    writeTBEntryToTBXFile(entry, this.imageDir, sb);
                }
            }
            sb.AppendLine("\t\t</body>");
        }

        /// <summary>
        /// Always writes the Creator and creation-time groups; the other standard fields get a
        /// descripGrp only when they are non-empty, and the entry image comes before the custom
        /// metas and the language sets. Creator must not be null, because escapeXMLContent calls
        /// Replace on it.
        /// </summary>
        protected void writeTBEntryToTBXFile(TBEntryEx entry, string imageDir, StringBuilder sb)
        {
            // The eid- prefix on the numeric entry ID is the same one the term IDs in this entry
            // use.
            sb.AppendLine(string.Format("\t\t\t<termEntry id=\"eid-{0}\">", entry.ID));
            sb.AppendLine("\t\t\t\t<descripGrp>");
            sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"Creator\">{0}</descrip>", escapeXMLContent(entry.Creator)));
            sb.AppendLine("\t\t\t\t</descripGrp>");
            sb.AppendLine("\t\t\t\t<descripGrp>");
            // The xDate_ prefix marks this value as a date in the same way writeMetasToTBXFile
            // marks date metas.
            sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"xDate_CreateTime\">{0}</descrip>", getDateString(entry.Created)));
            sb.AppendLine("\t\t\t\t</descripGrp>");
            if (!string.IsNullOrEmpty(entry.Domain))
            {
                sb.AppendLine("\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"Domain\">{0}</descrip>", escapeXMLContent(entry.Domain)));
                sb.AppendLine("\t\t\t\t</descripGrp>");
            }
            if (!string.IsNullOrEmpty(entry.Subject))
            {
                sb.AppendLine("\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"Subject\">{0}</descrip>", escapeXMLContent(entry.Subject)));
                sb.AppendLine("\t\t\t\t</descripGrp>");
            }
            if (!string.IsNullOrEmpty(entry.ClientID))
            {
                sb.AppendLine("\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"Client\">{0}</descrip>", escapeXMLContent(entry.ClientID)));
                sb.AppendLine("\t\t\t\t</descripGrp>");
            }
            if (!string.IsNullOrEmpty(entry.ProjectID))
            {
                sb.AppendLine("\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"Project\">{0}</descrip>", escapeXMLContent(entry.ProjectID)));
                sb.AppendLine("\t\t\t\t</descripGrp>");
            }
            if (!string.IsNullOrEmpty(entry.Note))
            {
                sb.AppendLine("\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"Note\">{0}</descrip>", escapeXMLContent(entry.Note)));
                sb.AppendLine("\t\t\t\t</descripGrp>");
            }
            if (!string.IsNullOrEmpty(entry.ImageCaption))
            {
                sb.AppendLine("\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t<descrip type=\"ImageCaption\">{0}</descrip>", escapeXMLContent(entry.ImageCaption)));
                sb.AppendLine("\t\t\t\t</descripGrp>");
            }
            // Passes the entry image under the data-category name "Image", so its xref type
            // becomes xImage_Image; nothing is written when pictures are off or the image is null.
            exportImage(entry.Image, "Image", "\t\t\t\t", sb);
            writeMetasToTBXFile(entry.CustomMetas.MetaInfos, "\t\t\t\t", sb);
                        
            foreach (TBItemEx langItem in entry.Languages)
            {
                writeTBItemToTBXFile(langItem, entry.ID, sb);
            }
            sb.AppendLine("\t\t\t</termEntry>");
        }

        /// <summary>
        /// A language with no terms is left out completely, so its definition and custom metas are
        /// not exported either.
        /// </summary>
        protected void writeTBItemToTBXFile(TBItemEx item, int entryId, StringBuilder sb)
        {
            if (item.Terms.Count == 0)
            {
                return;
            }

            // The TBX uses the mapped non-ISO code for xml:lang, and writeLanguagesToXCS uses the
            // same mapping, so langSet codes match the XCS language list.
            string lnc = LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(item.Language);
            sb.AppendLine(string.Format("\t\t\t\t<langSet xml:lang=\"{0}\">", lnc));
            if (!string.IsNullOrEmpty(item.Definition))
            {
                sb.AppendLine("\t\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t\t<descrip type=\"Definition\">{0}</descrip>", escapeXMLContent(item.Definition)));
                sb.AppendLine("\t\t\t\t\t</descripGrp>");
            }

            writeMetasToTBXFile(item.CustomMetas.MetaInfos, "\t\t\t\t\t", sb);
            foreach (TBTermEx term in item.Terms)
            {
                writeTBTermToTBXFile(term, entryId, lnc, sb);
            }
            sb.AppendLine("\t\t\t\t</langSet>");
        }

        /// <summary>
        /// Always writes CaseSense, xBool_Forbidden and PartialTreshold. Example, gender, number
        /// and part of speech are written only when present, and grammar fields equal to "------"
        /// are left out.
        /// </summary>
        protected void writeTBTermToTBXFile(TBTermEx term, int entryId, string langNonIsoCode, StringBuilder sb)
        {
            sb.AppendLine("\t\t\t\t\t<tig>");
            // For entry 12, term 3 and language code X the term id becomes "tid-12-X-3", which
            // makes term ids unique across the whole file.
            sb.AppendLine(string.Format("\t\t\t\t\t\t<term id=\"tid-{0}-{1}-{2}\">{3}</term>", entryId.ToString(), langNonIsoCode, term.ID.ToString(), escapeXMLContent(term.Text)));
            sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
            // The enum is written by name, which matches the picklist listed for case-sense
            // definitions in the XCS.
            sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"CaseSense\">{0}</descrip>", term.CaseSense.ToString()));
            sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            if (!string.IsNullOrEmpty(term.Example))
            {
                sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"Example\">{0}</descrip>", escapeXMLContent(term.Example)));
                sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            }
            if (hasValidData(term.GrammarGender))
            {
                sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"GrammarGender\">{0}</descrip>", escapeXMLContent(term.GrammarGender)));
                sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            }
            if (hasValidData(term.GrammarNumber))
            {
                sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"GrammarNumber\">{0}</descrip>", escapeXMLContent(term.GrammarNumber)));
                sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            }
            if (hasValidData(term.GrammarPartOfSpeech))
            {
                sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"GrammarPartOfSpeech\">{0}</descrip>", escapeXMLContent(term.GrammarPartOfSpeech)));
                sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            }
            sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
            // Bool.ToString gives "True" or "False".
            sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"xBool_Forbidden\">{0}</descrip>", term.IsForbidden.ToString()));
            sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
            sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"PartialTreshold\">{0}</descrip>", term.PartialMatch.ToString()));
            sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            // A null or empty boundary array writes no group at all.
            if (term.PrefixBoundaries != null && term.PrefixBoundaries.Length > 0)
            {
                sb.AppendLine("\t\t\t\t\t\t<descripGrp>");
                sb.AppendLine(string.Format("\t\t\t\t\t\t\t<descrip type=\"PrefixBoundaries\">{0}</descrip>", getPrefixBoundariesString(term.PrefixBoundaries)));
                sb.AppendLine("\t\t\t\t\t\t</descripGrp>");
            }
            writeMetasToTBXFile(term.CustomMetas.MetaInfos, "\t\t\t\t\t\t", sb);
            sb.AppendLine("\t\t\t\t\t</tig>");
        }

        /// <summary>
        /// Writes one descripGrp per meta value, or one xref for an image value. The descrip type
        /// is built as prefix plus name plus suffix so it equals the name the XCS pass gave the
        /// definition of that scope.
        /// </summary>
        protected void writeMetasToTBXFile(List<TBMetaInfo> metas, string prefixTabs, StringBuilder sb)
        {
            string metaNameSuffix;
            foreach (TBMetaInfo metaInfo in metas)
            {
                metaNameSuffix = string.Empty;

                // The key is name then scope, matching the order in which
                // writeMetaDataDefinitonsToXCS stored it.
                if (metasWithSuffix.Contains(metaInfo.Name + metaInfo.Scope.ToString()))
                {
                    metaNameSuffix = "_mmq_" + metaInfo.Scope.ToString();
                }
                if (metaInfo.Value is TBImageValue)
                {
                    TBSatelliteProxy<TBImage> image = (metaInfo.Value as TBImageValue).Value;
                    // Image values that the handler has not loaded are fetched as satellite
                    // resources by ID before export; if loading still fails, exportImage throws
                    // unless the image is flagged missing.
                    if (!image.IsLoaded)
                    {
                        image.LoadResource((TBImage)tbExportHandler.GetSatelliteResource(image.ID));
                    }
                    exportImage(image, metaInfo.Name + metaNameSuffix, prefixTabs, sb);
                    // Image metas are written only as xref elements, so the descripGrp code below
                    // handles every other value type.
                    continue;                    
                }

                string dataCatTypePrefix = string.Empty;
                // The multiple-picklist check comes first, so a value-set meta registered as
                // allowing several values gets that prefix whatever its value type. String values
                // and single-choice picklists get no prefix.
                if (multiplePicklistMetas.Contains(metaInfo.Scope.ToString() + metaInfo.Name))
                {
                    dataCatTypePrefix = "xMultiplePicklist_";
                }
                else if (metaInfo.Value is TBIntegerValue)
                {
                    dataCatTypePrefix = "xInteger_";
                }
                else if (metaInfo.Value is TBIntegerVectorValue)
                {
                    dataCatTypePrefix = "xIntegerVector_";
                }
                else if (metaInfo.Value is TBFloatingPointValue)
                {
                    dataCatTypePrefix = "xFloat_";
                }
                else if (metaInfo.Value is TBDateTimeValue)
                {
                    dataCatTypePrefix = "xDate_";
                }
                else if (metaInfo.Value is TBBooleanValue)
                {
                    dataCatTypePrefix = "xBool_";
                }
                sb.AppendLine(prefixTabs + "<descripGrp>");
                if (metaInfo.Value is TBDateTimeValue)
                {
                    // Dates go through getDateString, so they are exported as UTC.
                    sb.AppendLine(string.Format(prefixTabs + "\t<descrip type=\"{0}\">{1}</descrip>", dataCatTypePrefix + metaInfo.Name + metaNameSuffix, getDateString((DateTime)metaInfo.Value.ValueAsObject)));
                }
                else if (metaInfo.Value is TBIntegerVectorValue)
                {
                    string vectorString = string.Empty;
                    // Joins the integers with ';' and drops the trailing one, so {4, 7, 9} becomes
                    // "4;7;9" and an empty vector becomes an empty element.
                    foreach (int item in (metaInfo.Value as TBIntegerVectorValue).Value)
                    {
                        vectorString += item.ToString() + ";";
                    }
                    vectorString = vectorString.TrimEnd(';');
                    sb.AppendLine(string.Format(prefixTabs + "\t<descrip type=\"{0}\">{1}</descrip>", dataCatTypePrefix + metaInfo.Name + metaNameSuffix, vectorString));
                }
                else
                {
                    // Every other type, floats included, uses the value's ToString, which follows
                    // the current culture.
                    sb.AppendLine(string.Format(prefixTabs + "\t<descrip type=\"{0}\">{1}</descrip>", dataCatTypePrefix + metaInfo.Name + metaNameSuffix, escapeXMLContent(metaInfo.Value.ValueAsObject.ToString())));
                }
                sb.AppendLine(prefixTabs + "</descripGrp>");
            }
        }

        /// <summary>
        /// When pictures are on and the image is loaded, writes an xref pointing at
        /// media_&lt;name&gt;/&lt;recommended filename&gt; and saves a copy shrunk to fit 780 by
        /// 300 pixels. Nothing is written when pictures are off, the image is null or it is flagged
        /// missing; any other unloaded image aborts the export.
        /// </summary>
        protected void exportImage(TBSatelliteProxy<TBImage> image, string metaName, string prefixTabs, StringBuilder sb)
        {
            if (exportPictures && image != null)
            {
                if (!Directory.Exists(imageDir))
                {
                    Directory.CreateDirectory(imageDir);
                }

                if (image.IsLoaded)
                {
                    string filename = image.RecommendedFilename;

                    // The xref is appended before the image is decoded, so if decoding throws, the
                    // export stops with the xref already in the buffer.
                    sb.AppendLine(prefixTabs + string.Format("<xref type=\"xImage_{0}\" target=\"{1}\" />", metaName, imageFolderName + "/" + filename));

                    using (Stream imgStream = image.Data.ImageBytes)
                    using (System.Drawing.Image img = System.Drawing.Image.FromStream(imgStream))
                    {
                    int width = img.Width;
                    int height = img.Height;
                    // The width is capped first and the height second, with integer arithmetic,
                    // keeping the aspect ratio. For 1560x400 the width step gives 780x200. For
                    // 1000x1000 it gives 780x780, and the height step then gives 300x300.
                    if (width > 780)
                    {
                        height = (height * 780) / width;
                        width = 780;
                    }
                    if (height > 300)
                    {
                        width = (width * 300) / height;
                        height = 300;
                    }
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(img, new System.Drawing.Size(width, height)))
                    {
                    // The copy is always saved in BMP format under the recommended filename,
                    // whatever extension that filename carries.
                    bmp.Save(imageDir + "/" + filename, ImageFormat.Bmp);
                    }
                    }
                }
                else if(!image.IsMissing)
                { 
                    // A loaded image is exported and a missing one is skipped silently. Only an
                    // image that is neither loaded nor missing stops the export.
                    throw new Exception("An image was not available during the export.");
                }
            }
        }

        /// <summary>
        /// The ampersand is replaced first so the entities added for the other characters are not
        /// escaped again. Non-breaking spaces (char 160) become ordinary spaces. The input must not
        /// be null.
        /// </summary>
        protected string escapeXMLContent(string text)
        {
            return text.Replace("&", "&amp;")
                       .Replace("<", "&lt;")
                       .Replace(">", "&gt;")
                       .Replace("\"", "&quot;")
                       .Replace(((char)160).ToString(), " ");
        }

        protected string getDateString(DateTime date)
        {
            // A DateTime whose Kind is Unspecified is treated as local time by ToUniversalTime, so
            // values are shifted by the local offset.
            date = date.ToUniversalTime();
            // T and Z are literals in this custom format, so the result has the form
            // yyyy-MM-ddTHH:mm:ssZ and uses the invariant culture regardless of the user's locale.
            return date.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Joins with ';' and drops the trailing separator, so {2, 5} gives "2;5".
        /// </summary>
        protected string getPrefixBoundariesString(int[] boundaries)
        {
            string result = string.Empty;
            foreach (int item in boundaries)
            {
                result += item.ToString() + ";";
            }
            return result.TrimEnd(';');
        }

        /// <summary>
        /// Besides null and empty, the exact string "------" counts as no value, so grammar fields
        /// holding it are left out of the TBX.
        /// </summary>
        protected bool hasValidData(string s)
        {
            if (s == null) return false;
            if (s == "") return false;
            if (s == "------") return false;
            return true;
        }

        /// <summary>
        /// Builds the XCS language list and data-category definitions and stores the text in
        /// xcsFile. It also fills the name lists that the TBX pass depends on, so it must run
        /// before createTBXFile.
        /// </summary>
        protected void createXCSFile(TBProjectInfo info, bool toFile)
		{
			StringBuilder sb = new StringBuilder();
			
			sb.AppendLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
			sb.AppendLine(@"<!DOCTYPE TBXXCS SYSTEM ""tbxxcsdtd.dtd"">");
			sb.AppendLine(@"<TBXXCS name=""master"" version=""0.4"" lang=""en"">");			
			
			sb.AppendLine(@"	<header>");
			sb.AppendLine(@"		<title>TBX XCS file</title>");
			sb.AppendLine(@"	</header>");
			
            writeLanguagesToXCS(info.GlobalInfo.Languages, sb);
			
			sb.AppendLine(@"	<datCatSet>");

            // The definitions come from the termbase looked up by the project's Guid, not from the
            // export handler.
            writeAllMetaDataDefinitionsToXCS(TBFunctions.GetTB(info.Guid).MetaDefinitions, sb);

			sb.AppendLine(@"	</datCatSet>");
			sb.AppendLine(@"</TBXXCS>");

            xcsFile = sb.ToString();
            if (toFile)
            {
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                StreamWriter writer = new StreamWriter(new FileStream(Path.Combine(filePath, fileName + ".xcs"), FileMode.Create), Encoding.UTF8);
                writer.Write(sb.ToString());
                writer.Close();
            }
		}		
		
		/// <summary>
		/// Writes all languages in the term base
		/// </summary>
		protected void writeLanguagesToXCS(System.Collections.Specialized.StringCollection languages, StringBuilder sb)
        {
            sb.AppendLine("\t<languages>");
            foreach (string lang in languages)
            {
                sb.AppendLine("\t\t<langInfo>");
                sb.AppendLine("\t\t\t<langCode>" + LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(lang) + "</langCode>");
                // The long language name is inserted without escaping.
                sb.AppendLine("\t\t\t<langName>" + new RentaZo.Languages.Language(lang).LongName + "</langName>");
                sb.AppendLine("\t\t</langInfo>");
            }
            sb.AppendLine("\t</languages>");
        }

		/// <summary>
		/// Writes all metadefinitions in the term base.
		/// </summary>
		protected void writeAllMetaDataDefinitionsToXCS(TBMetaDefinitionData metaDefs, StringBuilder sb)
		{
            // Definitions are grouped by scope so they can be written in a fixed order, entry,
            // then language, then term. That order decides which scope keeps a shared meta name
            // without a suffix.
            List<TBMetaDefinition> termbaseDefs = new List<TBMetaDefinition>();
            List<TBMetaDefinition> entryDefs = new List<TBMetaDefinition>();
            List<TBMetaDefinition> langSetDefs = new List<TBMetaDefinition>();
            List<TBMetaDefinition> termDefs = new List<TBMetaDefinition>();

            //Grouping the metaDefinitions by scope.
            foreach (TBMetaDefinition metaDef in metaDefs.Definitions)
            {
                if (metaDef.Scope == TBMetaScope.Global)
                    termbaseDefs.Add(metaDef);
                else if (metaDef.Scope == TBMetaScope.Entry)
                    entryDefs.Add(metaDef);
                else if (metaDef.Scope == TBMetaScope.Language)
                    langSetDefs.Add(metaDef);
                else if (metaDef.Scope == TBMetaScope.Term)
                    termDefs.Add(metaDef);
            }
            //Write the entry, language and term level definitions to the xcs file.
            writeMetaDataDefinitonsToXCS(entryDefs, TBMetaScope.Entry, sb);
            // Language definitions come after entry ones, so a language meta sharing a name with
            // an entry meta is the one that gets "_mmq_Language".
            writeMetaDataDefinitonsToXCS(langSetDefs, TBMetaScope.Language, sb);
            writeMetaDataDefinitonsToXCS(termDefs, TBMetaScope.Term, sb);
        }

        /// <summary>
        /// Writes one descripSpec, or one xrefSpec for images, per definition. Along the way it
        /// records in the name lists which names need a suffix and which are multiple picklists,
        /// and writeMetasToTBXFile reads those lists later.
        /// </summary>
        protected void writeMetaDataDefinitonsToXCS(List<TBMetaDefinition> metaDefs, TBMetaScope scope, StringBuilder sb)
        {
            foreach (TBMetaDefinition metaDef in metaDefs)
			{
                string metaNameSuffix = string.Empty;
                // The first scope to use a name keeps it as is and every later scope gets "_mmq_"
                // plus its scope name. For a "Note" defined at entry and term level, the entry one
                // stays "Note" and the term one becomes "Note_mmq_Term".
                if (metaNames.Contains(metaDef.Name))
                {
                    metaNameSuffix = "_mmq_" + scope.ToString();
                    metasWithSuffix.Add(metaDef.Name + scope.ToString());
                }
                else
                {
                    metaNames.Add(metaDef.Name);
                }
				
                //Write definition for image meta.
                if (metaDef is TBImageMetaDefinition)
                {
                    // Image definitions become xrefSpec elements named xImage_<name>, the same
                    // type string exportImage writes, and get no levels element.
                    sb.AppendLine(string.Format("\t\t<xrefSpec name=\"xImage_{0}\" datcatId=\"\">", metaDef.Name + metaNameSuffix));
                    sb.AppendLine("\t\t\t<contents />");
                    sb.AppendLine("\t\t</xrefSpec>");
                    continue;
                }

                string dataCatTypePrefix = string.Empty;
                if (metaDef is TBIntegerMetaDefinition)
                {
                    dataCatTypePrefix = "xInteger_";
                }
                else if (metaDef is TBIntegerVectorMetaDefinition)
                {
                    dataCatTypePrefix = "xIntegerVector_";
                }
                else if (metaDef is TBFloatingPointMetaDefinition)
                {
                    dataCatTypePrefix = "xFloat_";
                }
                else if (metaDef is TBDateTimeMetaDefinition)
                {
                    dataCatTypePrefix = "xDate_";
                }
                else if (metaDef is TBBooleanMetaDefinition)
                {
                    dataCatTypePrefix = "xBool_";
                }
                else if (metaDef is TBValueSetMetaDefinition && !metaDef.Unique)
                {
                    dataCatTypePrefix = "xMultiplePicklist_";
                    // Stored as scope then name, the order writeMetasToTBXFile checks.
                    multiplePicklistMetas.Add(scope.ToString() + metaDef.Name);
                }

                sb.AppendLine(string.Format("\t\t<descripSpec name=\"{0}\" datcatId=\"\">", dataCatTypePrefix + metaDef.Name + metaNameSuffix));
                if (metaDef is TBValueSetMetaDefinition)
                {
                    // Allowed values are joined with spaces, so a value that itself contains a
                    // space cannot be told apart from two values in the list.
                    sb.AppendLine(string.Format("\t\t\t<contents datatype=\"picklist\">{0}</contents>", getPicklistItemsString((metaDef as TBValueSetMetaDefinition).AllowedValues)));
                }
                else if (metaDef is TBCaseSenseMetaDefinition)
                {
                    sb.AppendLine(string.Format("\t\t\t<contents datatype=\"picklist\">{0}</contents>", getPicklistItemsString(typeof(TBCaseSense))));
                }
                else if (metaDef is TBPartialMatchMetaDefinition)
                {
                    sb.AppendLine(string.Format("\t\t\t<contents datatype=\"picklist\">{0}</contents>", getPicklistItemsString(typeof(TBPartialMatch))));
                }
                else if (metaDef is TBImageMetaDefinition)
                {
                    sb.AppendLine("\t\t\t<contents datatype=\"plainText\" targetType=\"binaryData\"/>");
                }
                else
                {
                    sb.AppendLine("\t\t\t<contents datatype=\"plainText\"/>");
                }
                // Any scope other than these three writes no levels element.
                switch (scope)
                {
                    case TBMetaScope.Entry:
                        sb.AppendLine("\t\t\t<levels>termEntry</levels>");
                        break;
                    case TBMetaScope.Language:
                        sb.AppendLine("\t\t\t<levels>langSet</levels>");
                        break;
                    case TBMetaScope.Term:
                        sb.AppendLine("\t\t\t<levels>term</levels>");
                        break;
                }
                sb.AppendLine("\t\t</descripSpec>");

            }
        }
        
        /// <summary>
        /// Joins with single spaces and trims the end, so {"Red", "Green", "Blue"} gives "Red Green
        /// Blue" and an empty list gives "".
        /// </summary>
        protected string getPicklistItemsString(List<string> items)
        {
            string result = string.Empty;
            foreach (string item in items)
            {
                result += item + " ";
            }
            return result.TrimEnd(' ');
        }

        /// <summary>
        /// Returns the enum names in a fixed order for the two supported enums and "" for any other
        /// type.
        /// </summary>
        protected string getPicklistItemsString(Type enumType)
        {
            if (enumType == typeof(TBCaseSense))
            {
                return TBCaseSense.Insensitive.ToString() + " " + TBCaseSense.Near.ToString() + " " + TBCaseSense.Strict.ToString();
            }
            if (enumType == typeof(TBPartialMatch))
            {
                return TBPartialMatch.None.ToString() + " " + TBPartialMatch.Half.ToString() + " " + TBPartialMatch.Prefix.ToString() + " " + TBPartialMatch.Custom.ToString();
            }
            return "";
        }        

        /// <summary>
        /// Packs the .tbx and each file directly inside the image folder into fileName.zip at
        /// maximum compression, with entry names relative to filePath, so C:\out\media_tb\p.bmp is
        /// stored as media_tb\p.bmp. The zip itself is not in the list, although it lies in the
        /// same folder.
        /// </summary>
        protected void zipFiles()
		{
            using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(zipFilePath)))
            {
                zipOutputStream.SetLevel(9);
                byte[] buffer = new byte[4096];
                List<string> filesToCompress = new List<string>();
                filesToCompress.Add(Path.Combine(filePath, fileName + ".tbx"));
                int startFolderLength = filePath.Length;
                
                if (Directory.Exists(imageDir))
                {
                    // This folder marker ends with a backslash and the loop below skips such
                    // paths, so the archive holds no separate folder entry; folders come only from
                    // the entry paths.
                    filesToCompress.Add(imageDir + "\\");
                    // GetFiles is not recursive, so only files directly inside the image folder
                    // are packed.
                    foreach (string currentFile in Directory.GetFiles(imageDir))
                    {
                        filesToCompress.Add(currentFile);
                    }
                }
                foreach (string currentfile in filesToCompress)
                {
                    if (!currentfile.EndsWith("\\"))
                    {
                        try
                        {
                            // Drops filePath and the separator after it to get the path relative
                            // to the output folder.
                            ZipEntry entry = new ZipEntry(currentfile.Substring(startFolderLength + 1));
                            entry.DateTime = DateTime.Now;
                            zipOutputStream.PutNextEntry(entry);
                        }
                        catch (Exception) 
                        {
                            Console.WriteLine();
                        }
                        using (FileStream fileStreamIn = File.OpenRead(currentfile))
                        {
                            int sourceBytes;

                            do
                            {
                                // Copies in 4096-byte chunks until Read returns 0; writing that
                                // final zero-length chunk adds nothing.
                                sourceBytes = fileStreamIn.Read(buffer, 0, buffer.Length);
                                zipOutputStream.Write(buffer, 0, sourceBytes);
                            }
                            while (sourceBytes > 0);

                        }
                    }
                }
                zipOutputStream.Finish();
                zipOutputStream.Close();
            }
        }

        #region setUpTestingPurposes
        /// <summary>
        /// Builds a local termbase at a fixed path in three sessions: create it with three
        /// languages, default and custom definitions and global metas; reopen it to extend the
        /// TermColor picklist and add a definition and a global meta; then add an entry with
        /// English and Hungarian terms and update it with an added forbidden term and a picture. It
        /// returns the final termbase info.
        /// </summary>
        private TBGlobalInfo createTestTB()
        {
            string tbLocation = @"d:\temp\Test TB name";

            try
            {
                // If the engine cannot delete an existing termbase, its folder is removed directly
                // so that Create starts on an empty location.
                TBEngineWrapper.TermBase.Delete(tbLocation);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.StackTrace);
                if (Directory.Exists(tbLocation))
                {
                    Directory.Delete(tbLocation, true);
                }
            }

            TBGlobalInfo gi = new TBGlobalInfo(ResourceType.Local, "Test TB name", tbLocation, "", "domain XYZ", "subject XYZ", "This is a test term base", "Test Author", "client XYZ", "project XYZ", false, false, false, false);
            gi.Languages.Add("eng");
            gi.Languages.Add("hun");
            gi.Languages.Add("ger-DE");

            TBMetaDefinitionData md = new TBMetaDefinitionData(TBEngineWrapper.TermBase.DefaultMetaDefinitions);
            md.Definitions.Add(new TBValueSetMetaDefinition("TermColor", TBMetaScope.Term, false, false, "The color of the phrase -- for fun.", true, true, null, new List<string>(new string[] { "Red", "Green", "Blue" })));
            md.Definitions.Add(new TBFloatingPointMetaDefinition("Importance", TBMetaScope.Entry, false, false, "Describes how important an entry is.", true, false, null));
            md.Definitions.Add(new TBStringMetaDefinition("Credits", TBMetaScope.Global, false, false, "People who have contributed to this term base.", false, false, null));

            TBMetaData initialCustomMetas = new TBMetaData(TBMetaScope.Global);
            initialCustomMetas.MetaInfos.Add(new TBMetaInfo("Credits", TBMetaScope.Global, new TBStringValue("John Doe")));
            initialCustomMetas.MetaInfos.Add(new TBMetaInfo("Credits", TBMetaScope.Global, new TBStringValue("Jane Doe")));

            // The created termbase is closed at once so the following Open calls work on the
            // stored state.
            using (TBEngineWrapper.TermBase tbCreated = TBEngineWrapper.TermBase.Create(gi, md, initialCustomMetas))
            {
            }

            using (TBEngineWrapper.TermBase tb = TBEngineWrapper.TermBase.Open(tbLocation))
            {
                using (TBEngineWrapper.BuildSession bs = tb.GetBuildSession())
                {
                    md = bs.MetaDefinitions;
                    TBValueSetMetaDefinition vsm = md.LookupDefinition(TBMetaScope.Term, "TermColor") as TBValueSetMetaDefinition;
                    vsm.AllowedValues.Add("Black");
                    vsm.AllowedValues.Add("White");
                    vsm.Required = false;
                    md.Definitions.Add(new TBStringMetaDefinition("Whatever", TBMetaScope.Global, false, false, "None.", false, false, null));
                    bs.UpdateMetaDefinitions(md);

                    TBMetaData customMetas = bs.CustomMetas;
                    customMetas.MetaInfos.Add(new TBMetaInfo("Credits", TBMetaScope.Global, new TBStringValue("Jane Doe II.")));
                    bs.UpdateCustomMetas(customMetas);
                }
            }

            using (TBEngineWrapper.TermBase tb2 = TBEngineWrapper.TermBase.Open(tbLocation))
            {
                using (TBEngineWrapper.ModifSession ms = tb2.GetModifSession())
                {
                    TBEntryEx te = new TBEntryEx("creator XYZ", DateTime.Now, "domain XYZ", "subject XYZ", "client XYZ", "project XYZ", "note XYZ");
                    te.CustomMetas.MetaInfos.Add(new TBMetaInfo("Importance", TBMetaScope.Entry, new TBFloatingPointValue(0.5)));

                    TBItemEx engli = new TBItemEx("eng");
                    engli.Definition = "canine being";
                    engli.Terms.Add(new TBTermEx(-1, "My hound", "ex", "gPOS", "gNUM", "gGEN", true, TBCaseSense.Insensitive, TBPartialMatch.Prefix, null, null));
                    engli.Terms[0].CustomMetas.MetaInfos.Add(new TBMetaInfo("TermColor", TBMetaScope.Term, new TBStringValue("Red")));
                    te.Languages.Add(engli);

                    TBItemEx huni = new TBItemEx("hun");
                    huni.Definition = "négylábú állat";
                    huni.Terms.Add(new TBTermEx("kutya"));
                    huni.Terms.Add(new TBTermEx("eb"));
                    te.Languages.Add(huni);

                    ms.AddEntry(te, false);

                    // Reads the entry added above back by index 0 before changing it.
                    TBEntryEx te2 = ms.GetEntry(0, "creator XYZ", false);
                    te2.Languages["eng"].Terms.Add(new TBTermEx("dog"));
                    te2.Languages["eng"].Terms[1].IsForbidden = true;

                    // The picture is read from a fixed file, so building this test termbase
                    // requires that file to exist.
                    te2.Image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(@"d:\tb.bmp"));

                    ms.UpdateEntry(te2, true);
                }
                // Info is taken while the termbase is still open, before the using block disposes
                // it.
                return tb2.Info;
            }
        }
        #endregion
    }
}
