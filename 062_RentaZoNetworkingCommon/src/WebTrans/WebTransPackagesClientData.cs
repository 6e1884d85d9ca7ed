/*
 * Package list for the client, together with a flag for incomplete online tasks.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class WebTransPackagesClientData
	{
		/// <summary>
		/// Readonly fixes only the reference; the list is the caller's, and its contents can still
		/// change.
		/// </summary>
		public readonly List<PackageProjectInfo> Packages;
		public bool HasIncompleteOnlineTasks;
		public WebTransPackagesClientData(List<PackageProjectInfo> packages, bool hasIncompleteOnlineTasks)
		{
			this.Packages = packages;
			this.HasIncompleteOnlineTasks = hasIncompleteOnlineTasks;
		}
	}
}
