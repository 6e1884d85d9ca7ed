using System;
using System.IO;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Project {

    /// <summary>
    /// Represents the document that is supposed to be exported, that is, given document information
    /// and an export path. 
    /// </summary>
    public class ExportableDocument {
        // document information
        public readonly DocumentInfo DocumentInfo;
        // export path for this exportable document
        public string ExportPath;
        /// <summary>
        /// Gets set together with the export path from the storage doc info, but might not get overwritten if the
        /// document is a multidoc document.
        /// </summary>
        public string ExportPathForChecks;

        /// <summary>
        /// The parsed converter config is excluded from serialization, so after deserializing, the
        /// next IsMultiDocDocument call reads doc.config from disk again.
        /// </summary>
        [NonSerialized]
        private object cachedConfig;

        public ExportableDocument(DocumentInfo docInfo) {
            this.DocumentInfo = docInfo;
            // Both paths start out as the storage path. ExportPath may be overwritten later for
            // multi-document exports, while ExportPathForChecks keeps the original value.
            this.ExportPath = this.ExportPathForChecks = docInfo.ExportPath;            
        }

        /// <summary>
        /// Tells if the document in question is a multi-document document or not.
        /// </summary>
        public bool IsMultiDocDocument(string projectDir) {
            IMultiDocConfig readConfig = null;
            return this.IsMultiDocDocument(projectDir, ref readConfig);
        }

        /// <summary>
        /// Tells if the document in question is a multi-document document or not and returns the multi document
        /// converter configuration object if it is.
        /// </summary>
        public bool IsMultiDocDocument(string projectDir, ref IMultiDocConfig readConfig) {            
            // Once doc.config has been parsed, the result is reused and projectDir is ignored on
            // later calls.
            if (this.cachedConfig != null) 
                {
                return this.IsMultiDocDocumentBasedOnCachedConfig(out readConfig);
            }
             //need to read it
            string storageDir = this.DocumentInfo.GetDocumentStorageDirectoryPath(projectDir);
            // A null storage directory means the project type has no document storage, so the
            // document is treated as not multi-document.
            if(storageDir == null) {
                // sharetm project. we don't support that.
                return false;
            }
            string path = Path.Combine(storageDir, "doc.config");
            // Without doc.config there is no converter chain to inspect. Nothing is cached, so
            // later calls check the file again.
            if(!File.Exists(path)) {
                return false;
            }

             string sharedText = null;
                using (var sr = new StreamReader(path))
                {
                    //read doc.config only
                    sharedText = sr.ReadToEnd();
                }
                // If this parse returns null, the check below reports false, and the file is read
                // and parsed again on the next call.
                this.cachedConfig = DocumentConverterFactory.GetConverterConfigFromXmlText(sharedText, this.DocumentInfo.StaticInfo.FilterName);

             return this.IsMultiDocDocumentBasedOnCachedConfig(out readConfig);
        }
        
        /// <summary>
        /// Tells if the document in question is a multi-document document or not and returns the multi document
        /// converter configuration object if it is. Uses the cached config object.
        /// </summary>
        private bool IsMultiDocDocumentBasedOnCachedConfig(out IMultiDocConfig readConfig) {
            // A null config can come from a parse that produced nothing, and it is treated as not
            // multi-document.
            if (this.cachedConfig == null) {
                readConfig = null;
                return false;
            }
            // the doc config might just be the multi document config.
            if(this.cachedConfig is IMultiDocConfig){
                readConfig = (IMultiDocConfig) this.cachedConfig;
                return true;
            }
            // or it might be a chained one, with the head being the multi doc one.
            if(this.cachedConfig is IChainedConfig
                && ((IChainedConfig)this.cachedConfig).GetFirstFilterConfiguration() is IMultiDocConfig) {
                // In a chained config only the head filter counts. A multi-document filter further
                // down the chain is not detected.
                readConfig = (IMultiDocConfig) ((IChainedConfig)this.cachedConfig).GetFirstFilterConfiguration();
                return true;
            }
            readConfig = null;
            return false;
        }
    }
}
