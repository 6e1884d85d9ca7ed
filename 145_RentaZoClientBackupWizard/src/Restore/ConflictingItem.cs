/*
 * Holds a conflicting item's name and optional modification time, and stores a passed default
 * DateTime as null.
 */
using System;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal class ConflictingItem
	{
		public string Name
		{
			get;
		}

		public DateTime? LastModified
		{
			get;
		}

		public ConflictingItem(string name, DateTime? lastModified = null)
		{
			Name = name;
			LastModified = ((lastModified != default(DateTime)) ? lastModified : default(DateTime?));
		}
	}
}
