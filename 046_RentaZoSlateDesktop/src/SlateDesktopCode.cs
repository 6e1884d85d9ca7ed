/*
 * Runs the external xslate script through Python to list engines and to translate batches of
 * strings via temporary files. RunTranslate writes the strings one per line into the engine's
 * input folder and asks the tool to translate that file. It then reads back the output file whose
 * path the tool prints, and deletes both files. The installation path, the last engine and its
 * input folder sit in static fields shared by all instances, and globalTranslateLock serializes
 * their setup and every translate run. Checked failures go through IErrorFactory.Raise; with
 * ErrorFactory that throws, so code after a Raise call is not reached.
 */
using RentaZo.MTInterfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace RentaZo.SlateDesktop
{
    class SlateDesktopCode
    {
        /// <summary>
        /// Shared by all instances: the engine whose input folder is cached in cachedInputPath.
        /// Both fields are written only under globalTranslateLock.
        /// </summary>
        private static string cachedEngine = null;
        private static string cachedInputPath = null;
        /// <summary>
        /// Full path of the xslate script, set once by the first constructor that finds the tool
        /// installed; it stays null otherwise.
        /// </summary>
        private static string xslatePath = null;
        private static object globalTranslateLock = new object();

        private readonly IErrorFactory errorFactory;

        internal SlateDesktopCode(IErrorFactory errorFactory)
        {
            this.errorFactory = errorFactory;

            // Only the location file's existence is checked here, even though
            // getSlateDesktopLocation prefers SLATE_DESKTOP_LOCATION when that variable is set.
            if (this.SlateDesktopInstalled)
            {
                lock (globalTranslateLock)
                {
                    if (xslatePath == null)
                    {
                        xslatePath = Path.Combine(getSlateDesktopLocation(), "xslate");
                    }
                }
            }
        }

        internal string[] ListSlateDesktopEngines()
        {
            if (!SlateDesktopInstalled)
            {
                errorFactory.Raise("LocationFileNotFound");
            }

            // Each line of the tool's output is one engine name; output that is empty after
            // stripping gives a single empty entry.
            return splitLines(runXslate("--list-engines"));
        }

        internal string[] RunTranslate(string engine, string[] strings)
        {
            if (!SlateDesktopInstalled)
            {
                errorFactory.Raise("LocationFileNotFound");
            }

            if (string.IsNullOrEmpty(engine))
            {
                errorFactory.Raise("NoEngineConfigured");
            }

            // An empty batch returns without starting a process or writing a file.
            if (strings.Length == 0)
            {
                return new string[0];
            }

            // The input file is written outside the lock, under a random name checked against
            // existing files in the shared input folder.
            string inputFile = writeTextFile(engine, strings);
            string outputFile = null;

            try
            {
                // The tool prints the path of the file it wrote, and that path is what
                // makeTranslationFile returns; if this call throws, outputFile stays null.
                outputFile = makeTranslationFile(engine, inputFile);
                if (string.IsNullOrEmpty(outputFile))
                {
                    errorFactory.Raise("NoOutputPath");
                }
                // Read as UTF-8, one translated string per line, matching the line-per-string
                // input file.
                return File.ReadAllLines(outputFile, Encoding.UTF8);
            }
            finally
            {
                // Both files are removed on success and on failure so temporary text does not pile
                // up; deleteFile skips the null outputFile left by a failed run.
                deleteFile(inputFile);
                deleteFile(outputFile);
            }
        }

        internal bool SlateDesktopInstalled
        {
            get
            {
                return File.Exists(GetLocationFilePath());
            }
        }

        /// <summary>
        /// On Windows NT the file is %ALLUSERSPROFILE%\slate-desktop\location.conf, elsewhere
        /// /usr/local/etc/slate-desktop/location.conf.
        /// </summary>
        internal static string GetLocationFilePath()
        {
            return Path.Combine(
                isWindows() ? getEnvironmentVariable("ALLUSERSPROFILE") : "/usr/local/etc",
                "slate-desktop",
                "location.conf");
        }

        private string getSlateDesktopLocation()
        {
            string installationPath = getEnvironmentVariable("SLATE_DESKTOP_LOCATION");
            if (!string.IsNullOrEmpty(installationPath))
            {
                return installationPath;
            }

            return readLocationFromLocationFile();
        }

        private string readLocationFromLocationFile()
        {
            string locationFile = GetLocationFilePath();
            if (!File.Exists(locationFile))
            {
                errorFactory.Raise("LocationFileNotFound");
            }

            // Blank lines are skipped and exactly one non-empty line is required: a file holding
            // C:\Tools followed by two empty lines gives C:\Tools, while a second non-empty line
            // raises LocationFileOverpopulated. Lines of spaces count as non-empty, since only
            // line breaks are stripped.
            using (StreamReader reader = new StreamReader(locationFile))
            {
                string location = null;
                string nextLine = null;
                while ((nextLine = reader.ReadLine()) != null)
                {
                    nextLine = stripNewline(nextLine);
                    if (string.IsNullOrEmpty(nextLine))
                    {
                        continue;
                    }

                    if (location != null)
                    {
                        // Two non-empty lines: not OK!
                        errorFactory.Raise("LocationFileOverpopulated", locationFile);
                    }

                    location = nextLine;
                }

                if (location == null)
                {
                    // Just whitespace (or newlines) where presumably we expected a location file path.
                    errorFactory.Raise("LocationFileMissingContent", locationFile);
                }
                return location;
            }
        }

        private static string getPython()
        {
            return isWindows() ? "python.exe" : "/usr/bin/python";
        }

        private static string getEnvironmentVariable(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }

        private static bool isWindows()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        // Ideally from a helper library somewhere...
        private static string stripNewline(string text)
        {
            // Windows: \r\n, Unix: \n, ancient MacOS: \r
            return text.TrimEnd(new[] { '\n' }).TrimEnd(new[] { '\r' });
        }

        // Ideally from a helper library somewhere...
        private static string[] splitLines(string text)
        {
            // Windows: \r\n, Unix: \n, ancient MacOS: \r
            string[] delimiters = new[] { "\r\n", "\n" };
            // Empty entries are kept, so a\r\nb gives a and b but a trailing line break would add
            // a final empty entry; callers pass text already stripped by runXslate.
            return text.Split(delimiters, StringSplitOptions.None);
        }

        private string writeTextFile(string engine, string[] strings)
        {
            string filePath = pickAvailablePath(getInputPath(engine));
            // Writes one string per line, so a segment must not contain line breaks;
            // SlateDesktopSession replaces them beforehand.
            File.WriteAllLines(filePath, strings);
            return filePath;
        }

        private string pickAvailablePath(string dir)
        {
            // Each try draws a fresh name from generateTextFileName; the null return is only
            // reached if Raise returns.
            const int MAXRETRIES = 10;
            for (int retry = 0; retry < MAXRETRIES; ++retry)
            {
                string name = generateTextFileName();
                string path = Path.Combine(dir, name);
                if (!File.Exists(path))
                {
                    return path;
                }
            }
            // Wow, that was a lot of retries!  Something is wrong.  Abort so that someone can find the
            // cause before we fill the rentaZo server with garbage text files.
            errorFactory.Raise("GarbageTextFiles", dir);
            return null;
        }

        private string getInputPath(string engine)
        {
            lock (globalTranslateLock)
            {
                // The input folder depends only on the engine's source language and is asked of
                // the tool once per engine change, so switching engines back and forth reruns the
                // tool each time.
                if (engine != cachedEngine)
                {
                    // Cleared first so that if the tool call or the check below throws, the next
                    // call retries instead of reusing a stale pairing.
                    cachedEngine = null;
                    cachedInputPath = null;

                    string sourceLanguage = extractSourceLanguageFromEngineName(engine);
                    string path = runXslate("--input-dir=" + quoteArgument(sourceLanguage));

                    if (string.IsNullOrEmpty(path))
                    {
                        errorFactory.Raise("NoInputPath");
                    }

                    cachedInputPath = path;
                    cachedEngine = engine;

                    Directory.CreateDirectory(cachedInputPath);
                }

                return cachedInputPath;
            }
        }

        private string makeTranslationFile(string engine, string input)
        {
            string args = string.Format("--engine={0} --translate={1}", quoteArgument(engine), quoteArgument(input));
            lock (globalTranslateLock)
            {
                // Because the run time is very short in most cases, there is potential for multiple calls from multiple 
                // concurrent threads in different sessions -> prevent that with the lock statement.
                return runXslate(args);
            }
        }

        private string runXslate(string args)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(getPython(), makeXslateCommand(args));
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            using (Process tagger = new Process())
            {
                tagger.StartInfo = startInfo;
                tagger.Start();
                // Standard output is read to the end before waiting, so the child cannot stall on a
                // full pipe. Standard error is drained in the background and used after a non-zero exit.
                Task<string> errorTask = tagger.StandardError.ReadToEndAsync();
                string output = tagger.StandardOutput.ReadToEnd();
                tagger.WaitForExit();
                string errorText = errorTask.Result;
                // A non-zero exit raises SlateDesktopError with the captured standard error text
                // as its argument.
                if (tagger.ExitCode != 0)
                {
                    errorFactory.Raise("SlateDesktopError", errorText);
                }
                // Trailing line breaks are removed so that single-line results such as a file path
                // can be used directly.
                return stripNewline(output);
            }
        }

        private static string generateTextFileName()
        {
            return string.Format("rentazo-{0}.txt", Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
        }

        private static string extractSourceLanguageFromEngineName(string engine)
        {
            // Splits at the first dash only: en-de-legal gives en, and a name with no dash is
            // returned whole.
            return engine.Split(new[] { '-' }, 2)[0];
        }

        private static string makeXslateCommand(string args)
        {
            // The script path is quoted so that spaces in the installation folder survive; args
            // must already be quoted by the caller.
            return string.Format("\"{0}\" {1}", xslatePath, args);
        }

        private static string quoteArgument(string value)
        {
            // Backslashes directly before a double quote are doubled and the quote gets its own
            // backslash, so a"b becomes a\"b inside the outer quotes; null is treated as empty.
            string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the closing quote follows them: C:\dir\
            // becomes "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        private static void deleteFile(string path)
        {
            // Null or empty paths and files already gone are skipped, so cleanup of a partial run
            // does not throw here.
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
