/*
 * Carries import settings as a record for Json.NET. Most values are plain properties. The
 * configuration object and the import metadata are marked JsonIgnore, so they travel instead as
 * the text held in ImportConfigString and ImportMetaDataString. SetNonMappedFields produces that
 * text, so it has to run after ImportConfig and ImportMetaData are set and before the object is
 * serialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Activator.Common;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.DTO
{
    public class ImportOptionsDTO
    {
        public ImportOptions.BilingualFormats BilingualFormat { get; set; }

        public string OriginalPath { get; set; }
        /// <summary>
        /// This is a public field rather than a property, and Json.NET serializes public fields by
        /// default, so this text is what carries ImportConfig into JSON.
        /// </summary>
        public string ImportConfigString;

        public string RelativePath { get; set; }
        public string FileExtension { get; set; }
        public bool CreatePreview { get; set; }
        public bool ImportEmbeddedObjects { get; set; }
        public bool ImportEmbeddedImages { get; set; }
        public bool CanEmitBreakingWS { get; set; }
        public string DocumentName { get; set; }
        public string DocumentRelativePath { get; set; }
        public List<string> TargetLangCodes { get; set; }
        public ReadOnlyCollection<string> PossibleTargetLangs { get; set; }

        public Guid? ParsedDocumentBirthId { get; set; }
        public RentaZoVersion CreatorRentaZoVersion { get; set; }
        [JsonIgnore]
        public DocumentConverterConfigurationBase ImportConfig { get; set; }
        public string ImportMetaDataString;
        public TimeStamp ImportTimeStampToStore { get; set; }
        public ReimportOptions ReimportOptions { get; set; }
        public string FilterConfigName { get; set; }
        public bool FilterConfigProvidedByUser { get; set; }
        public bool ImportConfigDeterminedBasedOnExamination { get; set; }
        public bool ImportConfigNewCreatedBasedOnExamination { get; set; }
        public bool ImportConfigDeterminedByTemplate { get; set; }
        public ImportOptions.AutoSelectedConfigTypes AutoSelectedConfigType { get; set; }
        public bool Skip { get; set; }
        public AdditionalFileInfo AdditionalFileInfo { get; set; }
        [JsonIgnore]
        public ImportMetaData ImportMetaData { get; set; }
        public bool IsPartOfChainFilter { get; set; }

        public void SetNonMappedFields()
        {
            // With no config, ImportConfigString is left as it was rather than cleared.
            if (ImportConfig != null)
            {
                using (Stream stream = new MemoryStream())
                {
                    ImportConfig.SaveDataContent(stream);
                    // Rewinds the stream after writing; without this, ReadToEnd would start at the
                    // end of the stream and return an empty string.
                    stream.Position = 0;
                    StreamReader reader = new StreamReader(stream);

                    ImportConfigString = reader.ReadToEnd();
                }
            }

            // Null metadata yields a null string through the null-conditional operator.
            ImportMetaDataString = ImportMetaData?.SaveImportMetaDataToString();
        }
    }
}
