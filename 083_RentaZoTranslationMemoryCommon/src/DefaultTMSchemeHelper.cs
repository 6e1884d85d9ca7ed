/*
 * Keeps the default TM scheme as an XML file in a folder named by AppDefines.ClientAppDirName
 * under the machine-wide common application data directory. The static constructor fixes that path
 * once. Loading falls back to an empty scheme when the file is absent, and saving writes the
 * serialized scheme to the same path.
 */
using System;
using System.IO;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// Loads and saves the default TM scheme.
    /// </summary>
    public static class DefaultTMSchemeHelper
    {
        #region private constant members

        private const string dataFileName = "DefaultTMScheme.xml";

        #endregion

        #region private readonly members

        private static readonly string dataFilePath;

        #endregion

        #region Initialization / Termination Code

        /// <summary>
        /// Static constructor.
        /// </summary>
        static DefaultTMSchemeHelper()
        {
            // CommonApplicationData is shared by every user on the machine, so all users read the
            // same scheme file.
            var viewsDirPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AppDefines.ClientAppDirName);
            dataFilePath = Path.Combine(viewsDirPath, dataFileName);
        }

        #endregion

        /// <summary>
        /// Loads the default TM scheme.
        /// </summary>
        public static TMMetaScheme GetDefaultTMScheme()
        {
            // A missing file is not an error: callers receive a new default scheme.
            if (!File.Exists(dataFilePath))
            {
                return new TMMetaScheme();
            }

            return SerializationHelper.DeserializeXML<TMMetaScheme>(dataFilePath);
        }

        /// <summary>
        /// Saves the default TM scheme to the file.
        /// </summary>
        public static void SaveDefaultTMScheme(TMMetaScheme scheme)
        {
            if (scheme == null)
            {
                throw new ArgumentNullException("scheme");
            }

            SerializationHelper.SerializeXML(scheme, dataFilePath);
        }
    }
}
