/*
 * Serializable search request: a NoCache flag, a search expression and an entry path.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public class SearchOptions
	{
		public bool NoCache;

		public string SearchExpression;

		public FilesystemEntryId Path;
	}
}
