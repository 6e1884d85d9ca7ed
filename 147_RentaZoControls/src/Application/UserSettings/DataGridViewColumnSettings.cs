/*
 * Captures and restores the visibility and width of each DataGridView column as XML-serialisable
 * records indexed by column position. Restoring sets visibility directly. Saved widths of
 * fill-mode columns become FillWeight values scaled to the grid's current widths, because such
 * columns take their width from their weights.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings;

public class DataGridViewColumnSettings
{
	private int columnIndex;

	private bool visible;

	private int width;

	[XmlAnyElement]
	public System.Xml.XmlElement[] __forwardCompatibleElements;

	public int ColumnIndex
	{
		get
		{
			return columnIndex;
		}
		set
		{
			columnIndex = value;
		}
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	public int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	public DataGridViewColumnSettings()
	{
	}

	public DataGridViewColumnSettings(int columnIndex, bool visible, int width)
	{
		this.columnIndex = columnIndex;
		this.visible = visible;
		this.width = width;
	}

	public static List<DataGridViewColumnSettings> GetSettings(DataGridView dgv)
	{
		List<DataGridViewColumnSettings> list = new List<DataGridViewColumnSettings>();
		int num = 0;
		foreach (DataGridViewColumn column in dgv.Columns)
		{
			list.Add(new DataGridViewColumnSettings(num, column.Visible, column.Width));
			num++;
		}
		return list;
	}

	public static void ApplySettingsToDataGridView(DataGridView dgv, DataGridViewSettings settings)
	{
		int num = 0;
		int num2 = 0;
		// Drops saved entries from the end until there are no more entries than the grid has
		// columns. This changes the settings object passed in.
		while (settings.ColumnSettingsList.Count > dgv.Columns.Count)
		{
			settings.ColumnSettingsList.RemoveAt(settings.ColumnSettingsList.Count - 1);
		}
		foreach (DataGridViewColumnSettings columnSettings in settings.ColumnSettingsList)
		{
			if (columnSettings.ColumnIndex >= dgv.Columns.Count)
			{
				continue;
			}
			DataGridViewColumn dataGridViewColumn = dgv.Columns[columnSettings.ColumnIndex];
			// The first pass sums saved widths and current widths over visible, resizable fill
			// columns only.
			if (columnSettings.Visible && dataGridViewColumn.Resizable != DataGridViewTriState.False && dataGridViewColumn.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
			{
				num += columnSettings.Width;
				num2 += dataGridViewColumn.Width;
			}
		}
		foreach (DataGridViewColumnSettings columnSettings2 in settings.ColumnSettingsList)
		{
			if (columnSettings2.ColumnIndex < dgv.Columns.Count)
			{
				DataGridViewColumn dataGridViewColumn2 = dgv.Columns[columnSettings2.ColumnIndex];
				dataGridViewColumn2.Visible = columnSettings2.Visible;
				if (dataGridViewColumn2.Resizable != DataGridViewTriState.False && dataGridViewColumn2.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill && num > 0)
				{
					// Scales each saved width by the current total over the saved total. Saved
					// widths of 100 and 300 with current widths summing to 300 give weights 75 and
					// 225, keeping the 1:3 ratio. The num > 0 test avoids dividing by zero.
					dataGridViewColumn2.FillWeight = (int)((float)columnSettings2.Width * num2 / num);
				}
			}
		}
	}

	public static List<DataGridViewColumnSettings> GetSettingsFromDataGridView(DataGridView dgv)
	{
		List<DataGridViewColumnSettings> list = new List<DataGridViewColumnSettings>();
		for (int i = 0; i < dgv.Columns.Count; i++)
		{
			DataGridViewColumn obj = dgv.Columns[i];
			DataGridViewColumnSettings item = new DataGridViewColumnSettings(i, obj.Visible, obj.Width);
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Compares only Width and Visible, so settings for different column indexes can be equal.
	/// </summary>
	public bool Equals(DataGridViewColumnSettings ds)
	{
		if (Width != ds.Width)
		{
			return false;
		}
		if (Visible != ds.Visible)
		{
			return false;
		}
		return true;
	}
}
