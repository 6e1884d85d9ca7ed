/*
 * Project-level QA report data: project metadata, size figures, the documents in the report, and
 * QA errors grouped by name. The overrides expose the Errors dictionary to the QAReportData base,
 * with its keys serving as group names. Every collection passed in is stored by reference, so
 * later changes made by the caller show through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Reports.QA
{
	public class ProjectQAReportData : QAReportData
	{
		public readonly string Client;
		public readonly string ProjectID;
		public readonly string Domain;
		public readonly string Subject;
		public readonly string Creator; // Project Created By
		public readonly DateTime Created;
		public readonly string SourceLanguageCode;
		public readonly List<string> TargetLanguageCodes;
		public readonly Dictionary<string /*Translator*/, bool /*IsInternal*/ > ProjectTranslators;
		public readonly ProjectSizeInfo ProjectSize;
		public readonly List<DocumentWithTargetLang> DocumentsInReport;
		public readonly Dictionary<string, List<ProjectSegmentCheckReportInfo> /*errors*/ > Errors;

		public ProjectQAReportData( string projectName, string qaSettingsName, List<string> addinNames, List<string> tbNames,
			string client,
			string projectID,
			string domain,
			string subject,
			string creator,
			DateTime created,
			string sourceLanguageCode,
			List<string> targetLanguageCodes,
			Dictionary<string, bool> projectTranslators,
			ProjectSizeInfo projectSize,
			List<DocumentWithTargetLang> documentsInReport,
			Dictionary<string, List<ProjectSegmentCheckReportInfo>> errors )
			: base( projectName, qaSettingsName, addinNames, tbNames )
		{
			Client = client;
			ProjectID = projectID;
			Domain = domain;
			Subject = subject;
			Creator = creator;
			Created = created;
			SourceLanguageCode = sourceLanguageCode;
			TargetLanguageCodes = targetLanguageCodes;
			ProjectTranslators = projectTranslators;
			ProjectSize = projectSize;
			DocumentsInReport = documentsInReport;
			Errors = errors;
		}

		public override IEnumerable<string> ListErrorGroupNames()
		{
			return Errors.Keys;
		}

		/// <summary>
		/// Indexes the dictionary directly, so an unknown group name throws KeyNotFoundException;
		/// use TryGetGroupErrors when the group may be absent.
		/// </summary>
		public override IEnumerable<SegmentCheckReportInfo> ListErrorsOrGroup( string groupName )
		{
			return Errors[ groupName ];
		}

		/// <summary>
		/// For an unknown group this returns false and a null sequence; for a known group the
		/// stored list itself is returned.
		/// </summary>
		public override bool TryGetGroupErrors( string groupName, out IEnumerable<SegmentCheckReportInfo> errors )
		{
			List<ProjectSegmentCheckReportInfo> ret;
			if ( Errors.TryGetValue( groupName, out ret ) )
			{
				errors = ret;
				return true;
			}
			errors = null;
			return false;
		}

		public class ProjectSizeInfo
		{
			public readonly int Documents;
			public readonly int Segments;
			public readonly int Words;

			public ProjectSizeInfo( int documents, int segments, int words )
			{
				Documents = documents;
				Segments = segments;
				Words = words;
			}
		}

		public class DocumentWithTargetLang
		{
			public readonly string DocumentName;
			public readonly string TargetLangCode;
			public readonly Guid DocumentId;
			public readonly List<string /*user name*/ > Translators;

			public DocumentWithTargetLang( string documentName,
				string targetLangCode,
				Guid documentId,
				List<string> translators )
			{
				DocumentName = documentName;
				TargetLangCode = targetLangCode;
				DocumentId = documentId;
				Translators = translators;
			}

			/// <summary>
			/// This is an exact, case-sensitive match against the stored names, using
			/// List.Contains.
			/// </summary>
			public bool HasUserAsTranslator( string translator )
			{
				return Translators.Contains( translator );
			}

			/// <summary>
			/// The name is followed by the language code in parentheses, so "Manual" with "de-DE"
			/// gives "Manual (de-DE)".
			/// </summary>
			public string DisplayName
			{
				get { return DocumentName + " (" + TargetLangCode + ")"; }
			}
		}
	}
}
