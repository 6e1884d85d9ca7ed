using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
    /// <summary>
    /// Marked serializable so that reports can cross process or remoting boundaries together with
    /// their Error exception.
    /// </summary>
    [Serializable()]
    public class ImportReport
    {
        /// <summary>
        /// Identifies which import file this report describes when several files are imported.
        /// </summary>
        public string SourceFile;

        /// <summary>
        /// This ie property contains the exception in case the import was not successful. Otherwise it is null.
        /// </summary>
        public Exception Error;

        /// <summary>
        /// Indicates whether the import failed because the language code of the translation memory we want to import into
        /// does not match to the source language in the import file(s).
        /// </summary>
        [OptionalField]
        public bool WrongSourceLanguage;
    }
}
