/*
 * Holds the project list's layout, look and renaming flag, and derives from the layout whether the
 * list is local and whether it is archived. Every layout change goes through setLayout. setLayout
 * stores the new value before it calls the view's HandleLayoutChange with the old one.
 */
namespace RentaZo.Project.ProjectList
{
	internal class DisplayState : IProjectListDisplayState
	{
		private ProjectListView projectListView;

		private bool isRenaming;
		public bool IsRenaming
		{
			get { return this.isRenaming; }
			set { this.isRenaming = value; }
		}

		private ProjectListLayouts layout;
		public ProjectListLayouts Layout
		{
			get { return this.layout; }
			set
			{
				if (value != this.layout)
				{
					// Assigning the current layout again does nothing, so the view is notified
					// only on a real change.
					this.setLayout(value);
				}
			}
		}

		public bool Local { get { return this.layout == ProjectListLayouts.Local || this.layout == ProjectListLayouts.LocalArchived; } }

		private ProjectListLooks look;
		public ProjectListLooks Look
		{
			get { return this.look; }
			set { this.look = value; }
		}

		public bool Archived
		{
			get
			{
				return
					this.layout == ProjectListLayouts.LocalArchived ||
					this.layout == ProjectListLayouts.RemoteArchived;
			}
			set
			{
				// Switches between the pairs Local/LocalArchived and Remote/RemoteArchived.
				// Setting the current value, or setting it on any other layout, changes nothing.
				if (value)
				{
					if (this.layout == ProjectListLayouts.Local)
					{
						this.setLayout(ProjectListLayouts.LocalArchived);
					}
					else if (this.layout == ProjectListLayouts.Remote)
					{
						this.setLayout(ProjectListLayouts.RemoteArchived);
					}
				}
				else
				{
					if (this.layout == ProjectListLayouts.LocalArchived)
					{
						this.setLayout(ProjectListLayouts.Local);
					}
					else if (this.layout == ProjectListLayouts.RemoteArchived)
					{
						this.setLayout(ProjectListLayouts.Remote);
					}
				}
			}
		}

		public DisplayState(ProjectListView projectListView)
		{
			this.projectListView = projectListView;
		}

		private void setLayout(ProjectListLayouts newLayout)
		{
			ProjectListLayouts oldLayout = this.layout;
			// The new layout is stored first, so the view sees it while it handles the change.
			this.layout = newLayout;
			this.projectListView.HandleLayoutChange(oldLayout);
		}
	}
}
