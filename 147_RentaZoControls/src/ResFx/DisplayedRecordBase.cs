using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// A row of a heavy-resource list (held by no part; written from its callers: 147's HeavyResourceControl,
	/// 158's corpus list, and through DisplayedRecordBaseTMTB the TM, TB and Muse lists). The grid makes its
	/// columns from the browsable properties; UpdateCoulumnIndices finds them by name, since their order
	/// follows the row class.
	/// </summary>
	public abstract class DisplayedRecordBase
	{
		protected LocationState myLocation;
		protected OperationState operationState;
		protected PublishState publishState;
		protected PinState pinned;
		protected ProjectState projectstate;
		protected bool isPrimary;
		protected bool? usedInAnyProject;
		protected bool isFutureResource;
		protected bool isLegacyResource;
		private bool selected;
		private CheckState usedForQA;

		// The columns, in the order they are shown; the indices are the grid's, set by UpdateCoulumnIndices.
		private static readonly string[] columnOrder = { "Selected", "ProjectStateImage", "IsPrimaryStr", "UsedForQA", "PinStateImage",
			"OpStateImage", "LocationImage", "PubStateImage", "Name", "Custom1", "Custom2", "PathURL", "Entries", "LastModified", "LastUsed" };
		private static string[] columnProperties = columnOrder;
		public static int SelectedResourceColumnIdx = 0;
		public static int ProjectColumnIdx = 1;
		public static int IsPrimaryColumnIdx = 2;
		public static int UsedForQAColumnIdx = 3;
		public static int PinnedColumnIdx = 4;
		public static int StatusColumnIdx = 5;
		public static int LocationColumnIdx = 6;
		public static int PublishedColumnIdx = 7;

		/// <summary>
		/// The caption the grid gives a generated column: the property's text in the string table
		/// ("HeavyResourceControl.Column.<property>"; AdaptGridViewColumns then sets each list's own).
		/// </summary>
		[AttributeUsage(AttributeTargets.Property)]
		private sealed class ColumnCaptionAttribute : DisplayNameAttribute
		{
			public ColumnCaptionAttribute(string property) : base(property) { }

			public override string DisplayName => RentaZoResourceManager.Instance.GetString("HeavyResourceControl.Column." + DisplayNameValue);
		}

		private static Image blankImage;
		private static Font boldFont;

		[ColumnCaption("Selected")]
		public bool Selected { get => selected; set => selected = value; }

		/// <summary>
		/// The project column: Checked in the project, Unchecked not, Indeterminate partly (some languages). A click on its check
		/// box sets it (Checked: added, Unchecked: not added) before the list adds or removes the resource by it.
		/// </summary>
		[ColumnCaption("ProjectStateImage")]
		public CheckState ProjectStateImage
		{
			get
			{
				switch (projectstate)
				{
					case ProjectState.Added: return CheckState.Checked;
					case ProjectState.Indeterminate: return CheckState.Indeterminate;
					default: return CheckState.Unchecked;
				}
			}
			set
			{
				switch (value)
				{
					case CheckState.Checked: projectstate = ProjectState.Added; break;
					case CheckState.Indeterminate: projectstate = ProjectState.Indeterminate; break;
					default: projectstate = ProjectState.NotAdded; break;
				}
			}
		}

		[ColumnCaption("IsPrimaryStr")]
		public virtual string IsPrimaryStr => isPrimary ? "1" : "";

		[ColumnCaption("UsedForQA")]
		public CheckState UsedForQA { get => usedForQA; set => usedForQA = value; }

		[ColumnCaption("PinStateImage")]
		public Image PinStateImage => pinned == PinState.Pinned ? ImageProviderProxy.GetImage(ImageName.ResFx_Pinned) : BlankImage;

		[ColumnCaption("OpStateImage")]
		public Image OpStateImage
		{
			get
			{
				if (isFutureResource)
					return ImageProviderProxy.GetImage(ImageName.ResFx_StatusDowngradeNeeded);
				if (isLegacyResource)
					return ImageProviderProxy.GetImage(ImageName.ResFx_StatusUpgradeNeeded);
				switch (operationState)
				{
					case OperationState.Busy:
					case OperationState.PropertyOrDataUpdateInProgress:
					case OperationState.INUSE:
					case OperationState.busyWithTelemetry:
					case OperationState.Processing:
					case OperationState.InProgress:
					case OperationState.Pending:
					case OperationState.WaitingToDelete:
					case OperationState.Training:
						return ImageProviderProxy.GetImage(ImageName.ResFx_StatusWorking);
					case OperationState.NotExists:
					case OperationState.BROKEN:
					case OperationState.invalid:
					case OperationState.Untrainable:
						return ImageProviderProxy.GetImage(ImageName.ResFx_StatusError);
					case OperationState.Untrained:
						return ImageProviderProxy.GetImage(ImageName.ResFx_StatusUntrained);
					default:
						return ImageProviderProxy.GetImage(ImageName.ResFx_StatusOk);
				}
			}
		}

		[ColumnCaption("LocationImage")]
		public virtual Image LocationImage
		{
			get
			{
				switch (myLocation)
				{
					case LocationState.Local: return ImageProviderProxy.GetImage(ImageName.ResFx_LocationLocal);
					case LocationState.Offline: return ImageProviderProxy.GetImage(ImageName.ResFx_LocationOffline);
					default: return ImageProviderProxy.GetImage(ImageName.ResFx_LocationRemote);
				}
			}
		}

		[ColumnCaption("PubStateImage")]
		public Image PubStateImage
		{
			get
			{
				switch (publishState)
				{
					case PublishState.Local: return ImageProviderProxy.GetImage(ImageName.ResFx_ShareStateLocalResource);
					case PublishState.RemotePublished: return ImageProviderProxy.GetImage(ImageName.ResFx_ShareStateSharedRemoteResource);
					default: return ImageProviderProxy.GetImage(ImageName.ResFx_ShareStateNotSharedRemoteResource);
				}
			}
		}

		[ColumnCaption("Name")]
		public abstract string Name { get; }

		[ColumnCaption("Custom1")]
		public string Custom1 => GetCustom1String();

		[ColumnCaption("Custom2")]
		public string Custom2 => GetCustom2String();

		/// <summary>The resource's file path when it is local, its server URL otherwise.</summary>
		[ColumnCaption("PathURL")]
		public abstract string PathURL { get; }

		[ColumnCaption("Entries")]
		public virtual IntOrNan Entries => new IntOrNan(-1);

		[ColumnCaption("LastModified")]
		public virtual DateOrNan LastModified => new DateOrNan(DateTime.MinValue);

		[ColumnCaption("LastUsed")]
		public virtual DateOrNan LastUsed => new DateOrNan(DateTime.MinValue);

		[Browsable(false)]
		public LocationState Location => myLocation;

		[Browsable(false)]
		public OperationState OpState { get => operationState; set => operationState = value; }

		[Browsable(false)]
		public PublishState PubState { get => publishState; set => publishState = value; }

		[Browsable(false)]
		public PinState Pinned { get => pinned; set => pinned = value; }

		[Browsable(false)]
		public ProjectState PartOfProject { get => projectstate; set => projectstate = value; }

		[Browsable(false)]
		public bool IsPrimary { get => isPrimary; set => isPrimary = value; }

		[Browsable(false)]
		public bool? UsedInAnyProjects => usedInAnyProject;

		protected virtual string GetCustom1String() => "";

		protected virtual string GetCustom2String() => "";

		protected virtual void RefreshOperationState()
		{
		}

		/// <summary>Lower sorts first: the primary resource, then the ones in the project, then the rest.</summary>
		public virtual int GetSortValue()
		{
			if (IsPrimary)
				return 0;
			return projectstate == ProjectState.NotAdded ? 2 : 1;
		}

		private static Image BlankImage => blankImage ?? (blankImage = new Bitmap(16, 16));

		internal static string GetColumnProperty(int columnIdx) =>
			columnIdx >= 0 && columnIdx < columnProperties.Length ? columnProperties[columnIdx] : null;

		/// <summary>
		/// Finds the columns by their property names, puts them in the shown order and hides the columns of
		/// other row properties.
		/// </summary>
		public static void UpdateCoulumnIndices(DataGridView dgv)
		{
			ownColumns(dgv);
			string[] properties = new string[dgv.Columns.Count];
			foreach (DataGridViewColumn column in dgv.Columns)
			{
				properties[column.Index] = column.DataPropertyName;
				int order = Array.IndexOf(columnOrder, column.DataPropertyName);
				if (order < 0)
					column.Visible = false;
			}
			columnProperties = properties;
			SelectedResourceColumnIdx = Array.IndexOf(properties, "Selected");
			ProjectColumnIdx = Array.IndexOf(properties, "ProjectStateImage");
			IsPrimaryColumnIdx = Array.IndexOf(properties, "IsPrimaryStr");
			UsedForQAColumnIdx = Array.IndexOf(properties, "UsedForQA");
			PinnedColumnIdx = Array.IndexOf(properties, "PinStateImage");
			StatusColumnIdx = Array.IndexOf(properties, "OpStateImage");
			LocationColumnIdx = Array.IndexOf(properties, "LocationImage");
			PublishedColumnIdx = Array.IndexOf(properties, "PubStateImage");
			int displayIndex = 0;
			foreach (string name in columnOrder)
			{
				int idx = Array.IndexOf(properties, name);
				if (idx >= 0)
					dgv.Columns[idx].DisplayIndex = displayIndex++;
			}
		}

		/// <summary>
		/// The grid's generated columns become the list's own, of the kind their property takes (a three-state check box for
		/// a CheckState, an image column for an Image, as the .NET grid makes them), and the grid generates none again: Mono's
		/// grid makes text columns of both, and makes its generated columns anew when its handle is made, dropping the
		/// visibility, order and cells the lists set on them. Own columns stay bound by their property names.
		/// </summary>
		private static void ownColumns(DataGridView dgv)
		{
			if (!dgv.AutoGenerateColumns || dgv.DataSource == null)
				return;
			for (int i = 0; i < dgv.Columns.Count; i++)
			{
				DataGridViewColumn generated = dgv.Columns[i];
				Type type = generated.ValueType;
				DataGridViewColumn own = type == typeof(bool) || type == typeof(CheckState) ? new DataGridViewCheckBoxColumn(type == typeof(CheckState))
					: type != null && typeof(Image).IsAssignableFrom(type) ? new DataGridViewImageColumn() : (DataGridViewColumn)new DataGridViewTextBoxColumn();
				own.Name = generated.Name;
				own.DataPropertyName = generated.DataPropertyName;
				own.HeaderText = generated.HeaderText;
				own.ReadOnly = generated.ReadOnly;
				own.ValueType = type;
				dgv.Columns.RemoveAt(i);
				dgv.Columns.Insert(i, own);
			}
			dgv.AutoGenerateColumns = false;
		}

		/// <summary>
		/// Shows the columns that the list's resource type ("TM", "TB", "Muse", "RD") and mode use: the project
		/// columns in a project, the QA column for termbases, the selection column to choose resources for
		/// retraining, the pin column outside a project.
		/// </summary>
		public static void AdaptGridViewColumns(DataGridView dgv, bool isProject, bool isSubvendorMode, string resourceType, bool retrainMuseMode = false, bool projectWizardMode = false)
		{
			UpdateCoulumnIndices(dgv);
			foreach (DataGridViewColumn column in dgv.Columns)
			{
				string name = column.DataPropertyName;
				if (Array.IndexOf(columnOrder, name) < 0)
					continue;
				bool visible = true;
				switch (name)
				{
					case "Selected": visible = retrainMuseMode; break;
					case "ProjectStateImage": visible = isProject && !retrainMuseMode; break;
					case "IsPrimaryStr": visible = isProject && !retrainMuseMode && resourceType != "Muse"; break;
					case "UsedForQA": visible = isProject && resourceType == "TB"; break;
					case "PinStateImage": visible = !isProject && !projectWizardMode; break;
					case "Custom2": visible = resourceType == "TM" || resourceType == "Muse"; break;
				}
				column.Visible = visible;
				// A list type without a text of its own for the column (GetString then gives the key back) keeps the
				// column's common caption, the image and check box columns none.
				string key = "HeavyResourceControl.Column." + resourceType + "." + name;
				string header = RentaZoResourceManager.Instance.GetString(key);
				if (header == key)
					header = null;
				if (column is DataGridViewImageColumn || column.Index == ProjectColumnIdx || column.Index == UsedForQAColumnIdx || column.Index == SelectedResourceColumnIdx)
					column.HeaderText = header ?? "";
				else
					column.HeaderText = header ?? RentaZoResourceManager.Instance.GetString("HeavyResourceControl.Column." + name);
			}
		}

		/// <summary>
		/// The primary resource in bold; resources of the page's server on a yellow ground, those of other
		/// servers on a cyan one (as the light resource lists show them).
		/// </summary>
		public static void dgv_ColorLines(DataGridView dgv, DataGridViewRowPrePaintEventArgs e, string serverUrl)
		{
			if (dgv == null || e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count)
				return;
			DataGridViewRow row = dgv.Rows[e.RowIndex];
			if (!(row.DataBoundItem is DisplayedRecordBase record))
				return;
			Font font = dgv.DefaultCellStyle.Font ?? dgv.Font;
			row.DefaultCellStyle.Font = record.IsPrimary ? (boldFont ?? (boldFont = new Font(font, FontStyle.Bold))) : font;
			if (record.Location == LocationState.RemoteServer)
				row.DefaultCellStyle.BackColor = record.PathURL == serverUrl ? Color.LightGoldenrodYellow : Color.LightCyan;
			else
				row.DefaultCellStyle.BackColor = dgv.DefaultCellStyle.BackColor;
		}

		/// <summary>The location cell's tool tip is where the resource is: its path or server URL.</summary>
		public static void dgv_SetResourceLocation(DataGridView dgv, DataGridViewRowPrePaintEventArgs e)
		{
			if (dgv == null || e.RowIndex < 0 || e.RowIndex >= dgv.Rows.Count || LocationColumnIdx < 0 || LocationColumnIdx >= dgv.Columns.Count)
				return;
			DataGridViewRow row = dgv.Rows[e.RowIndex];
			if (row.DataBoundItem is DisplayedRecordBase record)
				row.Cells[LocationColumnIdx].ToolTipText = record.PathURL;
		}
	}
}
