/*
 * Defines the import source formats as bit flags that can be combined. It also defines FieldType,
 * which pairs a column index with an ImportType naming the part of an entry that column is
 * imported as, or marking it as not imported.
 */
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;
using System;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Import
{
    [Flags]
    public enum TMImportSourceFormat : short
    {
        Tmx = 1,
        Csv = 2,
        Sdltm = 4,
        // 136's TMImportExecuter and TMResourceControl: the same formats under their names, and every format.
        TMX = Tmx,
        CSV = Csv,
        SdlTm = Sdltm,
        /// <summary>
        /// All combines 1, 2 and 4 into 7, and Any has the same value.
        /// </summary>
        All = Tmx | Csv | Sdltm,
        Any = All
    }

    [Serializable]
    public struct FieldType
    {
        public int ColumnIdx;
        public ImportType Type;
    }

    [Serializable]
    public enum ImportType
    {
        DoNotImport = 0,
        ImportAsSourceSegment = 1,
        ImportAsTargetSegment = 2,
        ImportAsSubject = 3,
        ImportAsDomain = 4,
        ImportAsClient = 5,
        ImportAsProject = 6,
        ImportAsUserName = 7,
        ImportAsModified = 8,
        // The names 136's TMCSVImportSettingsForm uses.
        Ignore = DoNotImport, Source = ImportAsSourceSegment, Target = ImportAsTargetSegment, Subject = ImportAsSubject,
        Domain = ImportAsDomain, Client = ImportAsClient, Project = ImportAsProject, User = ImportAsUserName, Modified = ImportAsModified
    }
}
