/*
 * Memorize copies the Ids of the selected items. Recall then selects every current item whose Id
 * is among them, and it does nothing until Memorize has stored something.
 */
using System;
using System.Linq;

namespace RentaZo.Project.ProjectList.Legacy
{
	public class SelectionMemory
	{
		private Guid[] selectedItems;

		public void Memorize(IProjectListView projectListView)
		{
			if (projectListView == null)
				return;
			selectedItems = new Guid[projectListView.SelectedItems.Count()];
			int index = 0;
			foreach (ProjectItemViewModel item in projectListView.SelectedItems)
			{
				selectedItems[index] = item.Id;
				index++;
			}
		}

		public void Recall(IProjectListView projectListView)
		{
			if (selectedItems == null || projectListView == null)
				return;
			projectListView.SelectedItems = projectListView.Items.Where(i => selectedItems.Any(s => s == i.Id));
		}
	}
}
