/*
 * Writes a translation memory out as a TMX 1.4 XML document. DoJob creates a UTF-16 file unless a
 * StreamWriter was passed in, resolves two-letter language codes, writes the prolog and the tmx
 * root, then the header and the body. Subclasses supply entries through IsEof, GetCurrent and
 * MoveNext, which WriteBody pulls in a loop, writing one tu per entry. LocalTMXExporterBase backs
 * that cursor with a TMIterator over the whole TM or over a query window, and sets the progress
 * maxima first. In chunk mode the root and the document stay open and the stream is not closed, so
 * more output can follow.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using Bridarix.Utils;

using RentaZo.CoreStructures;

using RentaZo.Common.Application;
using RentaZo.Common.Activation;
using RentaZo.Common.Job;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;
using RentaZo.Activator.Common;
using RentaZo.Languages;
using System.Collections.Generic;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.Export
{
	public abstract class TMXExporterBase<TGuiContext, TResumableContext> : JobBaseWithExecutionResumableContext<TGuiContext, TResumableContext>
		where TGuiContext : IGuiContext
		where TResumableContext : IResumableContext
	{
		/// <summary>
		/// When true, DoJob returns right after the body without closing the tmx element or the
		/// document, and its finally leaves the stream open, so more output can follow on the same
		/// writer.
		/// </summary>
		protected bool chunkMode = false;

		protected TMGlobalInfo info;
		
		protected string filePath;
		protected StreamWriter sw;
		protected XmlTextWriter writer;
		
		/// <summary>
		/// Turns segments into the inline XML written inside each tuv and into the text of the
		/// context props.
		/// </summary>
		protected SegmentXml segmentXml = new SegmentXml();
		
		/// <summary>
		/// Set by SetLanguages before the header is written; the header's srclang and targetlang
		/// and every tuv's xml:lang read them.
		/// </summary>
		protected string sourceTMXLanguageCode, targetTMXLanguageCode;
		
		/// <summary>
		/// Chooses CRLF or LF in NewLine; WriteTUV writes a raw CRLF after the segment content
		/// whatever this is set to.
		/// </summary>
		protected bool usecrlf = true;
		
		/// <summary>
		/// Only this constructor sets the job description and the progress flags. onInit runs at
		/// the end of every constructor, before any derived constructor body has run.
		/// </summary>
		protected TMXExporterBase(TMGlobalInfo info, String filePath, bool chunkMode = false)
		{
			this.info = info;
			this.filePath = filePath;
			this.chunkMode = chunkMode;
			base.JobInfo.Description = String.Format(RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMXExporter"), info.Name);
			base.JobInfo.HasNonGradualGlobalProgress = true;
			base.JobInfo.UnattendedJob = true;
			onInit();
		}

		/// <summary>
		/// The caller owns this writer: openSWLocal stays false in DoJob, so it is never closed
		/// here. filePath stays null, so a cancelled export deletes no file.
		/// </summary>
		protected TMXExporterBase(TMGlobalInfo info, StreamWriter streamWriter)
		{
			this.info = info;
			this.sw = streamWriter;
			onInit();
		}

		/// <summary>
		/// Leaves info null, yet SetLanguages and WriteHeader read it, so it has to be assigned
		/// before DoJob runs.
		/// </summary>
		protected TMXExporterBase(string filePath)
		{
			this.filePath = filePath;
			onInit();
		}

		protected virtual void onStatusChanged()
		{
		}

		protected virtual void onInit()
		{

		}

		protected virtual void onCleanup()
		{

		}

		public override void DoJob()
		{
			// Records whether this method created the stream, so that finally closes only a stream
			// opened here.
			bool openSWLocal = false;
			try
			{
				if (sw == null)
				{
					openSWLocal = true;
					bool useUnicode = true;
					if (useUnicode)
						sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write), Encoding.GetEncoding("UTF-16"));
					else
						sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write));
				}
                // Runs before any XML is written, so an unmapped language throws while the output
                // is still empty.
                SetLanguages();			
				onStatusChanged();
				
				writer = new XmlTextWriter(sw);
				writer.WriteStartDocument();
				NewLine();
				// DOCTYPE with only a system identifier pointing to the TMX 1.4 DTD.
				writer.WriteDocType("tmx", null, "tmx14.dtd", null);
				NewLine();
				StartElement("tmx");
				AttributeString("version", "1.4");
				NewLine();

				WriteHeader();
				WriteBody();
				// The return still runs finally, where chunk mode skips closing the stream.
				if(chunkMode)
					return; 
				EndElement();
				NewLine();
				writer.WriteEndDocument();
			}
			catch (Exception e)
			{
				// Any failure, including those thrown by Error, is rethrown as RentazoAppException
				// with the localized export text, keeping the original as inner exception.
				String tmExportTMX = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMXExporter.Export.Text");
				RentazoAppException wrapperEx = new RentazoAppException(tmExportTMX, e);

				throw wrapperEx;
			}
			finally
			{
				if (openSWLocal && !chunkMode && sw != null)
				{
					sw.Flush();
					sw.Close();
				}

				// We don't want to leave behind incomplete TMX files! (But only if we might have opened the file ourselves.)
				if (JobInfo.IsCancelled && !jobInfo.IsSuspended && filePath != null)
				{
					try
					{
						// A failed delete is swallowed, so onCleanup still runs and the original
						// outcome stands.
						File.Delete(filePath);
					}
					catch
					{
					}
				}

				// Runs on every exit: normal end, chunk-mode return, cancellation or exception.
				onCleanup();
			}
		}
		
		/// <summary>
		/// Each side maps its three-letter code; a null result makes Error throw with that
		/// language's display name appended, stopping the export.
		/// </summary>
		protected virtual void SetLanguages()
		{
			sourceTMXLanguageCode = TMXLangFromShortName(info.LanguagePair.Source.LangCode);
			if (sourceTMXLanguageCode == null)
			{
				Error(String.Format(RentaZoResourceManager.Instance.GetString("TM.ExportTMX.Error") + info.LanguagePair.Source.DisplayName));
			}
			targetTMXLanguageCode = TMXLangFromShortName(info.LanguagePair.Target.LangCode);
			if (targetTMXLanguageCode == null)
			{
				Error(String.Format(RentaZoResourceManager.Instance.GetString("TM.ExportTMX.Error") + info.LanguagePair.Target.DisplayName));
			}
		}

		protected abstract bool IsEof();

		protected abstract TMEntry GetCurrent();

		protected abstract void MoveNext();

		/// <summary>
		/// Cancellation is checked after each entry; on cancel the body element is left open for
		/// DoJob, which closes the root and then deletes the file in its finally.
		/// </summary>
		protected virtual void WriteBody()
		{
			StartElement("body");
			NewLine();
			while (!IsEof())
			{
				TMEntry e = GetCurrent();
				// Error throws, so a null entry aborts the whole export.
				if (e == null)
					Error("tmEntryProvider.GetCurrent() returned with null");

				WriteTU(e);
				MoveNext();
				// Counts every entry visited, including those WriteTU skips for an empty side.
				base.JobInfo.CurrentProgress++;

				if (JobInfo.IsCancelled)
					return;
			}
			EndElement();
		}
		
		#region Xml stuff

		protected void WhiteSpace(string s)
		{
			writer.WriteWhitespace(s);
		}
		protected void NewLine()
		{
			if (usecrlf)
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
		/// Every element closed this way is followed by a line break.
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

		/// <summary>
		/// Null or empty values become a single space, so each prop keeps text content. indentLevel
		/// counts two-space steps: 3 gives six spaces.
		/// </summary>
		protected void Prop(string key, string val, int indentLevel)
		{
			if (val == null || val == "")
				val = " ";
			for (int i = 0; i != indentLevel; i++)
				writer.WriteWhitespace("  ");
			StartElement("prop");
			AttributeString("type", key);
			WriteString(val);
			EndElement();
		}
		
		#endregion  // Xml stuff

		/// <summary>
		/// The target language is not a TMX header attribute, so it goes into a targetlang prop;
		/// srclang and targetlang come from SetLanguages.
		/// </summary>
		protected virtual void WriteHeader()
		{
			RentaZoVersion v = ActivationHandler.GetMainProductVersion();
			
			StartElement("header");
			AttributeString("creationtool", "RentaZo");
			AttributeString("creationtoolversion", v.ToString());
			AttributeString("segtype", "sentence");
			AttributeString("adminlang", "en-us");
			AttributeString("creationid", info.AuthorInfo);
			AttributeString("srclang", sourceTMXLanguageCode);
			AttributeString("o-tmf", "MemoQTM");
			AttributeString("datatype", "unknown");
			NewLine();
			// non TMX specific STUFF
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
		/// Neighbouring segments become x-context-pre and x-context-post props ahead of the
		/// segment. The segment XML is written raw, since WriteString would escape its markup.
		/// </summary>
		protected void WriteTUV(Segment s, string context, Segment precedingSegment, Segment followingSegment, string languageCode)
		{
			WhiteSpace("    ");
			StartElement("tuv");
			// Writes xml:lang through the reserved xml prefix; the empty namespace argument lets
			// the writer map that prefix itself.
			writer.WriteAttributeString("xml", "lang", "", languageCode);
			NewLine();

			if (precedingSegment != null)
			{
				string preceding = segmentXml.Segment2Xml(precedingSegment);
				Prop("x-context-pre", preceding, 3);
			}
			if (followingSegment != null)
			{
				string following = segmentXml.Segment2Xml(followingSegment);
				Prop("x-context-post", following, 3);
			}

			WhiteSpace("      ");
			string content = segmentXml.Segment2Xml(s);
			writer.WriteRaw(content);
			writer.WriteRaw("\r\n");
			WhiteSpace("    ");
			EndElement();
		}

		protected void WriteTU(TMEntry e)
		{
			// An entry with an empty source or target gets no tu at all.
			if (e.SourceSegment.IsEmpty)
				return;

			if (e.TargetSegment.IsEmpty)
				return;

			WhiteSpace("  ");
			StartElement("tu");
			// Dates are turned into UTC and written in the compact form yyyyMMddTHHmmssZ.
			writer.WriteAttributeString("changedate", string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", e.Modified.ToUniversalTime()));
			// DateTime.MinValue marks an unknown creation date, so the attribute is left out.
			if (e.CreationDate != DateTime.MinValue)
				writer.WriteAttributeString("creationdate", string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}Z", e.CreationDate.ToUniversalTime()));

			if (!string.IsNullOrEmpty(e.CreatingUser))
				writer.WriteAttributeString("creationid", e.CreatingUser);

			writer.WriteAttributeString("changeid", e.UserName);

			// A tuid metadata value becomes the tu attribute; the metadata loop below skips that
			// key, ignoring case.
			if (e.Metadata != null && e.Metadata.IsDefined("tuid"))
			{
				writer.WriteAttributeString("tuid", e.Metadata["tuid"].ValueAsString());
			}

			NewLine();

			{
				Prop("client", e.ClientID, 2);
				Prop("project", e.ProjectID, 2);
				Prop("domain", e.Domain, 2);
				Prop("subject", e.Subject, 2);
                Prop("corrected", e.IsCorrected ? "yes" : "no", 2);
                Prop("aligned", e.FromAlignment ? "yes" : "no", 2);

				// Only these three roles produce an mq-role prop; every other role writes none.
				if (e.Role == Roles.Retired || e.Role == Roles.Locked || e.Role == Roles.Reference)
					Prop("mq-role", e.Role.ToString(), 2);
                
                if (!String.IsNullOrEmpty(e.Document))
				    Prop("x-document", e.Document, 2);
                
                if (e.ContextID != null)
				    Prop("x-context", e.ContextID, 2);
			}

			if (e.Metadata != null)
			{
				// Each custom property becomes an x-prefixed prop. A list writes one prop per
				// element under the same type. Dates get no UTC conversion and no Z. An unknown
				// type throws, which ends the export through DoJob's wrapper.
				foreach (string key in e.Metadata.DefinedProperties)
				{
					if(key.Equals("tuid", StringComparison.InvariantCultureIgnoreCase))
						continue;
					
					TMPropertyTypes type = e.Metadata[key].PropertyType;
					switch (type)
					{
						case TMPropertyTypes.Bool:
						case TMPropertyTypes.Integer:
						case TMPropertyTypes.Text:
							Prop(String.Format("x-{0}", key), e.Metadata[key].Value.ToString(), 2);
							break;
						case TMPropertyTypes.Date:
							Prop(String.Format("x-{0}", key), string.Format("{0:yyyy}{0:MM}{0:dd}T{0:HH}{0:mm}{0:ss}", ((DateTime)e.Metadata[key].Value)), 2);
							break;
						case TMPropertyTypes.List:
							foreach (string elem in (List<string>)e.Metadata[key].Value)
							{
								Prop(String.Format("x-{0}", key), elem, 2);
							}
							break;
						default:
							throw new ApplicationException("Property type not handled.");
					}
				}
			}

			// Only the source tuv carries the neighbouring segments; the target gets nulls.
			WriteTUV(e.SourceSegment, e.ContextID, e.PrecedingSegment, e.FollowingSegment, sourceTMXLanguageCode);
			WriteTUV(e.TargetSegment, null, null, null, targetTMXLanguageCode);

			WhiteSpace("  ");
			EndElement();
		}

		protected string TMXLangFromShortName(string shortName)
		{
			return LanguageData.GetIsoCode2LetterFromIsoCode3Letter(shortName);
		}

		/// <summary>
		/// Throws a plain Exception with a localized prefix; DoJob wraps it.
		/// </summary>
		protected void Error(string s)
		{
			throw new Exception(RentaZoResourceManager.Instance.GetString("TM.Error2") + s);
		}
	}

	public abstract class LocalTMXExporterBase<TGuiContext, TResumableContext> : TMXExporterBase<TGuiContext, TResumableContext>
		where TGuiContext: IGuiContext
		where TResumableContext : IResumableContext
	{
		/// <summary>
		/// When set, entries come from this window and its AllCount sets the progress maximum; when
		/// null the whole TM is iterated.
		/// </summary>
		protected readonly IQueryWindow queryWindow;
		protected TMIterator iterator;
		
		protected abstract RentaZo.TMEngineWrapper.TranslationMemory GetTM();

		public LocalTMXExporterBase(TMGlobalInfo info, String filePath, IQueryWindow qw, bool chunkMode = false)
			: base(info, filePath, chunkMode)
		{
			queryWindow = qw;
		}

		public LocalTMXExporterBase(TMGlobalInfo info, StreamWriter streamWriter, IQueryWindow qw)
			: base(info, streamWriter)
		{
			queryWindow = qw;
		}

		protected override TMEntry GetCurrent()
		{
			return iterator.GetCurrent();
		}

		protected override bool IsEof()
		{
			return iterator.IsEof();
		}

		/// <summary>
		/// Paired with WriteBody's CurrentProgress increment, so both counters advance once per
		/// entry.
		/// </summary>
		protected override void MoveNext()
		{
			iterator.MoveNext();
			base.JobInfo.CurrentGlobalProgress++;
		}

		protected override void WriteBody()
		{
			string s = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMXExporter");
			s = String.Format(s, info.Name);
			JobInfo.StatusNewPhase(s);
			JobInfo.LogInfo(CommonProgressTexts.PhaseStart);

			RentaZo.TMEngineWrapper.TranslationMemory tm = this.GetTM();
			// Both maxima get the same entry count, so the per-entry increments reach them once
			// every entry has been visited.
			JobInfo.MaxGlobalProgress = base.JobInfo.MaxProgress = (queryWindow == null) ? tm.Info.EntryNumber : queryWindow.AllCount;
            // The using disposes the iterator after base.WriteBody, also on exception or
            // cancellation.
            using (iterator = (queryWindow == null) ?
            new TMIterator(info.TMEngineType, info.Guid, info.Name, tm, true, LifecycleManagedResourceTag.TMBatchQueryExport, 10, QueryWindowSortDimension.Internal, QueryWindowSortOrder.Ascending, null, 0) :
                new TMIterator(queryWindow))
            {
                base.WriteBody();
				// The using disposes the object it captured, so clearing the field does not stop
				// disposal.
				iterator = null;
            }
			JobInfo.LogInfo(CommonProgressTexts.PhaseEnd);
		}
	}
}
