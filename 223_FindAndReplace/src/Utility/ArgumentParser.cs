/*
 * Turns a command-line argument array into a configured FindAndReplace job. The static Parse
 * builds a parser around the array, and parse reads the mode switch, use case name and config path
 * before handing off to the single-file or folder branch. Each branch reads its paths, then any
 * trailing encoding and log arguments into shared fields, and passes them to the job it
 * constructs. Malformed input raises ArgumentParsingException.
 */
using System;
using System.Text;

namespace FindAndReplace.Utility
{
	public class ArgumentParser
	{
		private const string logSwitch = "/log:";

		private readonly string[] args;

		private string useCaseName;
		private string configPath;
		private Encoding encoding;
		private string logFile;

		public static FindAndReplace Parse(string[] args)
		{
			var parser = new ArgumentParser(args);
			return parser.parse();
		}

		private ArgumentParser(string[] args)
		{
			this.args = args;
		}

		private FindAndReplace parse()
		{
			// The mode switch, use case name and config path must sit at positions 0 to 2, so
			// fewer than three arguments fail before any branch runs.
			if (args.Length < 3)
			{
				throw new ArgumentParsingException("Not enough arguments");
			}

			useCaseName = args[1];
			configPath = args[2];

			switch (args[0])
			{
				case "/m":
					return parseSingleFileVersion();
				case "/f":
					return parseFolderVersion(false);
				case "/fr":
					return parseFolderVersion(true);
				default:
					throw new ArgumentParsingException("Unknown option: " + args[0]);
			}
		}

		private FindAndReplace parseSingleFileVersion()
		{
			if (args.Length < 5)
			{
				throw new ArgumentParsingException("Not enough arguments: missing InputFilePath and/or OutputFilePath");
			}

			string inputPath = args[3];
			string outputPath = args[4];

			// Arguments past the output path are optional; without them, encoding and logFile stay
			// null when passed to the job.
			if (args.Length > 5)
			{
				parseEncodingAndLog(5);
			}

			return new SingleFileFindAndReplace(useCaseName, configPath, inputPath, outputPath, encoding, logFile);
		}

		private FindAndReplace parseFolderVersion(bool enumerateRecursively)
		{
			if (args.Length < 4)
			{
				throw new ArgumentParsingException("Not enough arguments: missing ConvertPath");
			}

			string convertPath = args[3];

			if (args.Length > 4)
			{
				parseEncodingAndLog(4);
			}

			return new FolderFindAndReplace(useCaseName, configPath, convertPath, enumerateRecursively, encoding, logFile);
		}

		private void parseEncodingAndLog(int start)
		{
			int logArgPos = -1;
			int encodingArgPos = -1;

			// The first optional argument is the log only if it starts with "/log:"; anything else
			// is read as an encoding name. A second one must be the log, so "utf-8 /log:out.txt"
			// is accepted but "/log:out.txt utf-8" is rejected.
			if (args[start].StartsWith(logSwitch))
			{
				logArgPos = start;
			}
			else
			{
				encodingArgPos = start;
			}

			if (args.Length > start + 1)
			{
				if (args[start + 1].StartsWith(logSwitch))
				{
					logArgPos = start + 1;
				}
				else
				{
					throw new ArgumentParsingException("Unrecognized argument: " + args[start + 1]);
				}
			}

			if (logArgPos != -1)
			{
				logFile = args[logArgPos].Substring(logSwitch.Length);

				if (string.IsNullOrWhiteSpace(logFile))
				{
					throw new ArgumentParsingException("Log file not specified");
				}
			}

			try
			{
				if (encodingArgPos != -1)
				{
					encoding = Encoding.GetEncoding(args[encodingArgPos]);
				}
			}
			catch
			{
				// Any failure from GetEncoding is reported as this exception, naming the rejected
				// argument.
				throw new ArgumentParsingException("Unknown encoding: " + args[encodingArgPos]);
			}
		}
	}
}
