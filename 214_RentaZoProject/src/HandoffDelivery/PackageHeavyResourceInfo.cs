/*
 * Describes one heavy resource in a handoff package by its identifier, its name and a list of
 * language codes that can grow.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery
{
	public class PackageHeavyResourceInfo
	{
		public Guid ResourceGuid { get; private set; }

		public string ResourceName { get; private set; }

		public List<string> ResourceLanguages { get; private set; }

		public PackageHeavyResourceInfo(Guid resourceGuid, string resourceName, List<string> resourceLanguages)
		{
			ResourceGuid = resourceGuid;
			ResourceName = resourceName;
			ResourceLanguages = resourceLanguages;
		}

		/// <summary>
		/// Appends only codes not yet present, so repeats in the input are added once; this changes
		/// the very list that was given to the constructor.
		/// </summary>
		public void UpdateLanguages(IEnumerable<string> languages)
		{
			foreach (string language in languages)
			{
				if (!ResourceLanguages.Contains(language))
				{
					ResourceLanguages.Add(language);
				}
			}
		}
	}
}
