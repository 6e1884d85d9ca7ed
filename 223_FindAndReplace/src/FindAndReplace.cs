/*
 * Applies one configured find-and-replace use case, either to every file in a folder in place or
 * from one input file to a new output file, and turns the outcome into an exit code. The
 * constructor creates the logger. Execute then builds the UseCase, which loads the config, and
 * hands it to the subclass's execute. Any exception is logged and gives -1, while success gives 0.
 */
using FindAndReplace.Replacers;
using FindAndReplace.Utility;
using System;
using System.IO;
using System.Text;

namespace FindAndReplace
{
    public abstract class FindAndReplace
    {
        private readonly string useCaseName;
        private readonly string configPath;
        private readonly Encoding encoding;
        protected readonly Logger logger;

        protected FindAndReplace(string useCaseName, string configPath, Encoding encoding = null, string logFile = null) {
            this.useCaseName = useCaseName;
            this.configPath = configPath;
            // A null encoding falls back to UTF-8, matching the default stated in the usage text.
            this.encoding = encoding ?? Encoding.UTF8;
            logger = Logger.CreateLogger(logFile);
            logger.LogMessage("Execution started");
        }

        public int Execute() {
            try {
                // The UseCase is built inside the try, so a missing config, a parse failure or an
                // unknown use case name also ends as -1.
                execute(new UseCase(useCaseName, configPath, encoding, logger));
                return 0;
            }
            catch (FindAndReplaceException ex) {
                // Expected failures carry a readable message, so only the message is logged; any
                // other exception is logged with its stack trace.
                logger.LogMessage(ex.Message);
                return -1;
            }
            catch (Exception ex) {
                logger.LogException(ex);
                return -1;
            }
        }

        protected abstract void execute(UseCase useCase);
    }

    public class FolderFindAndReplace : FindAndReplace
    {
        private readonly string folderPath;
        private readonly bool enumerateRecursively;

        public FolderFindAndReplace(string useCaseName, string configPath, string folderPath,
            bool enumerateRecursively, Encoding encoding = null, string logFile = null) :
            base(useCaseName, configPath, encoding, logFile) {
            this.folderPath = folderPath;
            this.enumerateRecursively = enumerateRecursively;
            logger.LogMessage($"Folder processing active: {folderPath} - " + (enumerateRecursively ? "recursive" : "top directory only"));
        }

        protected override void execute(UseCase useCase) {
            if (!Directory.Exists(folderPath)) {
                throw new FindAndReplaceException("The specified folder does not exist");
            }
            // The "*" pattern takes every file whatever its extension. An exception on one file
            // stops the loop, so earlier files are already rewritten and later ones are left
            // untouched.
            foreach (var file in Directory.EnumerateFiles(folderPath, "*", enumerateRecursively ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)) {
                logger.LogMessage($"Processing {file}...");
                // Input and output are the same path; ApplyUseCase reads the whole file into
                // memory before writing it back.
                useCase.ApplyUseCase(file, file);
                logger.LogMessage("File converted");
            }
        }
    }

    class SingleFileFindAndReplace : FindAndReplace
    {
        private readonly string inputFilePath;
        private readonly string outputFilePath;

        public SingleFileFindAndReplace(string useCaseName, string configPath, string inputFilePath,
            string outputFilePath, Encoding encoding = null, string logFile = null) :
            base(useCaseName, configPath, encoding, logFile) {
            this.inputFilePath = inputFilePath;
            this.outputFilePath = outputFilePath;
            logger.LogMessage($"rentaZo mode active: {inputFilePath} -> {outputFilePath}");
        }

        protected override void execute(UseCase useCase) {
            // The output check runs first, so an existing output file is never overwritten, even
            // when the input is also missing.
            if (File.Exists(outputFilePath)) {
                throw new FindAndReplaceException("The output file already exists");
            }
            if (!File.Exists(inputFilePath)) {
                throw new FindAndReplaceException("The input file does not exist");
            }
            useCase.ApplyUseCase(inputFilePath, outputFilePath);
            logger.LogMessage("File converted");
        }
    }
}
