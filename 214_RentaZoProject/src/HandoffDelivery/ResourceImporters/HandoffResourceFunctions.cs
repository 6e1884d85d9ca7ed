/*
 * Picks a name for an imported resource that does not clash with names already reserved.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public class HandoffResourceFunctions
	{
		public string FindUniqueResourceName(string originalName, ISet<string> reservedResourceNames, HandoffPackageBasicInfo packageInfo)
		{
			if (originalName == null)
				throw new ArgumentNullException(nameof(originalName));
			if (reservedResourceNames == null)
				throw new ArgumentNullException(nameof(reservedResourceNames));
			if (packageInfo == null)
				throw new ArgumentNullException(nameof(packageInfo));

			string masterProjectName = packageInfo.MasterProjectName;
			// Strips a leading master project name unless the name is exactly that; "Proj TM" with
			// master "Proj" becomes "TM".
			if (originalName != masterProjectName && originalName.StartsWith(masterProjectName))
			{
				originalName = originalName.Substring(masterProjectName.Length).TrimStart();
			}

			var uniqueResourceName = originalName;
			int count = 1;
			// Each clash retries with a new numbered prefix that replaces the previous one: "TM",
			// then "[HO1]TM", then "[HO2]TM"; server handoffs use "[SHO1]" and so on.
			while (reservedResourceNames.Contains(uniqueResourceName))
			{
				var handoffInfix = packageInfo.ServerHandoffInfo == null ? $"[HO{count}]" : $"[SHO{count}]";
				uniqueResourceName = handoffInfix + originalName;
				count++;
			}
			return uniqueResourceName;
		}
	}
}
