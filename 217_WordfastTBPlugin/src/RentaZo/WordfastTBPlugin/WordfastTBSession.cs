/*
 * Looks up glossary terms for one segment through a Wordfast server connection and maps each hit
 * back to a position in the segment. The connection is opened lazily from the active TB profile on
 * first lookup and reused until Dispose. Lookup sends the segment's plain text, parses the reply
 * line by line through parseTBLookupLine, and keeps only hits whose source term occurs in the
 * segment as a whole word. Failures are rethrown through CreatePluginException as a
 * TBAddinException carrying a localized and an English message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Framework;
using RentaZo.TBInterfaces;
using RentaZo.WordfastCommon;


namespace RentaZo.WordfastTBPlugin {
	class WordfastTBSession: SessionBase {
		/// <summary>
		/// Builds a TBAddinException from a localized message, an English message and the inner
		/// exception, so the shared CreatePluginException helper produces this plug-in's exception
		/// type.
		/// </summary>
		readonly Func<string, string, Exception, TBAddinException> exceptionCreator;
		readonly string targetLangCode;
		readonly string sourceLangCode;

		WordfastSession wordfastSessionInstance = null;
		/// <summary>
		/// Connects on first use with the active TB profile's relay and server URIs and
		/// credentials; a failed attempt leaves the field null, so the next access tries again.
		/// </summary>
		WordfastSession wordfastSession {
			get {
				if (wordfastSessionInstance == null) {
					try {
						var profile = WordfastSettings.Instance.ActiveTBProfile;
						wordfastSessionInstance = new WordfastSession (profile.RelayServerUri, profile.Username, profile.Password, profile.WordfastServerUri, true);
					} catch (Exception exception) {
						throw WordfastSession.CreatePluginException<TBAddinException> (LocalizationHelper.Instance.GetResourceString ("ConnectionError"), "Connection error", exception, exceptionCreator);
					}
				}
				return wordfastSessionInstance;
			}
		}


		public WordfastTBSession (string sourceLangCode, string targetLangCode) {
			this.sourceLangCode = sourceLangCode;
			this.targetLangCode = targetLangCode;
			exceptionCreator = delegate (string localMsg, string englishMsg, Exception exception) {
				return new TBAddinException (localMsg, englishMsg, exception);
			};
		}

		public override TerminologyResult[] Lookup (Segment segment) {
			List<TerminologyResult> results = new List<TerminologyResult> ();
			try {
				string words = wordfastSession.LookupTB(segment.PlainText);
				List<TBLookupHit> response = WordfastSession.ParseResult (words, parseTBLookupLine, new List<InlineTag>(segment.ITags));
				foreach (var glossaryEntry in response) {
					// Empty source terms are skipped, because IndexOf would match an empty string
					// at every position.
					if (glossaryEntry.SourceTerm.PlainText.Length == 0)
						continue;
					bool notFound = false;
					int lastPos = 0; // used to avoid endless loop
					int foundPos = 0;
					// Searches case-insensitively from lastPos and accepts the first occurrence
					// bounded by the text edges or whitespace. For "scatter cat" and term "cat":
					// the hit at 2 follows 'c', so the search resumes at 5; the hit at 8 follows a
					// space and ends at 11, the text length, so it is kept.
					while (true) {
						foundPos = segment.PlainText.IndexOf (glossaryEntry.SourceTerm.PlainText, lastPos, StringComparison.InvariantCultureIgnoreCase);
						if (foundPos == -1) {
							notFound = true;
							break;
						}
						int foundEndPos = foundPos + glossaryEntry.SourceTerm.PlainText.Length;
						lastPos = foundEndPos;
						// term can be found,
						if ((foundPos == 0) || (Char.IsWhiteSpace (segment.PlainText[foundPos - 1]))) {
							if ((foundEndPos == segment.PlainText.Length) || (Char.IsWhiteSpace (segment.PlainText[foundEndPos])))
								break;
						}
					}
					if (!notFound) {
						int startPosInSegment = foundPos;
						int lengthInSegment = glossaryEntry.SourceTerm.Length;
						// A position outside the segment aborts the whole lookup; the catch below
						// turns it into a TB lookup error.
						if ((startPosInSegment < 0) || (startPosInSegment + lengthInSegment > segment.Length)) {
							throw new Exception ("UnexpectedError");
						}
						// Confidence is fixed at 0 for every hit.
						results.Add (new TerminologyResult () {
							Confidence = 0,
							StartPosInSegment = startPosInSegment,
							LengthInSegment = lengthInSegment,
							SourceTerm = glossaryEntry.SourceTerm,
							TargetTerm = glossaryEntry.TargetTerm,
							TargetLanguage = targetLangCode
						});
					}
				}
			} catch (Exception exception) {
				throw WordfastSession.CreatePluginException<TBAddinException> (LocalizationHelper.Instance.GetResourceString ("TBLookupError"), "TB lookup error", exception, exceptionCreator);
			}
			return results.ToArray ();
		}

		private class TBLookupHit {
			public readonly Segment SourceTerm;
			public readonly Segment TargetTerm;

			public TBLookupHit (Segment sourceTerm, Segment targetTerm) {
				SourceTerm = sourceTerm;
				TargetTerm = targetTerm;
			}
		}

		TBLookupHit parseTBLookupLine (string line, List<InlineTag> inlineTags) {
			// Lines shorter than three characters cannot hold a term, a tab and a translation, so
			// they yield null.
			if (line.Length < 3) {
				return null;
			}
			// Only the first two tab-separated fields are used, and both are parsed with the
			// segment's inline tags.
			string[] fragments = line.Split ('\t');
			if (fragments.Length < 2) {
				return null;
			}
			string sourceTerm = fragments [0];
			string targetTerm = fragments [1];

			Segment src = WordfastSession.ParseSegment (sourceTerm, inlineTags);
			Segment trg = WordfastSession.ParseSegment (targetTerm, inlineTags);
			return new TBLookupHit (src, trg);
		}

		/// <summary>
		/// Closes the server connection only if one was opened.
		/// </summary>
		public override void Dispose() {
			if (wordfastSessionInstance != null) {
				wordfastSessionInstance.Dispose ();

			}
		}
	}
}
