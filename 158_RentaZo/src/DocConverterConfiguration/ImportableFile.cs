/*
 * Describes one file chosen for import and the document converter that will handle it. Each file
 * keeps a default converter, given at construction or by detection, and an optional converter set
 * by the user. Where both exist, the set one wins for the name, the converter object and the
 * displayed file type. Each non-null set converter raises a counter that the settings column
 * shows. An optional root path turns the absolute location into the relative strings the list
 * displays and sorts by.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration;

public class ImportableFile
{
    private string fileName;

    public string RootPath;

    private string defConverterName;

    private string setConverterName;

    private IDocumentConverter defDocumentConverter;

    private IDocumentConverter setDocumentConverter;

    private ImportMetaData importMetaData;

    /// <summary>
    /// Counts the non-null converters set through SetDocumentConverter. SettingCount can also
    /// overwrite it from outside, and zero means the default settings.
    /// </summary>
    private int settingCount;

    private static string fileTypeNone;

    private static string converterSettingsNone;

    private static string converterSettingsDefault;

    private static string converterSettingsCustom;

    private static Dictionary<string, string> converterLocalizedNames;

    static ImportableFile()
    {
        fileTypeNone = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.FileTypeNone");
        converterSettingsNone = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterSettingsNone");
        converterSettingsDefault = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterSettingsDefault");
        converterSettingsCustom = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterSettingsCustom");
        converterLocalizedNames = new Dictionary<string, string>();
        // FilterName keys must be unique. A repeated name makes Add throw inside the static
        // constructor, which leaves the type unusable.
        foreach (IDocumentConverter allConverter in DocumentConverterFactory.GetAllConverters())
        {
            converterLocalizedNames.Add(allConverter.FilterName, new LocalizedConverter(allConverter).ToString());
        }
    }

    /// <summary>
    /// converterName is taken as the user's set name, while filterConfig becomes the default
    /// converter. filterConfig must be an IDocumentConverter or the cast throws.
    /// </summary>
    public ImportableFile(string fileName, string converterName, object filterConfig)
    {
        this.fileName = fileName;
        setConverterName = converterName;
        if (filterConfig != null)
        {
            defDocumentConverter = (IDocumentConverter)filterConfig;
            defConverterName = defDocumentConverter.FilterName;
        }
    }

    public string ConverterName
    {
        get
        {
            if (setConverterName != null)
            {
                return setConverterName;
            }
            return defConverterName;
        }
    }

    public string SetConverterName
    {
        get
        {
            return setConverterName;
        }
        set
        {
            setConverterName = value;
        }
    }

    public IDocumentConverter DocumentConverter
    {
        get
        {
            if (setDocumentConverter != null)
            {
                return setDocumentConverter;
            }
            return defDocumentConverter;
        }
        // This dereferences value, so a null converter throws here and the default cannot be
        // cleared.
        private set
        {
            defDocumentConverter = value;
            defConverterName = value.FilterName;
        }
    }

    public IDocumentConverter SetDocumentConverter
    {
        get
        {
            return setDocumentConverter;
        }
        private set
        {
            setDocumentConverter = value;
            // A null value clears only the converter object. The set name and the counter stay, so
            // ConverterName can still report the old name. Example: two non-null sets give
            // settingCount 2.
            if (value != null)
            {
                setConverterName = value.FilterName;
                settingCount++;
            }
        }
    }

    public ImportMetaData ImportMetaData
    {
        get
        {
            return importMetaData;
        }
        private set
        {
            importMetaData = value;
        }
    }

    /// <summary>
    /// Both setters replace ImportMetaData unconditionally, so passing null clears metadata already
    /// stored.
    /// </summary>
    public void SetDefaultDocumentConverterAndImportMetaData(IDocumentConverter converter, ImportMetaData importMetaData)
    {
        DocumentConverter = converter;
        ImportMetaData = importMetaData;
    }

    public void SetDocumentConverterAndImportMetaData(IDocumentConverter converter, ImportMetaData importMetaData)
    {
        SetDocumentConverter = converter;
        ImportMetaData = importMetaData;
    }

    public bool Recognized
    {
        get
        {
            if (defDocumentConverter == null)
            {
                return setConverterName != null;
            }
            return true;
        }
    }

    public string Path
    {
        get
        {
            string directoryName = System.IO.Path.GetDirectoryName(fileName);
            // This assumes the directory starts with RootPath and cuts off that many characters
            // without checking. Example: root C:\Docs and file C:\Docs\a\b.txt give directory
            // C:\Docs\a, then \a, then a, and the result .\a\; a file directly in the root gives
            // .\.
            if (RootPath == null)
            {
                return directoryName;
            }
            var trimmed = directoryName.Substring(RootPath.Length).TrimStart('\\');
            if (trimmed == "")
            {
                return ".\\";
            }
            return ".\\" + trimmed + "\\";
        }
    }

    public string FileName
    {
        get
        {
            return System.IO.Path.GetFileName(fileName);
        }
    }

    public string FileNameWithRelativePath
    {
        get
        {
            // The separator after the root is skipped: C:\Docs and C:\Docs\a\b.txt give a\b.txt,
            // and so do C:\ and C:\a\b.txt.
            if (RootPath != null && RootPath != "" && fileName.IndexOf(RootPath) == 0)
            {
                return fileName.Substring(RootPath.Length).TrimStart('\\');
            }
            // Outside the root, or with no root, only the bare file name is returned.
            return System.IO.Path.GetFileName(fileName);
        }
    }

    public string FullPath
    {
        get
        {
            return fileName;
        }
    }

    public string FileType
    {
        get
        {
            // The lookup throws KeyNotFoundException when the chosen name is not a FilterName
            // reported by the factory.
            if (ConverterName != null)
            {
                return converterLocalizedNames[ConverterName];
            }
            return fileTypeNone;
        }
    }

    public string SortingField
    {
        get
        {
            // The asterisk cannot occur in Windows file names, so rows sort by folder first, for
            // example .\a\*b.txt.
            return String.Format("{0}*{1}", Path, FileName);
        }
    }

    public string ImportSetting
    {
        get
        {
            // Example: after three custom settings, the column shows the custom text followed by
            // 3.
            if (settingCount == 0)
            {
                return converterSettingsDefault;
            }
            return String.Format("{0}{1}", converterSettingsCustom, settingCount);
        }
    }

    /// <summary>
    /// An XML file that got its converter only by detection (none set, no settings applied) has no configuration yet
    /// and must be configured before its import (064's MultiAlignDocFilterSettingsControl asks it).
    /// </summary>
    public bool HasMustConfigureConverter
    {
        get { return setDocumentConverter == null && settingCount == 0 && ConverterName == "RentaZo.DocConverters.XML.XMLConverter"; }
    }

    public int SettingCount
    {
        get
        {
            return settingCount;
        }
        set
        {
            settingCount = value;
        }
    }
}
