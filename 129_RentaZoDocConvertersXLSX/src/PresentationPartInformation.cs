/*
 * Holds a list of ITransUnitObject items for a presentation under a string identifier, which is
 * either a newly generated GUID or one the caller supplies. Each input item is cloned and, for
 * imports, has RemoveNamespaceSeparator applied before being stored.
 */
using System;
using System.Collections.Generic;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.XLSX
{
	/// <summary>
	/// Stores information about a presentation
	/// </summary>
	internal class PresentationPartInformation
	{
		internal List<ITransUnitObject> ConvertedElements { get { return convertedElements; } }

		/// <summary>
		/// Filled only by the constructors, and the ConvertedElements property returns this same
		/// list, so callers can still change it.
		/// </summary>
		private readonly List<ITransUnitObject> convertedElements = new List<ITransUnitObject>();

		internal string Guid { get; private set; }

		internal PresentationPartInformation(List<ITransUnitObject> objects, bool isImport)
		{
			Guid = System.Guid.NewGuid().ToString();
			AddToConvertedElements(objects, isImport);
		}

		internal PresentationPartInformation(string id, List<ITransUnitObject> objects, bool isImport)
		{
			this.Guid = id;
			AddToConvertedElements(objects, isImport);
		}

		private void AddToConvertedElements(List<ITransUnitObject> objects, bool isImport)
		{
			// A null objects list throws here, because the loop enumerates it.
			foreach (var item in objects)
			{
				var converted = item.Clone();
				if (isImport)
				{
					converted.RemoveNamespaceSeparator();
				}
				convertedElements.Add(converted);
			}
		}
	}
}
