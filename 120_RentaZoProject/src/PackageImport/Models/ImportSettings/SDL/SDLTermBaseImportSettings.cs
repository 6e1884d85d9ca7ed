/*
 * Term base import settings whose source is a file path, checked at construction. The optional
 * destination comes from TermBaseImportSettings.
 */
using System;

namespace RentaZo.Project.PackageImport.Models.ImportSettings.SDL
{
	public class SDLTermBaseImportSettings : TermBaseImportSettings<SDLTermBaseImportSettings.SDLSourceInfo>
	{
		public class SDLSourceInfo : SourceInfo
		{
			public string Path { get; }

			public SDLSourceInfo(string path)
			{
				// An empty path is refused just like null, with ArgumentNullException.
				if (string.IsNullOrEmpty(path))
					throw new ArgumentNullException(nameof(path));

				this.Path = path;
			}
		}

		public SDLTermBaseImportSettings(SDLSourceInfo source) : base(source) { }
		public SDLTermBaseImportSettings(SDLSourceInfo source, DestinationInfo destination) : base(source, destination) { }
	}
}
