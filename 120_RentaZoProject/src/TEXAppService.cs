/*
 * Passes TEX requests to the client application or its current project document: opening a TM
 * entry, a corpus document row or a translation document row, and using a TEX session as a term
 * base. Only OpenTMEditDocument does work of its own, resolving the TM's global info before it
 * opens the editor.
 */
using RentaZo.Application;
using RentaZo.CoreStructures;
using RentaZo.TEX;
using RentaZo.TranslationMemory;
using System;

namespace RentaZo.Project
{
    class TEXAppService: ITEXAppService
    {
        public void OpenTMEditDocument(Guid tmGuid, int entryId)
        {
            // If the project has no TM with this GUID, the call returns silently; if it has
            // several, the first one's global info is used.
            var tminfos = ProjectTMManager.Instance .GetProjectInfos().GetAll(tmGuid);
            if (tminfos.Length == 0)
            {
                return;
            }
            var tminfo = tminfos[0].GlobalInfo;
            var tmParams = new DirectEditOpenParam(tminfo, entryId, Roles.None, null);
            ((IClientApplication)ClientApplication.Instance).ShowTMDirectEditDocument(tmParams);
        }
        public void OpenCorpusEditDocument(Guid corpusGuid, Guid documentGuid, int rowIndex)
        {
            ((IClientApplication)ClientApplication.Instance).ShowCorpusEditDocument(corpusGuid, documentGuid, rowIndex);
        }

        public void OpenTranslationDocument(Guid documentGuid, int rowIndex)
        {
            ((IClientApplication)ClientApplication.Instance).ShowTranslationDocument(documentGuid, rowIndex);
        }        

        public void UseTEXAsTermBase(Guid texSessionId, bool useAsImplicitTB)
        {
            ((IClientApplication)ClientApplication.Instance).CurrentProjectDocument.TEXUseAsTermBase(texSessionId, useAsImplicitTB);
        }
    }
}
