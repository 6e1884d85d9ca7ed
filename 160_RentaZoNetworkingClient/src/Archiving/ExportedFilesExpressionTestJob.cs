/*
 * Walks a directory tree under a base path, tests each file's base-relative name against a list of
 * wildcard search expressions, and stores the matching files as the job's Result. DoJob runs two
 * global phases. First, addSubDirectories collects the base directory and every reachable
 * subdirectory depth-first, with progress counted per top-level child. Then each collected
 * directory's files are enumerated and matched, with progress counted per directory. Cancellation
 * is checked before each child and each directory, and on cancel DoJob returns without setting
 * Result.
 */
using RentaZo.Common.Job;
using RentaZo.Controls.Job;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RentaZo.Networking.Client.Archiving
{
	class ExportedFilesExpressionTestJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
	{
		DirectoryInfo basePath;

		IEnumerable<string> searchExpressions;

		public ExportedFilesExpressionTestJob(IEnumerable<string> searchExpressions, string basePath)
		{
			this.searchExpressions = searchExpressions;
			this.basePath = new DirectoryInfo(basePath);
		}

		/// <summary>
		/// Keeps each expression with its regex so a matching file can record the expression text
		/// it matched.
		/// </summary>
		class RegexAndExpressionPair
		{
			public readonly string Expression;
			public readonly System.Text.RegularExpressions.Regex RegExp;

			public RegexAndExpressionPair(string expression)
			{
				Expression = expression;
				RegExp = RentaZo.Networking.Common.ServerProject.ArchiveProject.ExportedFilesSearchExpressionHelper.CreateRegexForWildcardPatternMatch(expression);
			}
		}

		/// <summary>
		/// Builds every regex once before the scan; the list order follows searchExpressions and
		/// decides which expression wins a file.
		/// </summary>
		List<RegexAndExpressionPair> parseRegexes()
		{
			return searchExpressions.Select(expression => new RegexAndExpressionPair(expression)).ToList();
		}

		void addSubDirectories(List<DirectoryInfo> directories, DirectoryInfo root, bool topLevel = false)
		{
			directories.Add(root);

			// This is a lazy enumeration, so for the top level it is walked twice: once by Count()
			// and again by the foreach.
			var children = root.EnumerateDirectories("*", SearchOption.TopDirectoryOnly);

			if (topLevel)
			{
				// Only the top level directories have update progress.
				JobInfo.MaxProgress = children.Count();
				JobInfo.CurrentProgress = 0;
			}

			foreach (var child in children)
			{
				if (JobInfo.IsCancelled)
				{
					// Bail out.
					return;
				}

				// An inaccessible child is already in the list, so only its subtree is lost here;
				// phase two meets the same exception for its files and skips it again.
				try
				{
					addSubDirectories(directories, child);
				}
				catch (UnauthorizedAccessException)
				{
					//IGNORE
				}

				if (topLevel)
				{
					// Only the top level directories have update progress.
					JobInfo.CurrentProgress++;
				}
			}
		}

		public override void DoJob()
		{
			var regexes = parseRegexes();

			// Global phase 0 covers the directory scan and phase 1 covers file matching.
			JobInfo.MaxGlobalProgress = 2;
			JobInfo.CurrentGlobalProgress = 0;

			var dirs = new List<DirectoryInfo>();
			addSubDirectories(dirs, basePath, topLevel: true);

			if (JobInfo.IsCancelled)
			{
				// Bail out.
				return;
			}

			JobInfo.CurrentGlobalProgress = 1;
			JobInfo.MaxProgress = dirs.Count();
			JobInfo.CurrentProgress = 0;

			var result = new List<ExpressionTestResultItemModel>();

			foreach (var dir in dirs)
			{
				if (JobInfo.IsCancelled)
				{
					// Bail out.
					return;
				}

				try
				{
					// Names are made relative to the base path by dropping its length (without any
					// trailing separator) plus one separator, e.g. "C:\Exp" and "C:\Exp\a\b.txt" give
					// "a\b.txt"; patterns are matched against this relative name.
					var files = dir.EnumerateFiles("*", SearchOption.TopDirectoryOnly).Select(fileInfo => new ExpressionTestResultItemModel(fileInfo.FullName.Substring(basePath.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length + 1), fileInfo.Length));
					foreach (var file in files)
					{
						// The first matching expression in list order wins and files matching none
						// are dropped; with "*.log" then "a*", the file "a.log" records "*.log".
						var matchingRegex = regexes.FirstOrDefault(regexPair => regexPair.RegExp.IsMatch(file.FileName));
						if (matchingRegex != null)
						{
							file.MatchingSearchExpression = matchingRegex.Expression;
							result.Add(file);
						}
					}
				}
				catch (UnauthorizedAccessException)
				{
					//IGNORE
				}

				// Counted even for skipped directories, so CurrentProgress always ends at
				// MaxProgress when the loop finishes.
				JobInfo.CurrentProgress++;
			}

			Result = result;
		}
	}
}
