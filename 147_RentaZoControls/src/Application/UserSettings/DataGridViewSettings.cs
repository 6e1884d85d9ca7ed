/*
 * Bundles the per-column settings of a grid with its sort column and sort order for XML storage,
 * and compares two such bundles.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZo.Controls.Application.UserSettings;

public class DataGridViewSettings
{
	public List<DataGridViewColumnSettings> ColumnSettingsList;

	public string SortColumnName;

	public SortOrder SortOrder;

	public int SortColumnIdx;

	[XmlAnyElement]
	public System.Xml.XmlElement[] __forwardCompatibleElements;

	public DataGridViewSettings()
	{
	}

	/// <summary>
	/// SortColumnIdx is not set here and stays 0.
	/// </summary>
	public DataGridViewSettings(List<DataGridViewColumnSettings> list, string colName, SortOrder so)
	{
		ColumnSettingsList = list;
		SortOrder = so;
		SortColumnName = colName;
	}

	/// <summary>
	/// The column lists must match in length and element by element, using the Width and Visible
	/// comparison. SortColumnIdx takes no part in the comparison.
	/// </summary>
	public bool Equals(DataGridViewSettings ds)
	{
		if (SortOrder != ds.SortOrder)
		{
			return false;
		}
		if (SortColumnName != ds.SortColumnName)
		{
			return false;
		}
		if (ColumnSettingsList.Count != ds.ColumnSettingsList.Count)
		{
			return false;
		}
		for (int i = 0; i < ColumnSettingsList.Count; i++)
		{
			if (!ColumnSettingsList[i].Equals(ds.ColumnSettingsList[i]))
			{
				return false;
			}
		}
		return true;
	}
}
