/*
 * Translation memory import settings whose source is a file path. The two constructors decide
 * whether a DestinationInfo is given, and the base class rejects a null source or destination.
 */
using System;
using System.IO;
using RentaZo.Utils;

namespace RentaZo.Project.PackageImport.Models.ImportSettings.SDL
{
	public class SDLTranslationMemoryImportSettings : TranslationMemory<SDLTranslationMemoryImportSettings.SDLSourceInfo>
	{
		public class SDLSourceInfo : SourceInfo
		{
			public string Path { get; }

			public SDLSourceInfo(string path)
			{
				// Empty strings are refused as well as null.
				if (string.IsNullOrEmpty(path))
					throw new ArgumentNullException(nameof(path));

				this.Path = path;
			}
		}

		public SDLTranslationMemoryImportSettings(SDLSourceInfo source) : base(source) { }
		public SDLTranslationMemoryImportSettings(SDLSourceInfo source, DestinationInfo destination) : base(source, destination) { }
	}
}
