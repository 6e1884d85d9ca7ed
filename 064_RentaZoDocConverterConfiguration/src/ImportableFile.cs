/*
 * Describes one file offered for document import and the converter chosen for it, in a form for
 * display and sorting. Each file has a default converter, either passed in or found by the factory
 * from the file name, and an optional set converter and name that take precedence once assigned. A
 * static table, built once from every converter the factory lists, maps filter names to the
 * localized labels that FileType shows. Path and SortingField shorten the full name against
 * RootPath, and ImportSetting turns settingCount and the must-configure flag into a label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using DocumentConverterFactory = RentaZo.DocConverterFramework.DocumentConverterFactory.DocumentConverterFactoryWrapper;
using System.Globalization;

namespace RentaZo.DocConverterConfiguration.Legacy
{
    public class ImportableFile
    {
        /// <summary>
        /// True only when the default converter is the XML converter and no filter configuration
        /// was given; ImportSetting then reports no settings instead of defaults.
        /// </summary>
        bool hasMustConfigureConverter;

        string fileName;
        /// <summary>
        /// gyökérkönyvtár....
        /// </summary>
        public string RootPath;

        /// <summary>
        /// The def fields hold the converter found or passed at construction, and the set fields
        /// hold the one chosen later; the ConverterName and DocumentConverter getters prefer the
        /// set value when it is not null.
        /// </summary>
        string defConverterName;
        string setConverterName;
        IDocumentConverter defDocumentConverter;
        IDocumentConverter setDocumentConverter;

        /// <summary>
        /// Counts non-null assignments to SetDocumentConverter; ImportSetting shows this count, and
        /// SettingCount can overwrite it.
        /// </summary>
        int settingCount;

        static string fileTypeNone;
        static string converterSettingsNone;
        static string converterSettingsDefault;
        static string converterSettingsCustom;

        static Dictionary<string, string> converterLocalizedNames;

        static ImportableFile()
        {
            fileTypeNone = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.FileTypeNone");
            converterSettingsNone = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterSettingsNone");
            converterSettingsDefault = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterSettingsDefault");
            converterSettingsCustom = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterSettingsCustom");

            // Keyed by FilterName; Add throws if two converters share a filter name, which would
            // make the type initializer fail.
            converterLocalizedNames = new Dictionary<string, string>();
            DocumentConverterFactory dcf = DocumentConverterFactory.Instance;
            foreach (IDocumentConverter converter in dcf.GetAllConverters())
            {
                converterLocalizedNames.Add(converter.FilterName, new LocalizedConverter(converter).ToString());
            }
        }

        public ImportableFile(string fileName, string converterName, object filterConfig, DocumentConverterFactory dcf)
        {
            this.fileName = fileName;
            this.setConverterName = converterName;
            // Anything that is not an IDocumentConverter, null included, falls back to recognition
            // by file name, which may leave the default converter and its name null.
            if (filterConfig == null || !(filterConfig is IDocumentConverter))
            {
                RecognizeConverter(dcf);
            }
            else
            {
                this.defDocumentConverter = (IDocumentConverter)filterConfig;
                this.defConverterName = this.defDocumentConverter.FilterName;
            }

            if (this.defConverterName == "RentaZo.DocConverters.XML.XMLConverter" && filterConfig == null)
            {
                hasMustConfigureConverter = true;
            }
            else
            {
                hasMustConfigureConverter = false;
            }
        }

        /// <summary>
        /// A null result from the factory leaves any earlier defConverterName in place.
        /// </summary>
        public void RecognizeConverter(DocumentConverterFactory dcf)
        {
            this.defDocumentConverter = dcf.GetConverter(this.fileName);
            if (this.defDocumentConverter != null)
            {
                this.defConverterName = this.defDocumentConverter.FilterName;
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
                this.setConverterName = value;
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
        }

        public IDocumentConverter SetDocumentConverter
        {
            get
            {
                return setDocumentConverter;
            }
            // A non-null converter also replaces the set name and adds one to settingCount;
            // assigning null clears only the converter and keeps the name and the count.
            set
            {
                this.setDocumentConverter = value;
                if (value != null)
                {
                    setConverterName = value.FilterName;
                    settingCount++;
                }
            }
        }
      
        /// <summary>
        /// A file counts as recognized if a default converter was found, its extension is .mbd in
        /// any letter case, or a converter name was set by hand.
        /// </summary>
        public bool Recognized
        {
            get
            {
                if (defDocumentConverter != null)
                {
                    return true;
                }
                if (System.IO.Path.GetExtension(fileName).ToLower(CultureInfo.InvariantCulture) == ".mbd")
                {
                    return true;
                }
                if (setConverterName != null)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Útvonal kiegészítés
        /// </summary>
        public string Path
        {
            // Without RootPath this is the plain directory. With it, the root's length is cut off
            // by position without comparing text, so the file should lie under RootPath: root
            // "C:\Docs" and "C:\Docs\a\x.doc" give ".\a\", and a file directly in the root gives
            // ".\".
            get
            {
                string dir = System.IO.Path.GetDirectoryName(fileName);
                if (RootPath == null)
                {
                    return dir;
                }
                else
                {
                    string right = dir.Substring(RootPath.Length).TrimStart('\\');
                    if (right == "")
                    {
                        return ".\\";
                    }
                    else
                    {
                        return ".\\" + right + "\\";
                    }
                }
            }
        }
        /// <summary>
        /// File név path nélkül
        /// </summary>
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
                // Skips the separator after the root: root "C:\Docs" and "C:\Docs\a\x.doc" give
                // "a\x.doc". A root that only matches by prefix, such as "C:\Doc", is not
                // detected.
                if (RootPath != null && RootPath != "" && this.fileName.IndexOf(this.RootPath) == 0)
                    return fileName.Substring(RootPath.Length).TrimStart('\\');
                else
                    return System.IO.Path.GetFileName(fileName);
            }
        }

        public string FullPath
        {
            get
            {
                return this.fileName;
            }
        }
        /// <summary>
        /// Converter típusát lokalizált névvel adó property
        /// </summary>
        public string FileType
        {
            // The name must be one of the factory's filter names, otherwise the dictionary lookup
            // throws KeyNotFoundException.
            get
            {
                if (this.ConverterName != null)
                {
                    return converterLocalizedNames[this.ConverterName];
                }
                return fileTypeNone;
            }
        }

        public string SortingField
        {
            get
            {
                // Joins directory and name with "*", e.g. ".\a\*x.doc", so sorting on this string
                // groups files by directory first.
                return string.Format("{0}*{1}", Path, FileName);
            }
        }

        public string ImportSetting
        {
            get
            {
                // With no custom settings, the label depends on whether the converter must be
                // configured; otherwise the custom label is followed by the count, so a count of 2
                // gives the custom text and then "2".
                if (settingCount == 0)
                {
                    if (HasMustConfigureConverter)
                    {
                        return converterSettingsNone;
                    }

                    return converterSettingsDefault;
                }
                return string.Format("{0}{1}", converterSettingsCustom, settingCount);
            }
        }

        public bool HasMustConfigureConverter
        {
            get
            {
                return hasMustConfigureConverter;
            }
        }

        public int SettingCount
        {
            get
            {
                return settingCount;
            }
            set
            {
                this.settingCount = value;
            }
        }
    }
}
