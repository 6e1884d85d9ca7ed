/*
 * Shows log entries from the management service, filtered by date range, row limit, minimum
 * severity and the text fields of the embedded filter control. A refresh, started by the button or
 * by the control becoming visible, builds a filter from the UI and hands it to a background
 * worker. The worker queries off the UI thread, and its completion handler binds the results to
 * the grid and re-enables the inputs. Selecting a row fetches that entry's details into the text
 * box below.
 */
using RentaZo.CP.Common.MgtInterface;
using RentaZo.CP.Connectors.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils.Delegates;

namespace RentaZo.CP.Client.Controls
{
	public partial class EventLogControl : UserControl
	{
		/// <summary>
		/// Only one query runs at a time; refreshEventList ignores requests while this worker is
		/// busy.
		/// </summary>
		BackgroundWorker refreshWorker;

		public EventLogControl()
		{
			InitializeComponent();

			refreshWorker = new BackgroundWorker();
			refreshWorker.DoWork += refreshWorker_DoWork;
			refreshWorker.RunWorkerCompleted += refreshWorker_RunWorkerCompleted;

			initControls();
			UpdateControls();
		}

		void refreshWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Errors are handled here, so e.Result stays null and the completion handler
				// leaves the grid's old rows in place.
				e.Result = MgtManager.GetLogHistory((CPLogEntryFilter)e.Argument, false);
			}
			catch (Exception exc)
			{
				ExceptionHandler.Instance.Process(exc);
			}
		}

		void refreshWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (InvokeRequired)
			{
				// Re-runs this handler on the UI thread before it touches any controls.
				Invoke(new SimpleDelegate(() => refreshWorker_RunWorkerCompleted(sender, e)));
				return;
			}

			String rowCountText = String.Empty;

			if (e.Result != null)
			{
				IEnumerable<CPLogEntry> entries = (IEnumerable<CPLogEntry>)e.Result;
				// maxRows asks for one row more than the user chose, so getting exactly that many
				// means more exist. For example, a limit of 1000 requests 1001; if 1001 arrive,
				// 1000 are shown as "Rows: 1000+".
				if ((maxRows != null) && (entries.LongCount() == maxRows))
				{
					eventLogBindingSource.DataSource = entries.Take(maxRows.Value - 1).Select(l => new DisplayedEventLogEntry(l));
					rowCountText = String.Format("Rows: {0}+", maxRows.Value - 1);
				}
				else
				{
					eventLogBindingSource.DataSource = entries.Select(l => new DisplayedEventLogEntry(l));
					rowCountText = String.Format("Rows: {0}", entries.Count());
				}
			}

			// After a failed query the label is set to empty text.
			tsslRowCount.Text = rowCountText;

			toolStripProgressBar.Visible = false;
			tsslRowCount.Visible = true;
			gbFilter.Enabled = true;
			connectionInfoDataGridView.Enabled = true;
			tbEntryDetails.Enabled = true;
		}

		private void initControls()
		{
			dtpStart.Value = DateTime.Now.AddMonths(-1).Date;
			dtpEnd.Value = DateTime.Now;
			chkMaxRows.Checked = true;
			// The designer's Minimum and Maximum range still applies to this configured value.
			nudMaxRows.Value = AppConfig.Instance.MaxLogEntries;
			cbSeverity.Items.Add(CPLogSeverity.Critical);
			cbSeverity.Items.Add(CPLogSeverity.Normal);
			cbSeverity.Items.Add(CPLogSeverity.Debug);
			// Selecting an item here keeps selectedMinSeverity from unboxing a null SelectedItem.
			cbSeverity.SelectedIndex = 0;
		}

		private DateTime? startTime
		{
			get
			{
				if (chkStart.Checked)
					return dtpStart.Value.Date;
				return null;
			}
		}

		private DateTime? endTime
		{
			get
			{
				if (chkEnd.Checked)
					return dtpEnd.Value.AddDays(1).Date.AddMilliseconds(-1);
				return null;
			}
		}

		private CPLogSeverity selectedMinSeverity
		{
			get
			{
				return (CPLogSeverity)cbSeverity.SelectedItem;
			}
		}

		private int? maxRows
		{
			get
			{
				if (chkMaxRows.Checked)
					return (int)nudMaxRows.Value + 1;
				return null;
			}
		}

		private void bRefresh_Click(object sender, EventArgs e)
		{
			refreshEventList();
		}

		private void refreshEventList()
		{
			if (refreshWorker.IsBusy)
				return;

			// These controls stay disabled until the completion handler re-enables them, so the
			// filter can't change mid-query.
			toolStripProgressBar.Visible = true;
			tsslRowCount.Visible = false;
			gbFilter.Enabled = false;
			connectionInfoDataGridView.Enabled = false;
			tbEntryDetails.Enabled = false;

			CPLogEntryFilter filter = new CPLogEntryFilter
			{
				MaxRows = maxRows,
				StartTime = startTime,
				EndTime = endTime,
				Severity = selectedMinSeverity,
				Connection = eventFilterControl.Connection,
				Project = eventFilterControl.Project,
				Event = eventFilterControl.Event,
				Info = eventFilterControl.Info
			};
			refreshWorker.RunWorkerAsync(filter);
		}

		private void UpdateControls()
		{
			dtpStart.Enabled = chkStart.Checked;
			dtpEnd.Enabled = chkEnd.Checked;
			nudMaxRows.Enabled = chkMaxRows.Checked;
		}

		private void chkStartEndMaxRows_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControls();
		}

		private void EventLogControl_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
				refreshEventList();
		}

		private DisplayedEventLogEntry currentLogEntry
		{
			get
			{
				return (DisplayedEventLogEntry)eventLogBindingSource.Current;
			}
		}

		private void eventLogBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			if (currentLogEntry == null)
			{
				tbEntryDetails.Text = "";
				return;
			}
			// Runs synchronously on the UI thread for each selection change.
			tbEntryDetails.Text = MgtManager.GetLogEntryDetails(currentLogEntry.Id);
		}
	}
}
