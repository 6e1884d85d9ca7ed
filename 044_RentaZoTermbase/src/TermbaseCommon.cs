/*
 * Shared enums for termbase import and export: how an imported column is used, TBX parser
 * versions, meta definition and value types, the levels a meta applies to, and export formats with
 * their aliases.
 */
using System;

namespace RentaZo.Termbase
{
    #region Serializable used enums

    /// <summary>
    /// Serializable enums are stored by their numeric value, so inserting or reordering members
    /// changes what stored values mean.
    /// </summary>
    [Serializable]
    public enum ImportType
    {
        DoNotImport, ImportAsTerm, ImportAsDefinition, ImportAsNote, ImportAsSubject, ImportAsDomain, ImportAsClient, ImportAsProject, ImportAsCreated, ImportAsCreator, ImportAsLastModified, ImportAsModifier, ImportAsEntryID, ImportAsTermInfo, ImportAsTermExample, ImportAsImage, ImportAsOther
    }

    #endregion

    #region Enums

    public enum TBXParserVersion
    {
        Unknown,
        V2,
        V3
    }

    public enum MetaDefinitionType
    {
        AdminNote,
        Admin,
        DescripNote,
        Descrip,
        Hi,
        Ref,
        TermCompList,
        TermNote,
        TransacNote,
        Transac,
        Xref
    }

    public enum MetaValueType
    {
        String,
        Date,
        Bool,
        Integer,
        IntegerVector,
        Float,
        Image,
        SinglePicklist,
        MultiplePicklist
    }

    /// <summary>
    /// Powers of two, so levels combine: EntryLevel | TermLevel is 5, and (level &amp;
    /// LanguageLevel) != 0 tests a single level.
    /// </summary>
    [Flags]
    public enum MetaValueLevel
    {
        EntryLevel = 1,
        LanguageLevel = 2,
        TermLevel = 4
    }

    public enum TermbaseExportFormat
    {
        CSV,
        MT,
        XLSX,
        // Other names 209's export screens use (TBExporter, TBBatchExportJob, TBExportSettingsForm).
        Csv = CSV,
        Xlsx = XLSX,
        MultiTerm = MT,
        MultiTermXML = MT,
        // 209's CellBasedExportSettingsControl: the spreadsheet (Office Open XML) format, whose export leaves out
        // Entry_Image (XLSXExportSettingsControl keeps that row unchecked).
        XML = XLSX
    }

    #endregion
}
