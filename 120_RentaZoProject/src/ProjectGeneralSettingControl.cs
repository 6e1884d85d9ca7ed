using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TranslationEnvironment;

namespace RentaZo.Project
{
	/// <summary>
	/// The General category of a local project's settings page: the project's name, languages and
	/// the details it was created with. ProjectSettingsControl sets the document and calls
	/// UpdateControls each time the category is shown. Written from its caller (in no part of the
	/// first commit).
	/// </summary>
	public class ProjectGeneralSettingControl : ResourceCenterPageBase
	{
		private static readonly string[] fields = { "Name", "SourceLanguage", "TargetLanguages", "ClientID", "ProjectID", "Domain", "Subject", "Description", "CreatedBy", "CreationDate" };
		private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
		private readonly Label[] values = new Label[fields.Length];

		public ProjectGeneralSettingControl()
		{
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			for (int i = 0; i < fields.Length; i++)
			{
				table.Controls.Add(new Label { AutoSize = true, Text = RentaZoResourceManager.Instance.GetString("Project.GeneralSettings." + fields[i]) }, 0, i);
				table.Controls.Add(values[i] = new Label { AutoSize = true }, 1, i);
			}
			Controls.Add(table);
		}

		public ProjectDocument ProjectDocument { get; set; }

		/// <summary>Shows the document's current project details.</summary>
		public void UpdateControls()
		{
			ProjectInfoCore info = ProjectDocument?.ProjectInfo.CoreInfo;
			if (info == null)
				return;
			string[] texts =
			{
				info.Name, info.SourceLanguage.DisplayName, string.Join(", ", info.TargetLanguages.Select(l => l.DisplayName)), info.ClientID,
				info.ProjectID, info.Domain, info.Subject, info.Description, info.CreatedBy, info.CreationDate.ToString()
			};
			for (int i = 0; i < texts.Length; i++)
				values[i].Text = texts[i];
		}
	}
}
