namespace RentaZo.TEX
{
using System;

/// <summary>What the term extraction screen asks of the client application: open an occurrence's
/// translation document, TM entry or corpus document, and use a session as a term base. In no part;
/// written from its callers (TEXControl, through its environment's AppServices) and its implementation,
/// 120's TEXAppService.</summary>
public interface ITEXAppService
{
    void OpenTMEditDocument(Guid tmGuid, int entryId);

    void OpenCorpusEditDocument(Guid corpusGuid, Guid documentGuid, int rowIndex);

    void OpenTranslationDocument(Guid documentGuid, int rowIndex);

    void UseTEXAsTermBase(Guid texSessionId, bool useAsImplicitTB);
}
}
