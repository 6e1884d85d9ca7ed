/*
 * Creates a temporary file under a fresh temporary name and opens a writer on it at construction;
 * Dispose deletes that file by its path.
 */
using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.MIF
{
	class PathValuePair : IDisposable
	{
		private readonly IFileSystem fileSystem;
		private string path;
		private StreamWriter sw;

		internal string Path { get { return path; } }
		internal StreamWriter Writer { get { return sw; } }

		public PathValuePair()
		{
			fileSystem = DocConverterFileSystem.Default;
			path = TempPathHelper.GetTempFileNameC();
			// The file exists from construction on, so Path names a real file as soon as the
			// object is made.
			sw = new StreamWriter(fileSystem.File.Create(path));
		}

		public void Dispose()
		{
			IOHelper.DeleteFileRetry(path);
		}
	}
}
