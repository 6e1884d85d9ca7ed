/*
 * Describes the external viewer as a registered preview tool: a fixed tool id, a pattern that
 * preview part ids must match, and lazily resolved install state and executable path. The path is
 * read from the local-machine registry key SOFTWARE\Rigi\RigiViewer, value FilePath. If that key
 * is absent, the path comes from the client dev config, and otherwise an exception is thrown. Both
 * Lazy values run their lookup once and keep the result, and a default Lazy<T> also keeps a thrown
 * exception, so later reads rethrow it without another lookup.
 */
using RentaZo.Common.Framework;
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.Rigi
{
    public static class RigiHelper
    {
        #region Public members

        public static readonly Guid RigiPreviewToolId = new Guid("E10AAAE4-DE3C-4DC8-841E-31A492E52378");

        public static readonly Regex PreviewPartIdRegex = new Regex("^(.*?)://(.*?)/projects/(.*?)/context/signature/(.*?)$");

        public static readonly Lazy<bool> IsRigiViewerInstalled = new Lazy<bool>(() => isRigiViewerInstalled());
        public static readonly Lazy<string> RigiViewerExecutionPath = new Lazy<string>(() => getRigiViewerExecutionPath());

        public static RegisteredPreviewToolSettings PreviewToolSettings
        {
            // Builds a new settings object on every read, and reading
            // RigiViewerExecutionPath.Value throws when no viewer path can be found.
            get
            {
                return new RegisteredPreviewToolSettings(
                    RigiPreviewToolId,
                    "Rigi preview adapter",
                    "Preview adapter for the Rigi preview",
                    RigiViewerExecutionPath.Value,
                    PreviewPartIdRegex.ToString(),
                    false,
                    ContentComplexityLevel.Minimal,
                    new string[0],
                    true,
                    true,
                    true);
            }
        }

        /// <summary>
        /// Null or empty comments are rejected before matching; any other text counts only if it
        /// matches the part-id pattern in full.
        /// </summary>
        public static bool IsRigiComment(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return false;
            }

            return PreviewPartIdRegex.IsMatch(comment);
        }

        #endregion

        #region Private members

        /// <summary>
        /// The config fallback is used only when the registry key is missing; a key that exists
        /// without a FilePath value throws instead of falling back.
        /// </summary>
        private static string getRigiViewerExecutionPath()
        {
            using (var registryKey = openRigiViewerFromRegistry())
            {
                if (registryKey != null)
                {
                    var path = registryKey.GetValue("FilePath");
                    if (path != null)
                    {
                        return (string)path;
                    }

                    throw new Exception("FilePath registry key of RigiViewer is not found.");
                }
            }

            if (!string.IsNullOrEmpty(GlobalServiceManager.Instance.BaseServices.ClientDevConfig.RigiViewerPath))
            {
                return GlobalServiceManager.Instance.BaseServices.ClientDevConfig.RigiViewerPath;
            }

            throw new Exception("RigiViewer is not installed.");
        }

        /// <summary>
        /// Installed means only that the registry key exists; the FilePath value is not checked.
        /// </summary>
        private static bool isRigiViewerInstalled()
        {
            using (var registryKey = openRigiViewerFromRegistry())
            {
                return registryKey != null;
            }
        }

        private static RegistryKey openRigiViewerFromRegistry()
        {
            // OpenSubKey opens read-only and returns null when the key does not exist, which both
            // callers test for.
            return Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Rigi\RigiViewer");
        }

        #endregion
    }
}
