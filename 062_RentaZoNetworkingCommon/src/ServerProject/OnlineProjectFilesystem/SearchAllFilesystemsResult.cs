/*
 * Immutable result of a search across filesystems: the found contents, which must not be null,
 * plus flags for a truncated result and for unavailable folders.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	public class SearchAllFilesystemsResult
	{
		public readonly FileSystemContents Contents;

		public readonly bool Truncated;

		public readonly bool SomeFoldersUnavailable;

		public SearchAllFilesystemsResult(FileSystemContents contents, bool truncated, bool someFoldersUnavailable)
		{
			if (contents == null)
			{
				throw new ArgumentNullException("contents");
			}
			Contents = contents;
			Truncated = truncated;
			SomeFoldersUnavailable = someFoldersUnavailable;
		}
	}
}
