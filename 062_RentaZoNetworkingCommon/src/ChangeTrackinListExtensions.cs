using System;

namespace RentaZo.Common.Data
{
	/// <summary>
	/// (In no part of the first commit; written from its callers, 237's ServerProjectManager and ServerProjectModificationJob.)
	/// ResetChanges of the older change-tracking lists (105's ChangeTrackinList): what the list holds now counts as unchanged,
	/// so only later additions, removals and replacements are listed.
	/// </summary>
	public static class ChangeTrackinListExtensions
	{
		public static void ResetChanges<T>(this ChangeTrackinList<T> list)
		{
			list.NewList.Clear();
			list.DeleteList.Clear();
			list.UpdateList.Clear();
		}
	}
}
