using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.POVReports.QA
{
    /// <summary>
    /// Data container for all the relevant project information for the report
    /// </summary>
    public class QAReportData
    {
        /// <summary>
        /// Name of the project 
        /// </summary>
        public readonly string ProjectName;
        /// <summary>
        /// Client information
        /// </summary>
        public readonly string Client; 
        /// <summary>
        /// Project ID
        /// </summary>
        public readonly string ProjectID;
        /// <summary>
        /// Domain of the project
        /// </summary>
        public readonly string Domain;
        /// <summary>
        /// Subject of the project
        /// </summary>
        public readonly string Subject;
        /// <summary>
        /// Creator of the project
        /// </summary>
        public readonly string Creator;
        /// <summary>
        /// Translators assigned to the project
        /// </summary>
        public readonly Dictionary<string, bool> ProjectTranslators;
        /// <summary>
        /// Internal structure of the project size
        /// </summary>
        public readonly ProjectSize ProjectSize;
        /// <summary>
        /// Creation date of the report
        /// </summary>
        public readonly DateTime Created;
        /// <summary>
        /// Name of the chosen QA settings
        /// </summary>
        public readonly string QASettingsName;
        /// <summary>
        /// Names of each QA addin
        /// </summary>
        public readonly List<string> AddinNames;
        /// <summary>
        /// Names of each termbase added to the project
        /// </summary>
        public readonly List<string> TBNames; 
        /// <summary>
        /// Language code of the source language
        /// </summary>
        public readonly string SourceLanguageCode;
        /// <summary>
        /// Language code(s) of the target language(s)
        /// </summary>
        public readonly List<string> TargetLanguageCodes;

        /// <summary>
        /// The documents included in the project, along with the specific target languages if any
        /// </summary>
        public readonly List<DocumentWithTargetLang> DocumentsInReport;

        /// <summary>
        /// List of errors that must be displayed in webview
        /// </summary>
        public readonly Dictionary<string, List<SegmentCheckReportInfo>> Errors;

        /// <summary>
        /// Cache of the JS-ready project details, built on the first call to
        /// GetProjectDetailsAsDictionary and reused after that; null means not built yet.
        /// </summary>
        private Dictionary<string, string> projectDetails;

        public QAReportData(string projectName,
                            string client,
                            string projectID,
                            string domain,
                            string subject,
                            string creator,
                            Dictionary<string, bool> projectTranslators,
                            ProjectSize projectSize,
                            DateTime created,
                            string qaSettingsName,
                            List<string> addinNames, 
                            List<string> tbNames,
                            List<DocumentWithTargetLang> documentsInReport,
                            string sourceLangCode,
                            List<string> targetLangCodes,
                            Dictionary<string, List<SegmentCheckReportInfo>> errors)
        {
            this.ProjectName = projectName;
            this.Client = client;
            this.ProjectID = projectID;
            this.Domain = domain;
            this.Subject = subject;
            this.Creator = creator;
            this.ProjectTranslators = projectTranslators;
            this.ProjectSize = projectSize;
            this.Created = created;
            this.QASettingsName = qaSettingsName;
            this.AddinNames = addinNames;
            this.TBNames = tbNames;
            this.SourceLanguageCode = sourceLangCode;
            this.TargetLanguageCodes = targetLangCodes;
            this.DocumentsInReport = documentsInReport;
            this.Errors = errors;
          
            // Left null so the details are built lazily, after every field above has been set.
            this.projectDetails = null;
        }

        /// <summary>
        /// Stores the value as a quoted JavaScript string literal; a null argument becomes an empty
        /// string literal. Add throws if the key is already present.
        /// </summary>
        private void simpleProjectDetailAdd(string key, object arg)
        {
            projectDetails.Add(key,
                string.Format("\"{0}\"",
                    QAReportGenerator.JSEscape(arg)));
        }

        /// <summary>
        /// Escapes each argument before formatting, so the format string itself must already carry
        /// the surrounding quotes, e.g. "\"{0}/{1}/{2}\"" with 3, 7, 2024 gives "\"3/7/2024\"".
        /// </summary>
        private void formattedProjectDetailAdd(string key, string format,
            params object[] args)
        {
            // Here we work around the problem that the JSEscape method's parameter is
            // an object (and would trip up by the params array)
            string[] escapedArgs = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                escapedArgs[i] = QAReportGenerator.JSEscape(args[i]);
            }

            projectDetails.Add(key, string.Format(format, escapedArgs));
        }

        /// <summary>
        /// Produces a JavaScript array literal of quoted, escaped strings, e.g. ["TB1","TB2"]; an
        /// empty sequence gives [].
        /// </summary>
        private void jsArrayProjectDetailAdd(string key,
            IEnumerable<string> elements)
        {
            elements = elements.Select(
                e => string.Format("\"{0}\"",
                    QAReportGenerator.JSEscape(e)));

            projectDetails.Add(key, "[" + string.Join(",", elements) + "]");
        }

        /// <summary>
        /// Method to convert ProjectReportData to a Dictionary object, which can be used to generic settings
        /// </summary>
        /// <returns> a dictionary, which can be used to generic export settings</returns>
        public Dictionary<string, string> GetProjectDetailsAsDictionary()
        {
            // Every call returns a copy, so callers can add or overwrite keys (as the report
            // generator does) without touching the cache.
            if (projectDetails != null)
            {
                return new Dictionary<string, string>(projectDetails);
            }
            projectDetails = new Dictionary<string, string>();

            simpleProjectDetailAdd("projectName", ProjectName);
            simpleProjectDetailAdd("client", Client);
            simpleProjectDetailAdd("project", ProjectID);
            simpleProjectDetailAdd("domain", Domain);
            simpleProjectDetailAdd("subject", Subject);
            // Example: 3 documents, 120 segments and 950 words give "3 documents (120 segments,
            // 950 words)".
            formattedProjectDetailAdd("projectSize", "\"{0} documents ({1} segments, {2} words)\"",
                ProjectSize.Documents, ProjectSize.Segments, ProjectSize.Words);
            // The date is always written month/day/year, whatever the current culture.
            formattedProjectDetailAdd("created", "\"{0}/{1}/{2}\"",
                Created.Month, Created.Day, Created.Year);
            simpleProjectDetailAdd("qaSettings", QASettingsName);
            // Add-in names are joined into one string, while term bases below become a real array.
            simpleProjectDetailAdd("addins", string.Join(", ", AddinNames));
            jsArrayProjectDetailAdd("termBases", TBNames);
            simpleProjectDetailAdd("targetLanguageNames",
                string.Join(", ", getTargetLanguageNames()));
            simpleProjectDetailAdd("sourceLanguage", SourceLanguageCode);
            string targetLanguageCodesWithSpaces = string.Join(", ", TargetLanguageCodes);
            simpleProjectDetailAdd("targetLanguage", targetLanguageCodesWithSpaces);

            return new Dictionary<string, string>(projectDetails);
        }

        /// <summary>
        /// A null translator returns every document; otherwise only documents whose Translators
        /// list contains that exact name.
        /// </summary>
        public List<DocumentWithTargetLang> GetDocumentsForTranslator(string translator = null)
        {
            return DocumentsInReport
                .Where(d => translator == null || d.HasUserAsTranslator(translator))
                .ToList();
        }

        /// <summary>
        /// Getter for the target language names, merges outputs to a list
        /// </summary>
        /// <returns>A list of target language name</returns>
        private List<string> getTargetLanguageNames()
        {
            // One long name per target code, kept in the same order as TargetLanguageCodes.
            return TargetLanguageCodes
                .Select(c => Bridarix.Utils.Language.GetLongName(c)).ToList();
        }
    }

    public struct ProjectSize
    {
        public int Documents;
        public int Segments;
        public int Words;

        public ProjectSize(int doc, int seg, int word)
        {
            this.Documents = doc;
            this.Segments = seg;
            this.Words = word;
        }
    }

    public class DocumentWithTargetLang
    {
        public string DocumentName;
        public string TargetLangCode;
        public Guid DocumentId;
        public List<string> Translators;

        public DocumentWithTargetLang(string documentName, string targetLangCode, Guid documentId, List<string> translators)
        {
            DocumentName = documentName;
            TargetLangCode = targetLangCode;
            DocumentId = documentId;
            Translators = translators;
        }

        /// <summary>
        /// Throws if Translators is null; the match is exact and case-sensitive.
        /// </summary>
        public bool HasUserAsTranslator(string translator)
        {
            return Translators.Contains(translator);
        }

        /// <summary>
        /// Example: "manual.docx" with target "ger" gives "manual.docx (ger)".
        /// </summary>
        public string DisplayName => DocumentName + " (" + TargetLangCode + ")";
    }
}
