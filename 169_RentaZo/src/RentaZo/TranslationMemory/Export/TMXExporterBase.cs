/*
 * Writes a TMX 1.4 document from entries that derived classes supply through IsEof, GetCurrent and
 * MoveNext. DoJob opens a UTF-16 file writer when no StreamWriter was supplied, resolves the TMX
 * language codes, and writes the declaration, doctype and tmx root. It then calls WriteHeader and
 * WriteBody, which loops over the entries and writes one tu with props and two tuv elements for
 * each non-empty pair. In chunk mode the root is left open and a self-created writer is not
 * closed; on cancellation a file given by path is deleted. Any failure is rethrown as a
 * RentazoAppException.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Job;
using RentaZo.Common.Activation;
using RentaZo.Activator.Common;
using RentaZo.Languages;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;

namespace RentaZo.TranslationMemory.Export
{
    #region TMXExporterBase

    ///<summary>
    ///Writes TMX from a data stream produced by an iterator pattern. 
    ///Use TMXExportToFileFromIterator to drive this class. 
    ///</summary>
    public abstract class TMXExporterBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>
         where TGuiContext : IGuiContext
    {
        protected bool chunkMode = false;
        protected TMGlobalInfo info;
        protected string filePath;
        /// <summary>
        /// Either supplied by the stream constructor or created in DoJob; this class flushes and
        /// closes only a writer it created there.
        /// </summary>
        protected StreamWriter sw;
        protected XmlTextWriter writer;

        /// <summary>
        /// Two-letter codes derived in SetLanguages from the TM's language codes; they feed
        /// srclang, the targetlang prop and the xml:lang of each tuv.
        /// </summary>
        protected string sourceTMXLanguageCode = null;
        protected string targetTMXLanguageCode = null;

        protected abstract bool IsEof();
        protected abstract TMEntry GetCurrent();
        protected abstract void MoveNext();

        /// <summary>
        /// Only this constructor also sets the job description, the job type and the non-gradual
        /// global progress flag.
        /// </summary>
        protected TMXExporterBase(TMGlobalInfo info, string filePath, bool chunkMode = false)
        {
            this.info = info;
            this.filePath = filePath;
            this.chunkMode = chunkMode;
            this.JobInfo.Description = string.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMXExporter"), this.info.Name);
            this.JobInfo.HasNonGradualGlobalProgress = true;
            this.JobInfo.JobTypeId = JobTypeIds.ExportTM;
            // onInit runs inside the base constructor, before any derived constructor body, so
            // overrides cannot rely on fields assigned in a derived constructor body.
            this.onInit();
        }

        protected SegmentXml segmentXml = new SegmentXml();
        /// <summary>
        /// Selects CRLF or LF for NewLine; the raw segment line inside each tuv always ends with
        /// CRLF regardless.
        /// </summary>
        protected bool usecrlf = true;

        protected TMXExporterBase(TMGlobalInfo info, StreamWriter streamWriter)
        {
            this.info = info;
            this.sw = streamWriter;
            this.onInit();
        }

        /// <summary>
        /// This constructor leaves info null, while the base SetLanguages and WriteHeader both read
        /// info.
        /// </summary>
        protected TMXExporterBase(string filePath)
        {
            this.filePath = filePath;
            this.onInit();
        }

        protected virtual void onStatusChanged() { }
        protected virtual void onInit() { }
        protected virtual void onCleanup() { }

        protected virtual void onSuccess()
        {
            this.JobInfo.LogInfo(CommonProgressTexts.Done);
            this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ExportedTo"), this.filePath));
        }

        public override void DoJob()
        {
            bool createdWriter = false;
            try
            {
                if (sw == null)
                {
                    // FileMode.Create truncates any existing file at this path.
                    FileStream fs = new FileStream(this.filePath, FileMode.Create, FileAccess.Write);
                    createdWriter = true;
                    // UTF-16 applies only to files this class creates itself; a supplied writer
                    // keeps its own encoding.
                    sw = new StreamWriter(fs, Encoding.GetEncoding("UTF-16"));
                }
                // Runs before any markup is written, so a language without a TMX code aborts the
                // export before the root element.
                this.SetLanguages();
                onStatusChanged();

                writer = new XmlTextWriter(sw);

                writer.WriteStartDocument();
                NewLine();
                // Produces a doctype naming tmx14.dtd as its system id, with no public id or
                // internal subset.
                writer.WriteDocType("tmx", null, "tmx14.dtd", null);
                NewLine();
                StartElement("tmx");
                AttributeString("version", "1.4");
                NewLine();

                WriteHeader();
                this.WriteBody();

                // Chunk mode stops here with the tmx element still open on the writer.
                if (chunkMode)
                    return;

                // Closes the tmx root. If WriteBody returned early on cancellation, body is still
                // open and this call closes it instead, and WriteEndDocument then closes the rest.
                EndElement();
                NewLine();

                writer.WriteEndDocument();
                if (!this.JobInfo.IsCancelled)
                    onSuccess();
            }
            catch (Exception e)
            {
                string error = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMXExporter.Export.Text");
                // Every exception, including those from Error and from unhandled property types,
                // reaches callers wrapped with a localized message and the original as the inner
                // exception.
                RentazoAppException ex = new RentazoAppException(error, e);
                throw ex;
            }
            finally
            {
                if (createdWriter && !chunkMode)
                {
                    if (sw != null)
                    {
                        sw.Flush();
                        sw.Close();
                    }
                }
                // The writer is closed above before this point, so it no longer holds the file
                // open when it is deleted. Exports into a supplied writer with no path keep
                // whatever was written.
                if (this.JobInfo.IsCancelled && this.filePath != null)
                {
                    IOHelper.DeleteFileRetry(this.filePath);
                }
                onCleanup();
            }

        }

        /// <summary>
        /// Maps both TM languages through TMXLangFromShortName; a null result for either aborts
        /// through Error with that language's display name appended.
        /// </summary>
        protected virtual void SetLanguages()
        {
            this.sourceTMXLanguageCode = TMXLangFromShortName(info.LanguagePair.Source.LangCode);
            if (sourceTMXLanguageCode == null)
            {
                Error(string.Format(RentaZoResourceManager.Instance.GetString("TM.ExportTMX.Error") + info.LanguagePair.Source.DisplayName));
            }

            this.targetTMXLanguageCode = TMXLangFromShortName(info.LanguagePair.Target.LangCode);
            if (targetTMXLanguageCode == null)
            {
                Error(string.Format(RentaZoResourceManager.Instance.GetString("TM.ExportTMX.Error") + info.LanguagePair.Target.DisplayName));
            }
        }

        protected virtual void WriteBody()
        {
            StartElement("body");
            NewLine();

            // Each pass reads, writes and advances, so GetCurrent must be valid whenever IsEof is
            // false. CurrentProgress also counts empty pairs, because WriteTU returns without
            // writing for them.
            while (!IsEof())
            {
                TMEntry tme = GetCurrent();
                if (tme == null)
                {
                    Error("tmEntryProvider.GetCurrent() returned with null");
                }
                this.WriteTU(tme);
                this.MoveNext();
                this.JobInfo.CurrentProgress++;
                // Cancellation is checked after each entry and returns with the body element still
                // open, which DoJob then closes.
                if (this.JobInfo.IsCancelled)
                {
                    return;
                }
            }
            EndElement();
        }

        #region Xml functions
        protected void WhiteSpace(string s)
        {
            writer.WriteWhitespace(s);
        }

        protected void NewLine()
        {
            if (this.usecrlf == true)
            {
                writer.WriteWhitespace("\r\n");
            }
            else
            {
                writer.WriteWhitespace("\n");
            }
        }

        protected void StartElement(string s)
        {
            writer.WriteStartElement(s);
        }

        /// <summary>
        /// Every element end is followed by a newline, so callers only write leading indentation.
        /// </summary>
        protected void EndElement()
        {
            writer.WriteEndElement();
            NewLine();
        }

        protected void AttributeString(string key, string val)
        {
            writer.WriteAttributeString(key, val);
        }

        protected void WriteString(string s)
        {
            writer.WriteString(s);
        }

        protected void Prop(string key, string val, int indentLevel)
        {
            if (val == null || val == "")
            {
                val = " "; //"empty string to make sure the prop element is not omitted on some compressed writers
            }
            // Each indent level writes two spaces, so level 1 in the header gives two spaces and
            // level 2 in a tu gives four.
            for (int i = 0; i != indentLevel; i++)
            {
                writer.WriteWhitespace("  ");
            }

            StartElement("prop");
            AttributeString("type", key);
            WriteString(val);
            EndElement();
        }

        /// <summary>
        /// Header attributes are fixed except the tool version, author and source language; the
        /// target language and TM details are written as props.
        /// </summary>
        protected virtual void WriteHeader()
        {
            RentaZoVersion ver = ActivationHandler.GetMainProductVersion();
            StartElement("header");
            AttributeString("creationtool", "RentaZo");
            AttributeString("creationtoolversion", ver.ToString());
            AttributeString("segtype", "sentence");
            AttributeString("adminlang", "en-us");
            AttributeString("creationid", info.AuthorInfo);
            AttributeString("srclang", sourceTMXLanguageCode);
            AttributeString("o-tmf", "MemoQTM");
            AttributeString("datatype", "unknown");

            NewLine();
            Prop("defclient", info.ClientID, 1);
            Prop("defproject", info.ProjectID, 1);
            Prop("defdomain", info.DefaultDomain, 1);
            Prop("defsubject", info.DefaultSubject, 1);
            Prop("description", info.Description, 1);
            Prop("targetlang", targetTMXLanguageCode, 1);
            Prop("name", info.Name, 1);
            EndElement();
        }

        /// <summary>
        /// Writes a tuv with xml:lang, optional x-context-pre and x-context-post props holding the
        /// neighbouring segments' XML, and then the segment's own XML.
        /// </summary>
        protected void WriteTUV(Segment s, string context, Segment precedingSegment, Segment followingSegment, string languageCode)
        {
            WhiteSpace("    ");
            StartElement("tuv");
            // Written with the xml prefix so the attribute appears as xml:lang.
            writer.WriteAttributeString("xml", "lang", "", languageCode);
            NewLine();

            if (precedingSegment != null)
            {
                string precedingxml = this.segmentXml.Segment2Xml(precedingSegment.FinalView);
                Prop("x-context-pre", precedingxml, 3);
            }

            if (followingSegment != null)
            {
                string followingxml = this.segmentXml.Segment2Xml(followingSegment.FinalView);
                Prop("x-context-post", followingxml, 3);
            }

            WhiteSpace("      ");

            string xml = this.segmentXml.Segment2Xml(s.FinalView);
            // The segment XML is written raw, unescaped, because Segment2Xml already yields
            // markup, while the context props above go through WriteString and are escaped as
            // text.
            writer.WriteRaw(xml);
            writer.WriteRaw("\r\n");

            WhiteSpace("    ");

            EndElement();
        }

        protected void WriteTU(TMEntry e)
        {
            if (e.SourceSegment.FinalView.IsEmpty || e.TargetSegment.FinalView.IsEmpty)
            {
                // those pairs are not exported
                return;
            }
            WhiteSpace("  ");
            StartElement("tu");

            // The modification date is converted to UTC and formatted as yyyyMMddTHHmmssZ.
            writer.WriteAttributeString("changedate", string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", e.Modified.ToUniversalTime()));
            // An entry whose creation date is DateTime.MinValue gets no creationdate attribute.
            if (e.CreationDate != DateTime.MinValue)
            {
                writer.WriteAttributeString("creationdate", string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", e.CreationDate.ToUniversalTime()));
            }
            if (!string.IsNullOrEmpty(e.CreatingUser))
            {
                writer.WriteAttributeString("creationid", e.CreatingUser);
            }
            writer.WriteAttributeString("changeid", e.UserName);
            if (e.Metadata != null && e.Metadata.IsDefined("tuid"))
            {
                writer.WriteAttributeString("tuid", e.Metadata["tuid"].ValueAsString());
            }

            NewLine();
            Prop("client", e.ClientID, 2);
            Prop("project", e.ProjectID, 2);
            Prop("domain", e.Domain, 2);
            Prop("subject", e.Subject, 2);
            Prop("corrected", e.IsCorrected ? "yes" : "no", 2);
            Prop("aligned", e.FromAlignment ? "yes" : "no", 2);

            // Only these three roles produce an mq-role prop; any other role writes none.
            if (e.Role == Roles.Translation || e.Role == Roles.ProofRead || e.Role == Roles.Difference)
            {
                Prop("mq-role", e.Role.ToString(), 2);
            }

            if (!string.IsNullOrEmpty(e.Document))
            {
                Prop("x-document", e.Document, 2);
            }

            // Unlike x-document, a non-null but empty context ID is still written, and Prop turns
            // it into a single space.
            if (e.ContextID != null)
            {
                Prop("x-context", e.ContextID, 2);
            }

            if (e.Metadata != null)
            {
                // generic metadata
                foreach (string key in e.Metadata.DefinedProperties)
                {
                    if (key.Equals("tuid", StringComparison.InvariantCultureIgnoreCase)) // "tuid" is written as an attribute (see above)
                    {
                        continue;
                    }

                    TMPropertyTypes type = e.Metadata[key].PropertyType;

                    // The per-key type decides the prop text. Strings, numbers and opaque values
                    // use ToString, and dates use yyyyMMddTHHmmss with no UTC conversion or Z
                    // suffix. A list writes one prop per item under the same x- type, and any
                    // other type throws, which fails the whole export.
                    switch (type)
                    {
                        case TMPropertyTypes.String:
                        case TMPropertyTypes.Number:
                        case TMPropertyTypes.OpaqueRentaZo:
                            Prop(string.Format("x-{0}", key), e.Metadata[key].Value.ToString(), 2);
                            break;
                        case TMPropertyTypes.Date:
                            Prop(string.Format("x-{0}", key), String.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}", (DateTime)e.Metadata[key].Value), 2);
                            break;
                        case TMPropertyTypes.List:
                            foreach (string s in (List<string>)e.Metadata[key].Value)
                                Prop(string.Format("x-{0}", key), s, 2);
                            break;
                        default:
                            throw new ApplicationException("Property type not handled.");
                    }
                }
            }
            // Context props go only on the source tuv; the target is written with no neighbours.
            this.WriteTUV(e.SourceSegment, e.ContextID, e.PrecedingSegment, e.FollowingSegment, this.sourceTMXLanguageCode);
            this.WriteTUV(e.TargetSegment, null, null, null, this.targetTMXLanguageCode);

            WhiteSpace("  ");
            EndElement();
        }
        #endregion

        /// <summary>
        /// SetLanguages treats a null result from this lookup as a missing mapping and aborts.
        /// </summary>
        protected string TMXLangFromShortName(string shortName)
        {
            return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(shortName);
        }

        /// <summary>
        /// Throws a plain Exception with a localized prefix, which DoJob's catch wraps like any
        /// other failure.
        /// </summary>
        protected void Error(string s)
        {
            throw new Exception(RentaZoResourceManager.Instance.GetString("TM.Error2") + s);
        }
    }
    #endregion
}
