/*
 * Holds per-document values kept with an XLIFF import (source and export paths, filter name and
 * configuration, parent document identity, comments, image payloads, change tracking states and a
 * minimum content version) and serializes them by hand through ISerializable. GetObjectData writes
 * each field under a key equal to its field name, and the serialization constructor reads the same
 * keys back, so the two lists must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Translation
{
    /// <summary>
    /// The Serializable attribute is still needed alongside ISerializable so the formatter accepts
    /// the type; it then calls GetObjectData and the special constructor instead of copying fields
    /// itself.
    /// </summary>
    [Serializable]
    public class XliffImportAspect : ISerializable
    {
        public string SourceFilePath;
        public string FilterName;
        public string ExportPath;
        public List<Comment> DocumentComments = new List<Comment>();
        public Guid ParentDocumentBirthId;
        public string ParentDocumentImportPath;
        public ImageDocumentInfo ImageData;
        public byte[] ImageSourceFile;
        public byte[] ImageTranslatedFile;
        public ChangeTrackingDocumentSettings ChangeTrackingEnabledStates;
        public string FilterConfigName;
        public MinRequiredVersion MinRequiredContentVersion = MinRequiredVersion.NotSpecified;

        /// <summary>
        /// The key strings are the contract with already stored data: renaming one breaks reading
        /// it back, and a new field needs a matching key here and in the constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SourceFilePath", SourceFilePath);
            info.AddValue("FilterName", FilterName);
            info.AddValue("ExportPath", ExportPath);
            info.AddValue("ParentDocumentBirthId", ParentDocumentBirthId);
            info.AddValue("ParentDocumentImportPath", ParentDocumentImportPath);
            info.AddValue("DocumentComments", DocumentComments);
            info.AddValue("ImageData", ImageData);
            info.AddValue("ImageSourceFile", ImageSourceFile);
            info.AddValue("ImageTranslatedFile", ImageTranslatedFile);
            info.AddValue("ChangeTrackingEnabledStates", ChangeTrackingEnabledStates);
            info.AddValue("FilterConfigName", FilterConfigName);
            info.AddValue("MinRequiredContentVersion", MinRequiredContentVersion);
        }

        /// <summary>
        /// SerializationInfo.GetValue throws when a key is absent, so data saved without one of
        /// these keys cannot be read by this constructor.
        /// </summary>
        public XliffImportAspect(SerializationInfo info, StreamingContext context)
        {
            // Field initializers run before this body, so the values read here replace the empty
            // comment list and the NotSpecified default with whatever was stored.
            SourceFilePath = (string)info.GetValue("SourceFilePath", typeof(string));
            FilterName = (string)info.GetValue("FilterName", typeof(string));
            ExportPath = (string)info.GetValue("ExportPath", typeof(string));
            ParentDocumentBirthId = (Guid)info.GetValue("ParentDocumentBirthId", typeof(Guid));
            ParentDocumentImportPath = (string)info.GetValue("ParentDocumentImportPath", typeof(string));
            DocumentComments = (List<Comment>)info.GetValue("DocumentComments", typeof(List<Comment>));
            ImageData = (ImageDocumentInfo)info.GetValue("ImageData", typeof(ImageDocumentInfo));
            ImageSourceFile = (byte[])info.GetValue("ImageSourceFile", typeof(byte[]));
            ImageTranslatedFile = (byte[])info.GetValue("ImageTranslatedFile", typeof(byte[]));
            ChangeTrackingEnabledStates = (ChangeTrackingDocumentSettings)info.GetValue("ChangeTrackingEnabledStates", typeof(ChangeTrackingDocumentSettings));
            FilterConfigName = (string)info.GetValue("FilterConfigName", typeof(string));
            MinRequiredContentVersion = (MinRequiredVersion)info.GetValue("MinRequiredContentVersion", typeof(MinRequiredVersion));
        }

        /// <summary>
        /// Builds a fresh instance that keeps the empty comment list and the NotSpecified default
        /// from the field initializers.
        /// </summary>
        public XliffImportAspect() { }
    }
}
