/*
 * Pairs a conflict's backup item and RentaZo item under an Id, together with the item type and the
 * side the user chose.
 */
using System;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal class ConflictingItemPair
	{
		public Guid Id
		{
			get;
			set;
		}

		public ConflictingItem BackupItem
		{
			get;
			set;
		}

		public ConflictingItem RentaZoItem
		{
			get;
			set;
		}

		public ConflictingItemType ItemType
		{
			get;
			set;
		}

		public ConflictingItemSelection Selection
		{
			get;
			set;
		}
	}
}
