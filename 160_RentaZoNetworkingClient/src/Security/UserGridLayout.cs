/*
 * Saves a DataGridView's column order, widths and sort to one XML file in the user's application
 * data folder, and applies them again later. SaveLayout walks the columns in display order and
 * serializes them together with the sort direction and the sorted column's position. loadLayout
 * reads the file back, rebuilds the grid's column collection in the saved order, then sorts again.
 * LoadLayout wraps this: if loading fails, it overwrites the file with the grid's current layout
 * and loads once more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Client.Security
{
	[XmlType]
	[XmlRoot(IsNullable = false)]
	public partial class UserGridLayout
	{
		/// <summary>
		/// Every grid passed to these methods reads and writes this same file.
		/// </summary>
		private static readonly string layoutPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\SAUserGridLayout.xml";

		[XmlArray(IsNullable = false)]
		[XmlArrayItem(typeof(Column))]
		public List<Column> Columns { get; set; }

		[XmlAttribute]
		public SortOrder SortOrder { get; set; }

		[XmlAttribute]
		public int SortIndex { get; set; }

		public UserGridLayout()
		{
			Columns = new List<Column>();
		}

		public static void LoadLayout(DataGridView dataGridView)
		{
			try
			{
				loadLayout(dataGridView);
			}
			catch
			{
				// On any failure, the file is replaced by the current layout, saved with the data
				// source detached and then restored; an exception from the second load is not
				// caught.
				object dataSource = dataGridView.DataSource;
				dataGridView.DataSource = null;
				SaveLayout(dataGridView);
				dataGridView.DataSource = dataSource;
				loadLayout(dataGridView);
			}
		}

		private static void loadLayout(DataGridView dataGridView)
		{
			if (!File.Exists(layoutPath))
			{
				// On a first run the grid's current layout is written here, so the file always
				// exists when it is opened below.
				SaveLayout(dataGridView);
			}
			UserGridLayout obj;
			using (FileStream input = new FileStream(layoutPath, FileMode.Open, FileAccess.Read))
			{
				using XmlTextReader xmlReader = new XmlTextReader(input);
				xmlReader.DtdProcessing = DtdProcessing.Prohibit;
				xmlReader.XmlResolver = null;
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserGridLayout));
				obj = xmlSerializer.Deserialize(xmlReader) as UserGridLayout;
			}
			// The column objects are kept in this list because Clear removes them from the grid;
			// grid columns not named in the file are not added back.
			DataGridViewColumn[] array = new DataGridViewColumn[dataGridView.Columns.Count];
			dataGridView.Columns.CopyTo(array, 0);
			List<DataGridViewColumn> columns = array.ToList();
			// Every saved name is matched before the grid is cleared, so a missing column throws
			// while the grid still holds all of its columns.
			foreach (Column column in obj.Columns)
			{
				columns.First((DataGridViewColumn c) => c.Name.Equals(column.Name));
			}
			dataGridView.Columns.Clear();
			int num = 0;
			foreach (Column column in obj.Columns)
			{
				DataGridViewColumn dataGridViewColumn = columns.First((DataGridViewColumn c) => c.Name.Equals(column.Name));
				// Auto-sizing is switched off so that the saved width is kept.
				dataGridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
				dataGridViewColumn.Width = column.Width;
				dataGridViewColumn.DisplayIndex = num++;
				dataGridView.Columns.Add(dataGridViewColumn);
			}
			// SortIndex was saved as a display index; because column i is added back at position i
			// with DisplayIndex i, a sort on the third shown column finds Columns[2].
			DataGridViewColumn dataGridViewColumn2 = ((obj.SortOrder != SortOrder.None) ? dataGridView.Columns[obj.SortIndex] : null);
			if (obj.SortOrder == SortOrder.Ascending)
			{
				dataGridView.Sort(dataGridViewColumn2, System.ComponentModel.ListSortDirection.Ascending);
			}
			else if (obj.SortOrder == SortOrder.Descending)
			{
				dataGridView.Sort(dataGridViewColumn2, System.ComponentModel.ListSortDirection.Descending);
			}
		}

		public static void SaveLayout(DataGridView dataGridView)
		{
			UserGridLayout userGridLayout = new UserGridLayout();
			// GetFirstColumn and GetNextColumn visit columns in display order, so the saved list
			// records their on-screen order.
			DataGridViewColumn firstColumn = dataGridView.Columns.GetFirstColumn(DataGridViewElementStates.None);
			while (firstColumn != null)
			{
				userGridLayout.Columns.Add(new Column(firstColumn.Name, firstColumn.Width));
				firstColumn = dataGridView.Columns.GetNextColumn(firstColumn, DataGridViewElementStates.None, DataGridViewElementStates.None);
			}
			userGridLayout.SortOrder = dataGridView.SortOrder;
			if (userGridLayout.SortOrder != SortOrder.None)
			{
				userGridLayout.SortIndex = dataGridView.SortedColumn.DisplayIndex;
			}
			using FileStream output = new FileStream(layoutPath, FileMode.Create, FileAccess.Write);
			using XmlTextWriter xmlWriter = new XmlTextWriter(output, new UTF8Encoding(false));
			xmlWriter.Formatting = Formatting.Indented;
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserGridLayout));
			xmlSerializer.Serialize(xmlWriter, userGridLayout);
		}
	}
}
