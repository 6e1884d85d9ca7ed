/*
 * Ties plugin identity, file locations, the service client and project settings together. The
 * constructor wires them in order, and the license key flows from Settings into the API client.
 * Context vectors are computed by gzipping a document's lines into a temp file and sending it to
 * the service.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using RentaZo.FenneVia.Core.Api;
using RentaZo.FenneVia.Core.Document;
using RentaZo.FenneVia.Core.Model;
using Bridarix.Utils;

namespace RentaZo.FenneVia.Core
{
    public class PluginManager
    {
        public readonly PluginInfo Info;
        public readonly FileSystem Files;
        public readonly ServiceApi Api;

        private List<string> _languages;
        private ProjectSettings _settings;

        public ProjectSettings Settings
        {
            get { return _settings; }
            // Value must not be null. Setting it also pushes its license key into Api, which is
            // what IsActive checks.
            set
            {
                _settings = value;
                Api.LicenseKey = value.LicenseKey;
            }
        }

        public PluginManager(PluginInfo info, ProjectSettings settings)
        {
            Info = info;
            // Api must exist before Settings is assigned, because the setter writes to it, and
            // Files must exist before the log path is read.
            Api = MakeApiInstance();
            Files = new FileSystem(info);
            Settings = settings;

            Logger.Init(Files.GetLogFilePath());
        }

        public bool IsActive()
        {
            return Api.LicenseKey != null;
        }

        public bool SupportsLanguageDirection(string sourceIso, string targetIso)
        {
            // The language list is fetched once and cached for the manager's lifetime.
            if (_languages == null)
            {
                _languages = Api.GetLanguages();
            }

            return _languages.Contains(sourceIso) && _languages.Contains(targetIso);
        }

        public string ComputeContextVector(DocumentContent content, string source, string target)
        {
            var tempFile = TempPathHelper.GetTempFileNameC();

            var isEmpty = true;

            ContextVector contextVector;
            try
            {
                // FileMode.Truncate opens an existing file and empties it; it throws if the file
                // doesn't exist.
                using (Stream fs = new FileStream(tempFile, FileMode.Truncate))
                using (var zipped = new GZipStream(fs, CompressionMode.Compress))
                {
                    foreach (var line in content.Enumerator())
                    {
                        // Each line is written as UTF-8 plus a newline; disposing the gzip stream
                        // completes the file before it is sent.
                        var bytes = Encoding.UTF8.GetBytes(line + "\n");
                        zipped.Write(bytes, 0, bytes.Length);
                        isEmpty = false;
                    }
                }

                // A document with no lines is sent as the string "-" instead of as an empty file.
                if (isEmpty)
                {
                    contextVector = Api.GetContextVectorFromString(source, target, "-");
                }
                else
                {
                    contextVector = Api.GetContextVectorFromFile(source, target, tempFile, true);
                }
            }
            finally
            {
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                }
            }

            // Null when the response holds no non-empty vector for the target.
            return contextVector.GetVectorString(target);
        }

        public ServiceApi MakeApiInstance(string licenseKey = null)
        {
            return new ServiceApi(Info.Version, Info.PlatformID, Info.PlatformBuild)
            {
                LicenseKey = licenseKey
            };
        }
    }
}
