/*
 * Spreads a list of rows over numbered output files, each framed by caller-supplied header and
 * footer writers. Run fills one file until the row sizes reported by the body writer reach
 * maxFileSize, then moves on to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.MuLiDelimited;

public class FileSplitterWriter
{
	private readonly List<string[]> rows;

	private readonly string outputPath;

	private readonly Action<StreamWriter> headerWriter;

	private readonly string outputFileExtension;

	private readonly Action<StreamWriter> footerWriter;

	/// <summary>
	/// Writes the row at the given index and returns its size, which Run sums against maxFileSize.
	/// </summary>
	private readonly Func<StreamWriter, List<string[]>, int, int> bodyWriter;

	private readonly IFileSystem fileSystem;

	private readonly int maxFileSize;

	private int fileIndex;

	public FileSplitterWriter(List<string[]> rows, string outputPath, string outputFileExtension, Action<StreamWriter> headerWriter, Action<StreamWriter> footerWriter, Func<StreamWriter, List<string[]>, int, int> bodyWriter, IFileSystem fileSystem, int maxFileSize = 1000000, int fileIndex = 0)
	{
		this.fileIndex = fileIndex;
		this.rows = rows ?? throw new ArgumentNullException("rows");
		this.outputPath = outputPath ?? throw new ArgumentNullException("outputPath");
		this.outputFileExtension = outputFileExtension ?? throw new ArgumentNullException("outputFileExtension");
		this.headerWriter = headerWriter ?? throw new ArgumentNullException("headerWriter");
		this.footerWriter = footerWriter ?? throw new ArgumentNullException("footerWriter");
		this.bodyWriter = bodyWriter ?? throw new ArgumentNullException("bodyWriter");
		this.fileSystem = fileSystem ?? throw new ArgumentNullException("fileSystem");
		this.maxFileSize = maxFileSize;
	}

	public int Run()
	{
		int i = 0;
		while (i < rows.Count)
		{
			string path = outputPath + fileIndex + outputFileExtension;
			int num = 0;
			using (StreamWriter streamWriter = new StreamWriter(fileSystem.File.Open(path, FileMode.Create, FileAccess.Write, FileShare.Read), Encoding.UTF8, 16384))
			{
				headerWriter(streamWriter);
				// The limit is checked before each row, so every file gets at least one row and
				// can exceed the limit by the size of its last row; e.g. with a limit of 10 and
				// rows of size 4, files take three rows (4, 8, 12).
				while (i < rows.Count && num < maxFileSize)
				{
					num += bodyWriter(streamWriter, rows, i);
					i++;
				}
				footerWriter(streamWriter);
			}
			fileIndex++;
		}
		// The index after the last file written, usable as the start index of a following writer;
		// an empty row list creates no file.
		return fileIndex;
	}
}
