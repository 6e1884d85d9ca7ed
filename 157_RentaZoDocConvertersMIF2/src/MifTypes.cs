/*
 * Declares the shared contracts for MIF conversion: a delegate for updating font formatting from
 * an element, enumerations that classify text sources, markers, page kinds and import choices, and
 * interfaces for referenced elements, XML serialization and page or frame content. None of these
 * types carries behaviour of its own. They only fix the members that implementing types must
 * supply.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// A handler receives the element store and both the current and the default font format, so it
    /// can work against either one.
    /// </summary>
    public delegate void UpdateFontFormatDelegate(MifElement element, MifElementStore mifElementStore, FontFormat currentFontFormat, FontFormat defaultFontFormat);

    /// <summary>
    /// Что может содержаться в структурах MifParaLine, MifString, MifA
    /// </summary>
    public enum TextSourceType { Para, ParagraphFormat, Variable, XRef, Marker, IndexMarker, IndxMainRefMarker, HeaderOrFooter1, HeaderOrFooter2, TextLine, Math, Undefined, ElementDef }

    /// <summary>
    /// Тип маркера
    /// </summary>
    public enum MarkerType
    {
        Index,
        ConditionalText,
        IndxMainRef,
        HeaderFooter1,
        HeaderFooter2,
        Hypertext,  // стартовый или стоповый маркер гипертекста
        Other
    }

    public interface ICanContainBuildingAndFontBlocks
    {
        bool AlreadyImported { get; set; }
        string Definition { get; }
        /// <summary>
        /// The font catalog, keyed by integer, is supplied by the caller on each request rather
        /// than held by the implementer.
        /// </summary>
        FontFormat DefaultFormat(Dictionary<int, MifFont> fontCatalog);
    }

    /// <summary>
    /// Inherits AlreadyImported, Definition and DefaultFormat, and adds usage tracking plus
    /// identity and display strings.
    /// </summary>
    public interface IReferencedMifElement : ICanContainBuildingAndFontBlocks
    {
        bool UsedInFile { get; set; }
        string ElementId { get; }
        string AdditionalDisplayableInfo { get; }
        string DefinitionElementName { get; }
        string DisplayedName { get; }
    }

    /// <summary>
    /// Упрощенный интерфейс MifElement
    /// </summary>
    public interface IReferencedMifElementLight
    {
        /// <summary>
        /// Repeats three members of IReferencedMifElement without inheriting from it, so a type can
        /// expose only the import and usage flags and the id.
        /// </summary>
        bool AlreadyImported { get; set; }
        bool UsedInFile { get; set; }
        string ElementId { get; }
    }

    public interface IHaveGuid
    {
        Guid Guid { get; }
    }

    public interface IMifSerializable
    {
        void WriteToXml(XmlTextWriter dest);
    }

    /// <summary>
    /// Declares WriteToXml with the same signature as IMifSerializable but does not extend that
    /// interface, and adds naming, XmlNode creation and cloning.
    /// </summary>
    public interface IMifNode
    {
        string Name { get; set; }
        XmlNode GetXmlNode(XmlDocument doc);
        void WriteToXml(XmlTextWriter dest);
        IMifNode Clone();
    }

    public enum VariableImportOptions
    {
        FirstUsage = 0x00,          // Импортируется при первом встреченном использовании
        EveryBeforeDocument = 0x01, // Дополнительный блок импортируемый перед документом при каждом встречаемом использовании
        Never = 0x02                // Не импортируется никогда, используется значение по умолчанию
    }

    public enum ConditionIsShownSetBy
    {
        Nobody, RowLevelCondition, OrdinaryCondition
    }

    public enum AsciiConversionTypeEnum
    {
        None,
        OnlySpecialWhiteSpaceCharacter,
        ImitateReferencedElementExportBehavior,
        Everything
    }

    public enum BuildingBlockRecognizerModeEnum
    {
        Normal, PgfContent, ElementDefContent
    }

    public enum FontFormatValue
    {
        /// <summary>
        /// A third state lets a font property stay unset, which is distinct from an explicit False.
        /// </summary>
        True, False, NotDefined
    }

    // Полезно для определения типа страницы или фрейма
    public enum MifPageType { NotSet, LeftMasterPage, RightMasterPage, OtherMasterPage, ReferencePage, BodyPage, HiddenPage }
    public enum ParaSource { TextFlow, Tbl, UnDefined }

    public enum TextRectOrLineSource { Page, Frame, Undefined }

    public interface ICanBeContainedByPageOrFrame
    {
        int OrderInDocument { get; set; }
        /// <summary>
        /// The result is passed by ref, so an implementation may replace the whole result object,
        /// not just modify it.
        /// </summary>
        void AddMyContentToResult(MifContentExtractor mifContentExtractor, MifElementStore ms, ref RentaZo.DocConverterFramework.Sdk.ParagraphBasedImportResult result, MIF2Config config);
    }

    public interface IMifPageOrFrame
    {
        /// <summary>
        /// Each content kind is exposed both as a list and through its own Add method.
        /// </summary>
        List<MifFrame> Frames { get; }
        List<MifTextRect> TextRects { get; }
        List<MifTextLine> TextLines { get; }
        List<MifMath> Maths { get; }
        void AddFrame(MifFrame fr);
        void AddTextRect(MifTextRect tr);
        void AddTextLine(MifTextLine tl);
        void AddMath(MifMath math);
    }
}
