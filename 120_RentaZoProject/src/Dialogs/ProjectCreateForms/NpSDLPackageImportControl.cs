using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.LogicAndData.SDLPackage;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// The SDL package import page of the new project wizard (in no part; written from NewProjectForm's call, in the
	/// style of the WorldServer package page): whether the package's TMs and termbases are imported, and the SDLXLIFF
	/// filter's default configuration for the documents.
	/// </summary>
	public class NpSDLPackageImportControl : UserControl
	{
		private LocalSDLPackageImportController ctrlr;
		private readonly CheckBox cbImportTM = new CheckBox { Name = "cbImportTM", Text = "Import translation memories", AutoSize = true, Checked = true, Location = new Point(8, 8) };
		private readonly CheckBox cbImportTB = new CheckBox { Name = "cbImportTB", Text = "Import termbases", AutoSize = true, Checked = true, Location = new Point(8, 32) };

		public NpSDLPackageImportControl()
		{
			Controls.Add(cbImportTM);
			Controls.Add(cbImportTB);
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			cbImportTM.CheckedChanged += (s, e) => ctrlr.ImportTM = cbImportTM.Checked;
			cbImportTB.CheckedChanged += (s, e) => ctrlr.ImportTBs = cbImportTB.Checked;
		}

		public void Initialize(LocalSDLPackageImportController ctrlr)
		{
			this.ctrlr = ctrlr;
			ctrlr.ImportTM = cbImportTM.Checked;
			ctrlr.ImportTBs = cbImportTB.Checked;
			var converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.SDLXLIFF.SDLXLIFFConverter", null);
			if (converter == null)
				throw new ApplicationException("Cannot find the SDLXLIFF filter.");
			ctrlr.SetConfigAndImportMetaData(converter.GetDefaultConfiguration(ctrlr.SdlppxPath, null), new ImportMetaData(MetaDataType.Default, null));
		}
	}
}
