using System;

namespace RentaZo.Project
{
    /// <summary>
    /// What the term extraction screen asks of the program: open the document, memory entry or
    /// corpus row an occurrence comes from, and use a session's candidates as a term base
    /// (TEXAppService answers these).
    /// </summary>
    public interface ITEXAppService
    {
        void OpenTMEditDocument(Guid tmGuid, int entryId);

        void OpenCorpusEditDocument(Guid corpusGuid, Guid documentGuid, int rowIndex);

        void OpenTranslationDocument(Guid documentGuid, int rowIndex);

        void UseTEXAsTermBase(Guid texSessionId, bool useAsImplicitTB);
    }
}
