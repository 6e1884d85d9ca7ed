/*
 * Saves the list view's selection when created and restores it when disposed, so it brackets list
 * changes in a using block. A null view turns both steps into no-ops.
 */
using System;

namespace RentaZo.Project.ProjectList.Legacy
{
	public class SelectionReservoir : IDisposable
	{
		IProjectListView projectListView;
		SelectionMemory selectionMemory;

		public SelectionReservoir(IProjectListView projectListView)
		{
			if (projectListView == null)
			{
				return;
			}
			this.projectListView = projectListView;
			selectionMemory = new SelectionMemory();
			selectionMemory.Memorize(projectListView);
		}

		public void Dispose()
		{
			if (selectionMemory == null)
			{
				return;
			}
            selectionMemory.Recall(projectListView);
		}
	}
}
