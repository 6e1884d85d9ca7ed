/*
 * Builds and updates the WinForms status strip items for the project dashboard, shared through one
 * lazily created instance. The constructor creates the five labels and two context menus, one for
 * the progress base (segments, words or characters) and one for the count type (total or
 * weighted), and fills the labels once. Callers push project figures or archive figures through
 * the two UpdateStatusBarInfo overloads, which store them in fields and call UpdateStatusBar. That
 * method reads the progress mode and the weighted flag from user application data, sets the menu
 * check marks, formats the localized texts, and shows either the project labels or the archive
 * label. A menu choice writes the setting, redraws the labels and raises a GUI change event for
 * the whole application.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using WinForms = System.Windows.Forms;

namespace RentaZo.Project
{
	public class DashboardStatusBarHandler
	{
		/// <summary>
		/// Holds the labels in the order they were created, for a host to add to its status strip.
		/// </summary>
		public List<WinForms.ToolStripItem> StatusBarItems { get; private set; }

		private ToolStripStatusLabelEx projectsLabel, selectedProjectsLabel, progressBaseLabel, archivesLabel, countTypeLabel;
		private WinForms.ContextMenuStrip baseOnContextMenuStrip;
		private WinForms.ToolStripMenuItem baseOnSegmentsMenuItem, baseOnWordsMenuItem, baseOnCharsMenuItem;

		private WinForms.ContextMenuStrip countTypeContextMenuStrip;
		private WinForms.ToolStripMenuItem countTypeTotalMenuItem, countTypeWeightedMenuItem;

		private int projectCount, selectedProjectCount;
		private int archivesCount, archiveFoldersCount;
		private long totalArchiveSize;
		/// <summary>
		/// The two weighted sums hold -1 when some selected project has no weighted value.
		/// UpdateStatusBar shows "?" in that case.
		/// </summary>
		private int sumSegments = 0, sumWords = 0, sumWeightedWords = 0, sumCharacters = 0, sumWeightedCharacters = 0;

		private static DashboardStatusBarHandler instance;
		/// <summary>
		/// Creates the handler on first access, and every later access returns that same object.
		/// </summary>
		public static DashboardStatusBarHandler Instance
		{
			get
			{
				if (instance == null)
					instance = new DashboardStatusBarHandler();
				return instance;
			}
		}

		private DashboardStatusBarHandler()
		{
			this.projectsLabel = new ToolStripStatusLabelEx();
			this.projectsLabel.BorderSides = WinForms.ToolStripStatusLabelBorderSides.Right;
			this.projectsLabel.BackColor = Color.Transparent;

			this.selectedProjectsLabel = new ToolStripStatusLabelEx();
			this.selectedProjectsLabel.BorderSides = WinForms.ToolStripStatusLabelBorderSides.Right;
			this.selectedProjectsLabel.BackColor = Color.Transparent;

			this.progressBaseLabel = new ToolStripStatusLabelEx();
			this.progressBaseLabel.BackColor = Color.Transparent;
			this.progressBaseLabel.BorderSides = WinForms.ToolStripStatusLabelBorderSides.Right;
			// Clicking this label opens the progress base menu. The count type label below works
			// the same way with its own menu.
			this.progressBaseLabel.Click += new EventHandler(this.progressBaseLabel_Click);

			this.archivesLabel = new ToolStripStatusLabelEx();
			this.archivesLabel.BorderSides = WinForms.ToolStripStatusLabelBorderSides.Right;
			this.archivesLabel.BackColor = Color.Transparent;
			// Starts hidden. Only an archive update through UpdateStatusBarInfo makes it visible.
			this.archivesLabel.Visible = false;

			this.baseOnContextMenuStrip = new WinForms.ContextMenuStrip();
			this.baseOnSegmentsMenuItem = new WinForms.ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Segments"));
			this.baseOnSegmentsMenuItem.Click += this.baseOnSegmentsMenuItem_Click;
			this.baseOnWordsMenuItem = new WinForms.ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Words"));
			this.baseOnWordsMenuItem.Click += this.baseOnWordsMenuItem_Click;
			this.baseOnCharsMenuItem = new WinForms.ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ProgressCalculationMode.ContextMenuStripItem.BaseProgressOn.Chars"));
			this.baseOnCharsMenuItem.Click += this.baseOnCharsMenuItem_Click;
			this.baseOnContextMenuStrip.Items.Add(this.baseOnSegmentsMenuItem);
			this.baseOnContextMenuStrip.Items.Add(this.baseOnWordsMenuItem);
			this.baseOnContextMenuStrip.Items.Add(this.baseOnCharsMenuItem);

			this.countTypeLabel = new ToolStripStatusLabelEx();
			this.countTypeLabel.BackColor = Color.Transparent;
			this.countTypeLabel.BorderSides = WinForms.ToolStripStatusLabelBorderSides.Right;
			this.countTypeLabel.Click += this.countTypeLabel_Click;

			this.countTypeContextMenuStrip = new WinForms.ContextMenuStrip();
			this.countTypeTotalMenuItem = new WinForms.ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("CountType.ContextMenuStripItem.Total"));
			this.countTypeTotalMenuItem.Click += countTypeTotalMenuItem_Click;
			this.countTypeWeightedMenuItem = new WinForms.ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("CountType.ContextMenuStripItem.Weighted"));
			this.countTypeWeightedMenuItem.Click += countTypeWeightedMenuItem_Click;
			this.countTypeContextMenuStrip.Items.Add(this.countTypeTotalMenuItem);
			this.countTypeContextMenuStrip.Items.Add(this.countTypeWeightedMenuItem);

			this.StatusBarItems = new List<WinForms.ToolStripItem>();
			this.StatusBarItems.Add(projectsLabel);
			this.StatusBarItems.Add(selectedProjectsLabel);
			this.StatusBarItems.Add(progressBaseLabel);
			this.StatusBarItems.Add(archivesLabel);
			this.StatusBarItems.Add(countTypeLabel);

			// Fills the labels right away, using counts that are still zero.
			this.UpdateStatusBar();
		}

		private void progressBaseLabel_Click(object sender, EventArgs e)
		{
			WinForms.ToolStripItem button = (WinForms.ToolStripItem)sender;
			// Anchors the menu at the label's top-left corner within its owning strip and opens it
			// upward, so it appears above the status bar.
			System.Drawing.Point contextMenuLocation = new System.Drawing.Point(button.Bounds.Left, button.Bounds.Top);
			this.baseOnContextMenuStrip.Show(button.Owner, contextMenuLocation, WinForms.ToolStripDropDownDirection.AboveRight);
		}

		private void countTypeLabel_Click(object sender, EventArgs e)
		{
			WinForms.ToolStripItem button = (WinForms.ToolStripItem)sender;
			System.Drawing.Point contextMenuLocation = new System.Drawing.Point(button.Bounds.Left, button.Bounds.Top);
			this.countTypeContextMenuStrip.Show(button.Owner, contextMenuLocation, WinForms.ToolStripDropDownDirection.AboveRight);
		}

		private void baseOnSegmentsMenuItem_Click(object sender, EventArgs e)
		{
			this.setProgressCalculationMode(ProgressCalculationMode.Segments);
		}

		private void baseOnWordsMenuItem_Click(object sender, EventArgs e)
		{
			this.setProgressCalculationMode(ProgressCalculationMode.Words);
		}

		private void baseOnCharsMenuItem_Click(object sender, EventArgs e)
		{
			this.setProgressCalculationMode(ProgressCalculationMode.Characters);
		}

		private void countTypeTotalMenuItem_Click(object sender, EventArgs e)
		{
			this.setCountType(false);
		}

		private void countTypeWeightedMenuItem_Click(object sender, EventArgs e)
		{
			this.setCountType(true);
		}

		private void setProgressCalculationMode(ProgressCalculationMode progressCalculationMode)
		{
			// Does nothing if the chosen mode is already active, so picking the current entry
			// fires no GUI event.
			if (UserApplicationData.Instance.ProgressCalculationMode != progressCalculationMode)
			{
				UserApplicationData.Instance.ProgressCalculationMode = progressCalculationMode;
				this.UpdateStatusBar();
				this.progressCalculationModeChanged();
			}
		}

		private void setCountType(bool weighted)
		{
			// Unlike setProgressCalculationMode, this has no equality check, so every click
			// redraws the labels and raises the change event.
			UserApplicationData.Instance.UseWeightedCounts = weighted;
			this.UpdateStatusBar();
			this.progressCalculationModeChanged();
		}

		public void UpdateStatusBarInfo(int projectCount, IEnumerable<ProjectList.ProjectItemViewModel> selectedProjects)
		{
			// Computes the weighted word and character totals in one pass. HasMissingValue marks a
			// selection where at least one value is missing.
			var wsum = selectedProjects.Select(p => p.Model).SumWeightedCounts();

			this.projectCount = projectCount;
			// The selectedProjects sequence is enumerated once for the count and once for each
			// sum, so it must give the same items on every pass.
			this.selectedProjectCount = selectedProjects.Count();
			this.sumSegments = selectedProjects.Sum(p => p.Model.TotalNumberOfSegments);
			this.sumWords = selectedProjects.Sum(p => p.Model.TotalNumberOfWords);
			// AwayFromZero rounds 2.5 to 3 and 10.5 to 11, where the default rounding would give 2
			// and 10. The cast to int requires the rounded total to fit in an int.
			this.sumWeightedWords = wsum.HasMissingValue ? -1 : (int) Math.Round((double)wsum.WeightedWords, MidpointRounding.AwayFromZero);

			this.sumCharacters = selectedProjects.Sum(p => p.Model.TotalNumberOfChars);
			this.sumWeightedCharacters = wsum.HasMissingValue ? -1 : (int) Math.Round((double)wsum.WeightedChars, MidpointRounding.AwayFromZero);

			this.UpdateStatusBar();
		}

		public void UpdateStatusBarInfo(int archivesCount, int archiveFoldersCount, int totalArchiveSize)
		{
			this.archivesCount = archivesCount;
			this.archiveFoldersCount = archiveFoldersCount;
			// The int size is widened into the long field that convertSize reads.
			this.totalArchiveSize = totalArchiveSize;

			// Switches the strip to the archive view, which hides the four project labels.
			this.UpdateStatusBar(isArchivesViewActive: true);
		}

		/// <summary>
		/// Called without an argument, as the constructor, the menu handlers and the project
		/// overload do, it shows the project labels and hides the archive label. It formats every
		/// text from the cached fields, so it can be called again at any time.
		/// </summary>
		public void UpdateStatusBar(bool isArchivesViewActive = false)
		{
			// Clears all three check marks first, so that after the switch exactly one progress
			// base entry is checked.
			this.baseOnSegmentsMenuItem.Checked = this.baseOnWordsMenuItem.Checked = this.baseOnCharsMenuItem.Checked = false;
			string selectedProjectsStatus, progressBase;
			switch (UserApplicationData.Instance.ProgressCalculationMode)
			{
				case ProgressCalculationMode.Segments:
					this.baseOnSegmentsMenuItem.Checked = true;
					// The segment mode has no weighted variant, so the count type setting does not
					// change this text.
					selectedProjectsStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.SelectedProjects.SegmentsProgress.Label"), this.selectedProjectCount, this.sumSegments);
					progressBase = RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.ProgressBase.Segments.Label");
					break;
				case ProgressCalculationMode.Words:
					this.baseOnWordsMenuItem.Checked = true;
					progressBase = RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.ProgressBase.Words.Label");
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						selectedProjectsStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.SelectedProjects.WeightedWordsProgress.Label"), this.selectedProjectCount, this.sumWeightedWords == -1 ? "?" : this.sumWeightedWords.ToString());
					}
					else
					{
						selectedProjectsStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.SelectedProjects.WordsProgress.Label"), this.selectedProjectCount, this.sumWords);
					}
					break;
				case ProgressCalculationMode.Characters:
					this.baseOnCharsMenuItem.Checked = true;
					progressBase = RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.ProgressBase.Characters.Label");
					if (UserApplicationData.Instance.UseWeightedCounts)
					{
						selectedProjectsStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.SelectedProjects.WeightedCharactersProgress.Label"), this.selectedProjectCount, this.sumWeightedCharacters == -1 ? "?" : this.sumWeightedCharacters.ToString());
					}
					else
					{
						selectedProjectsStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.SelectedProjects.CharactersProgress.Label"), this.selectedProjectCount, this.sumCharacters);
					}
					break;
				default:
					// Reached only if the stored mode is a value outside the three handled cases.
					throw new InvalidOperationException("Unknown progress base");
			}

			string projectsStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.ProjectCount.Label"), this.projectCount);

			string countTypeStatus;
			if (UserApplicationData.Instance.UseWeightedCounts)
			{
				this.countTypeTotalMenuItem.Checked = false;
				this.countTypeWeightedMenuItem.Checked = true;
				countTypeStatus = RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.CountType.Weighted.Label");
			}
			else
			{
				this.countTypeTotalMenuItem.Checked = true;
				this.countTypeWeightedMenuItem.Checked = false;
				countTypeStatus = RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.CountType.Total.Label");
			}

			StatusbarHelper.UpdateStatusStripItemText(this.projectsLabel, projectsStatus);
			StatusbarHelper.UpdateStatusStripItemText(this.selectedProjectsLabel, selectedProjectsStatus);
			StatusbarHelper.UpdateStatusStripItemText(this.progressBaseLabel, progressBase);
			StatusbarHelper.UpdateStatusStripItemText(this.countTypeLabel, countTypeStatus);

			// Formats the archive text even in the project view, from the last archive figures
			// pushed in, which stay zero until an archive update arrives.
			string archivesStatus = string.Format(RentaZoResourceManager.Instance.GetString("Dashboard.StatusBar.ArchivesText.Label"), archivesCount, archiveFoldersCount, convertSize(totalArchiveSize));
			StatusbarHelper.UpdateStatusStripItemText(this.archivesLabel, archivesStatus);

			StatusbarHelper.UpdateStatusStripItemVisible(this.projectsLabel, !isArchivesViewActive);
			StatusbarHelper.UpdateStatusStripItemVisible(this.selectedProjectsLabel, !isArchivesViewActive);
			StatusbarHelper.UpdateStatusStripItemVisible(this.progressBaseLabel, !isArchivesViewActive);
			StatusbarHelper.UpdateStatusStripItemVisible(this.countTypeLabel, !isArchivesViewActive);
			StatusbarHelper.UpdateStatusStripItemVisible(this.archivesLabel, isArchivesViewActive);
		}

		/// <summary>
		/// Picks the largest unit whose value is at most 800, rounding to two decimals. For
		/// example, 900 bytes gives 0.88 KB, and 1,000,000 bytes gives 976.56 KB, which is over
		/// 800, so the result is 0.95 MB. Anything above 800 MB is shown in GB, the largest unit.
		/// </summary>
		private string convertSize(long sizeInBytes)
		{
			double size = sizeInBytes;
			int maxFactor = 800; if (size <= maxFactor) { return string.Format("{0} B", (double)size); }
			size = Math.Round(sizeInBytes / 1024.0, 2); if (size <= maxFactor) { return string.Format("{0} KB", (double)size); }
			size = Math.Round(sizeInBytes / Math.Pow(1024, 2), 2); if (size <= maxFactor) { return string.Format("{0} MB", (double)size); }
			size = Math.Round(sizeInBytes / Math.Pow(1024, 3), 2);	return string.Format("{0} GB", (double)size); }

		private void progressCalculationModeChanged()
		{
			// Tells every GUI refresh category to update, so views that depend on the progress
			// mode or count type redraw.
			GUIChangeTracker.Instance.FireGUIChangedEvent(GUIRefreshCategories.All);
		}
	}
}
