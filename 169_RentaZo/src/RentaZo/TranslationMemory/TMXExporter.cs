/*
 * Writes a translation memory out as a TMX 1.4 XML file. ExportTMX asks the user for a target path
 * and picks a local or remote exporter. It then either registers that exporter as a background job
 * or runs it with a progress form. DoJob writes the declaration, doctype, root, header and body,
 * pulling entries through the abstract IsEof, GetCurrent and MoveNext cursor that each subclass
 * supplies. SimpleTMXExporter implements that cursor over an in-memory sequence of entries, and
 * its job state lets the same export be recreated later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;

using RentaZo.Activator.Common;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Activation;
using Bridarix.Utils; // LanguageCodeMapper
using Bridarix.Utils.Threading; // ExclusionException
using Segment = RentaZo.CoreStructures.Segment;
using SegmentXml = RentaZo.CoreStructures.SegmentXml;

namespace RentaZo.TranslationMemory
{
	public abstract partial class TMXExporter : ResumableJobWithProgressFormBase
	{
		// TM which we are exporting from
		protected TMGlobalInfo info;
		// If we are exporting as the user sees the query window entries,
		// then this is the query window.
		protected IQueryWindow queryWindow;
		// Path to output file
		protected string filePath;
		// Output stream writer
		protected StreamWriter sw;
		// Mini-xml-writer
		protected XmlTextWriter writer;

		/// <summary>
		/// Turns segments into XML strings that WriteTUV writes raw into each tuv.
		/// </summary>
		protected SegmentXml segmentXml = new SegmentXml();
		/// <summary>
		/// Chooses the line ending NewLine emits: CRLF when true, LF otherwise.
		/// </summary>
		protected bool usecrlf = true;

		/// <summary>
		/// Filled by DoJob before the header is written; the header and every source tuv read it.
		/// </summary>
		protected string sourceTMXLanguageCode;
		protected string targetTMXLanguageCode;

		/// <summary>
		/// Cursor contract used by WriteBody: check IsEof, read GetCurrent, then MoveNext.
		/// GetCurrent must already be valid before the first MoveNext.
		/// </summary>
		protected abstract bool IsEof();
		protected abstract TMEntry GetCurrent();
		protected abstract void MoveNext();

		public static void ExportTMX(Form ownerForm, TMGlobalInfo info, IQueryWindow queryWindow, bool insideDirectEdit)
		{
			// Uses the default view: window size 0, ascending sort on source, no filter.
			ExportTMX(ownerForm, info, queryWindow, insideDirectEdit, 0, QueryWindowSortDimension.Source, QueryWindowSortOrder.Ascending, null);
		}

		public static void ExportTMX(Form ownerForm, TMGlobalInfo info, IQueryWindow queryWindow, bool insideDirectEdit, int preferredWindowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter)
		{
			// Every later step reads info, so a null value is refused before any dialog opens.
			if (info == null)
				throw new ArgumentNullException();

			SaveFileDialog sfd = new SaveFileDialog();
			sfd.InitialDirectory = RentaZo.Common.Application.UserApplicationData.Instance.TMExportFilePath;
			sfd.FileName = info.Name;

			sfd.Filter = RentaZoResourceManager.Instance.GetString("FileNameFilters.TMXFiles") + "(*.tmx)|*.tmx|"
				+ RentaZoResourceManager.Instance.GetString("FileNameFilters.All") + "(*.*)|*.*";

			try
			{
				if (sfd.ShowDialog() == DialogResult.OK)
				{
					// Remembers the chosen folder so the next export's dialog starts there.
					RentaZo.Common.Application.UserApplicationData.Instance.TMExportFilePath = Path.GetDirectoryName(sfd.FileName);

					if (ownerForm == null)
						ownerForm = RentaZo.Framework.GlobalServiceManager.Instance.BaseServices.MainForm;

					TMXExporter exporter = null;
					// A local TM gets the plain local exporter; only the remote one takes the
					// window size, sort and filter.
					if (info.IsLocal())
						exporter = new LocalTMXExporter(info, sfd.FileName, queryWindow, ownerForm);
					else
						exporter = new RemoteTMXExporter(info, sfd.FileName, queryWindow, ownerForm, preferredWindowSize, sortDimension, sortOrder, queryFilter);

					// With neither direct edit nor a query window, the export runs as a registered
					// background job and the jobs list is shown on it. Otherwise it runs at once
					// behind a progress form.
					if (!insideDirectEdit && queryWindow == null)
					{
						ClientJobManager.Instance.RegisterLocalJob(exporter);
						JobsListForm.ShowJobsListForm(exporter.JobInfo.JobId);
					}
					else
					{
						exporter.ExecuteWithProgressForm();
					}
				}
			}
			catch (ExclusionException)
			{
				// Both exclusion exceptions lead to the same warning, shown over the owner form.
				string errMsg = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMExportTMXFailedExclusion.Text");
				string caption = RentaZo.Common.AppDefines.AppName;
				MessageBox.Show(ownerForm, errMsg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (RentaZo.TMEngineWrapper.TMExclusionException)
			{
				string errMsg = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMExportTMXFailedExclusion.Text");
				string caption = RentaZo.Common.AppDefines.AppName;
				MessageBox.Show(ownerForm, errMsg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		protected TMXExporter(TMGlobalInfo info, string filePath, IQueryWindow qw, Form ownerForm) : base(ownerForm)
		{
			this.info = info;
			this.queryWindow = qw;
			this.filePath = filePath;
			JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMXExporter"), info.Name);
			JobInfo.HasNonGradualGlobalProgress = true;
			JobInfo.UnattendedJob = true;

			// This registration is undone in DoJob's finally block under the same condition, so
			// the two must stay paired.
			if (!(this is TMXChunkExporter) && info.IsLocal())
				// The number of entries matters locally, which is expensive for chunk exports. Having the TM locked during the whole chunk export,
				// even for number of entries, in our opinion is not affordable, but since it is just number of entries, we don't want to go into further details than this.
				TranslationMemoryManager.Instance.AddAsNotProject(info);
		}

		/// <summary>
		/// Writes to a stream the caller supplies and leaves filePath null, so DoJob neither closes
		/// this writer nor deletes a file on cancellation.
		/// </summary>
		protected TMXExporter(TMGlobalInfo info, StreamWriter streamWriter, IQueryWindow qw, Form ownerForm) : base(ownerForm)
		{
			this.info = info;
			this.queryWindow = qw;
			this.sw = streamWriter;

			if (!(this is TMXChunkExporter) && info.IsLocal())
				// The number of entries matters locally, which is expensive for chunk exports. Having the TM locked during the whole chunk export, even for 
				// number of entries, in our opinion is not affordable, but since it is just number of entries, we don't want to go into further details than this.
				TranslationMemoryManager.Instance.AddAsNotProject(info);
		}
		
		public override void DoJob()
		{
			// True only when DoJob opened the file itself; only then does the finally block flush
			// and close the writer.
			bool needToManageStreamWriter = false;
			try
			{
				if (sw == null)
				{
					needToManageStreamWriter = true;
                    // The file is replaced if it exists and is written as UTF-16.
                    sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write), Encoding.GetEncoding("UTF-16"));
                }
				sourceTMXLanguageCode = TMXLangFromShortName( info.LanguagePair.Source.LangCode);
				// A source language with no TMX code stops the export; Error throws, and the catch
				// below wraps that exception.
				if (sourceTMXLanguageCode == null)
					Error(
						String.Format(
							RentaZoResourceManager.Instance.GetString("TM.ExportTMX.Error") + info.LanguagePair.Source.LongName));
				targetTMXLanguageCode = TMXLangFromShortName(info.LanguagePair.Target.LangCode);
				if (targetTMXLanguageCode == null)
					Error(
						String.Format(
							RentaZoResourceManager.Instance.GetString("TM.ExportTMX.Error") + info.LanguagePair.Target.LongName));

				onStatusChanged();
				writer = new XmlTextWriter(sw);
				writer.WriteStartDocument();
				NewLine();
				// Order matters: declaration, doctype, then the tmx root with its version
				// attribute, before the header and body go inside it.
				writer.WriteDocType("tmx", null, "tmx14.dtd", null);
				NewLine();
				StartElement("tmx");
				AttributeString("version", "1.4");
				NewLine();
	
				WriteHeader();
				WriteBody();
				// The chunk exporter leaves the root open and the stream unclosed for its own
				// later writes.
				if (this is TMXChunkExporter)
					return; // That class will write </tmx> and close the file.
				EndElement();
				NewLine();
				writer.WriteEndDocument();
			}
			catch (Exception e)
			{
				// Any failure, including Error and unhandled property types, reaches the caller as
				// one localized application exception with the cause inside.
				string errMsg = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMXExporter.Export.Text");
				RentaZo.Common.Application.RentazoAppException rentazoEx = new RentaZo.Common.Application.RentazoAppException(errMsg, e);
				throw rentazoEx;
			}
			finally
			{
				if (needToManageStreamWriter && !(this is TMXChunkExporter) && sw != null)
				{
					sw.Flush();
					sw.Close();
				}
				// A cancelled job that is not suspended leaves no partial file behind; a suspended
				// job keeps its file. Delete failures are ignored.
				if (JobInfo.IsCancelled && !jobInfo.IsSuspended && filePath != null)
				{
					try
					{
						System.IO.File.Delete(filePath);
					}
					catch
					{
					}
				}

				if (!(this is TMXChunkExporter) && info.IsLocal())
					TranslationMemoryManager.Instance.RemoveAsNotProject(info);
			}
		}
	
		protected virtual void WriteBody()
		{
			StartElement("body");
			NewLine();

			// Progress counts every entry taken from the cursor, including the ones WriteTU skips
			// as empty. Cancellation is checked after each entry and leaves the loop at once.
			while(!IsEof())
			{
				TMEntry current = GetCurrent();
				if (current == null)
					Error("tmEntryProvider.GetCurrent() returned with null");
				WriteTU(current);
				MoveNext();
				JobInfo.CurrentProgress++;
				if (JobInfo.IsCancelled)
					return;
			}

			EndElement();
		}

		protected void WhiteSpace(string s)
		{
			writer.WriteWhitespace(s);
		}

		protected void NewLine()
		{
			// Whitespace goes through the writer's whitespace call, so the line break is not
			// escaped.
			if(usecrlf)
				writer.WriteWhitespace("\r\n");
			else 
				writer.WriteWhitespace("\n");
		}

		protected void StartElement(string s)
		{
			writer.WriteStartElement(s);
		}

		protected void EndElement()
		{
			// Each closed element ends its line, which keeps the file one element per line.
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
			// An empty or null value becomes a single space, so every prop element still has text
			// content.
			if ((val == null) || (val == ""))
				val = " ";
			// Two spaces per level, so level 3 gives six spaces of indent.
			for(int i = 0; i != indentLevel; i++)
				writer.WriteWhitespace("  ");
			StartElement("prop");
			AttributeString("type", key);
			WriteString(val);
			EndElement();
		}

		
		protected void WriteHeader()
		{
            // The version written to creationtoolversion comes from the activation handler.
            RentaZoVersion version = ActivationHandler.GetMainProductVersion();
			StartElement("header");
			AttributeString("creationtool", "RentaZo");
			AttributeString("creationtoolversion", version.ToString());
			AttributeString("segtype", "sentence");
			AttributeString("adminlang", "en-us");
			// The target language is not a header attribute; it is stored below as a targetlang
			// prop.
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

		protected void WriteTUV(Segment s, string context, Segment precedingSegment, Segment followingSegment, string languageCode)
		{
			WhiteSpace("    ");
			StartElement("tuv");
			// The xml prefix makes this the standard xml:lang attribute.
			writer.WriteAttributeString("xml", "lang", "", languageCode);
			NewLine();
			// Preceding and following segments become x-context-pre and x-context-post only when
			// the entry has no context ID. WriteTU passes that ID for the source side.
			if (context == null)
			{
				if (precedingSegment != null)
				{
					string sPre = segmentXml.Segment2Xml(precedingSegment);
					Prop("x-context-pre", sPre, 3);
				}
				if (followingSegment != null)
				{
					string sPost = segmentXml.Segment2Xml(followingSegment);
					Prop("x-context-post", sPost, 3);
				}
			}

			WhiteSpace("      ");
			// The segment XML is written raw without escaping, so Segment2Xml must already give
			// well-formed markup. The raw CRLF after it ignores usecrlf.
			string s2 = segmentXml.Segment2Xml(s);
			writer.WriteRaw(s2);
			writer.WriteRaw("\r\n");
			WhiteSpace("    ");
			EndElement();
		}

		protected void WriteTU(TMEntry e)
		{
			// Skip empty entries -- should not be capable to add any,
			// and also not capable to import. Just here as a safeguard
			// against LSC database accidents jeopardizing transfering editor
			// records...
			if (e.SourceSegment.Text.Length == 0 && e.SourceSegment.ITags.Length == 0)
				return;
			// The entry is also skipped when the target has neither text nor inline tags.
			if (e.TargetSegment.Text.Length == 0 && e.TargetSegment.ITags.Length == 0)
				return;

			WhiteSpace("  ");
			StartElement("tu");
			// Dates are converted to UTC and written in the compact yyyyMMddTHHmmssZ form.
			writer.WriteAttributeString("changedate", string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", e.Modified.ToUniversalTime()));
			// Creation date and creating user are optional and left out when unset. changeid is
			// always written.
			if (e.CreationDate != DateTime.MinValue)
				writer.WriteAttributeString("creationdate", string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", e.CreationDate.ToUniversalTime()));
			if (!string.IsNullOrEmpty(e.CreatingUser))
				writer.WriteAttributeString("creationid", e.CreatingUser);
			writer.WriteAttributeString("changeid", e.UserName);

			NewLine();
			Prop("client", e.ClientID, 2);
			Prop("project", e.ProjectID, 2);
			Prop("domain", e.Domain, 2);
			Prop("subject", e.Subject, 2);
			Prop("corrected", (e.IsCorrected ? "yes" : "no"), 2);
			Prop("aligned", (e.FromAlignment ? "yes" : "no"), 2);
			if (!String.IsNullOrEmpty(e.Document))
				Prop("x-document", e.Document, 2);

			// I think the Source Segment's context is enough, even if it contains
			// both the preceding and following segment.
			if (e.ContextID != null)		
				Prop("x-context", e.ContextID, 2);

			if (e.Metadata != null)
			{
				// Each metadata key becomes a prop named with an x- prefix, so key "foo" becomes
				// type "x-foo".
				foreach (string key in e.Metadata.DefinedProperties)
				{
					switch (e.Metadata[key].PropertyType)
					{
						case TMPropertyTypes.String:
						case TMPropertyTypes.Integer:
						case TMPropertyTypes.Bool:
							Prop(String.Format("x-{0}", key), e.Metadata[key].Value.ToString(), 2);
							break;
						case TMPropertyTypes.DateTime:
							Prop(String.Format("x-{0}", key), string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", ((DateTime)e.Metadata[key].Value).ToUniversalTime()), 2);
							break;
						case TMPropertyTypes.PickListMultiple:
							// A multi-choice pick list writes one prop per chosen item under the
							// same type; an empty list writes none.
							foreach (string item in (List<string>)e.Metadata[key].Value)
								Prop(String.Format("x-{0}", key), item, 2);
							break;
						default:
							// An unknown property type stops the whole export through DoJob's
							// exception wrapper.
							throw new ApplicationException("Property type not handled.");
					}
				}
			}

			WriteTUV(e.SourceSegment, e.ContextID, e.PrecedingSegment, e.FollowingSegment, sourceTMXLanguageCode);
			// The target side gets no context at all.
			WriteTUV(e.TargetSegment, null, null, null, targetTMXLanguageCode);
			WhiteSpace("  ");
			EndElement();
		}

		protected string TMXLangFromShortName(string shortName)
		{
			// Can return null; DoJob treats a null result as an unsupported language.
			return LanguageCodeMapper.GetNonIsoLanguageCodeFromIso(shortName);
		}
							
		protected void Error(string s)
		{
			// The localized prefix goes before the message, and the exception always propagates;
			// it never returns.
			throw new Exception(RentaZoResourceManager.Instance.GetString("TM.Error2")+s);
		}
	}

	/// <summary>
	/// Exports a given sequence of entries. It has no query window, so ExportTMX-style query views
	/// do not apply.
	/// </summary>
	public class SimpleTMXExporter : TMXExporter
	{
		IEnumerable<TMEntry> entries;
		IEnumerator<TMEntry> enumerator;
		/// <summary>
		/// Set by the constructor and by MoveNext; the constructor has already advanced to the
		/// first entry, so an empty sequence reads as at end on the first IsEof.
		/// </summary>
		bool eof;

		public SimpleTMXExporter(IEnumerable<TMEntry> entries, TMGlobalInfo info, string filePath, Form ownerForm) : base(info, filePath, null, ownerForm)
		{
			this.entries = entries;
			this.enumerator = entries.GetEnumerator();
			// Positions the enumerator on the first entry so GetCurrent is valid before the first
			// MoveNext; an empty sequence is recorded as at end.
			eof = !enumerator.MoveNext();
		}

		protected override bool IsEof()
		{
			return eof;
		}

		protected override TMEntry GetCurrent()
		{
			return enumerator.Current;
		}

		protected override void MoveNext()
		{
			eof = !enumerator.MoveNext();
		}

		/// <summary>
		/// Captures the sequence, TM and path so the job can be rebuilt after suspension.
		/// </summary>
		protected override ResumableJobStateBase createJobState()
		{
			return new SimpleTMXExporterJobState(entries, info, filePath);
		}

		/// <summary>
		/// Nothing is tracked for this exporter.
		/// </summary>
		public override void UpdateResourceLastUsedTime()
		{
		}

		public class SimpleTMXExporterJobState : ResumableJobStateBase
		{
			string filePath;
			TMGlobalInfo info;
			IEnumerable<TMEntry> entries;

			protected override IResumableJob createJobPrototypeWithThisState()
			{
				// The rebuilt exporter has no owner form. Its constructor takes a fresh
				// enumerator, so it starts again from the first entry.
				return new SimpleTMXExporter(entries, info, filePath, null);
			}

			public SimpleTMXExporterJobState(IEnumerable<TMEntry> entries, TMGlobalInfo info, string filePath)
			{
				this.filePath = filePath;
				this.info = info;
				this.entries = entries;
			}
		}
	}
}
