using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Networking.BLL.ServerProject;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.DAL;
using RentaZo.Translation;
using ServerProjectAddLanguageParams = RentaZo.Networking.Common.ServerProject.ServerProjectAddLanguagesParams; // the older name of 062's, as ServerProjectManager names it

namespace RentaZo.Networking.BLL.JobManagement
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 237's ServerProjectManager.BeginAddLanguage, which starts it with
    /// the project and the parameters of the new languages.) Adds target languages to a server project in the background: each
    /// new language goes into the project (238's ServerProjectDAL.AddLanguageToProject); when asked, the documents of the
    /// language named in the parameters are copied into it (loaded and saved through 238's TranslationDocumentDAL as new
    /// documents of the new language), with their target sides or with empty ones. The parameters' AutoAddLanguagesToProjectTBs
    /// is not carried out here: the languages of the project's termbases belong to the server's termbase manager
    /// (ServerTermbaseManager, out of the build).
    /// </summary>
    public class ServerProjectAddLanguageJob : JobBase
    {
        private readonly Guid serverProjectGuid;
        private readonly ServerProjectAddLanguageParams options;

        public ServerProjectAddLanguageJob(Guid serverProjectGuid, ServerProjectAddLanguageParams options)
        {
            if (options == null) throw new ArgumentNullException("options");
            this.serverProjectGuid = serverProjectGuid;
            this.options = options;
        }

        public override void DoJob()
        {
            List<ServerProjectTranslationDocInfo> documentsToCopy = new List<ServerProjectTranslationDocInfo>();
            if (options.CopyDocsFromSourceLang)
            {
                documentsToCopy = ServerProjectManager.Instance.GetProjectDetailedInfo(serverProjectGuid).ServerProjectTranslationDocs
                    .Cast<ServerProjectTranslationDocInfo>().Where(d => d.TargetLangCode == options.SourceLangCode).ToList();
            }

            JobInfo.MaxGlobalProgress = options.NewLangCodes.Count;
            JobInfo.CurrentGlobalProgress = 0;
            foreach (string newLangCode in options.NewLangCodes)
            {
                if (JobInfo.IsCancelled) break;
                ServerProjectDAL.AddLanguageToProject(serverProjectGuid, newLangCode);

                JobInfo.MaxProgress = documentsToCopy.Count;
                JobInfo.CurrentProgress = 0;
                foreach (ServerProjectTranslationDocInfo document in documentsToCopy)
                {
                    if (JobInfo.IsCancelled) break;
                    copyDocument(document, newLangCode);
                    JobInfo.CurrentProgress++;
                }
                JobInfo.CurrentGlobalProgress++;
            }
        }

        /// <summary>A copy of the document as a new document of the new language.</summary>
        private void copyDocument(ServerProjectTranslationDocInfo document, string newLangCode)
        {
            string docName;
            string targetLangCode;
            TranslationDocumentDAL.GetMainDocParams(serverProjectGuid, document.DocumentGuid, out docName, out targetLangCode);
            TranslationDocData data = TranslationDocumentDAL.Load(serverProjectGuid, document.DocumentGuid);
            data.DocumentGuid = Guid.NewGuid();
            data.TargetLangCode = newLangCode;
            if (!options.CopyTargetSideFromSourceLang)
            {
                for (int row = 0; row < data.FullRowCount; row++)
                {
                    data._target[row] = new RentaZo.Common.Segment();
                }
            }
            TranslationDocumentDAL.Save(data, serverProjectGuid, docName);
        }
    }
}
