using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.LogicAndData.TIPPPackage;

namespace RentaZo.Project.Dialogs.ProjectCreateForms
{
	/// <summary>
	/// The TIPP package import page of the new project wizard (in no part; written from NewProjectForm's call, in the
	/// style of the WorldServer package page): whether the package's TM is imported, and the XLIFF filter's default
	/// configuration for its bilingual (XLIFF) files.
	/// </summary>
	public class NpTIPPPackageImportControl : UserControl
	{
		private TIPPPackageImportController ctrlr;
		private readonly CheckBox cbImportTM = new CheckBox { Name = "cbImportTM", Text = "Import translation memory", AutoSize = true, Checked = true, Location = new Point(8, 8) };

		public NpTIPPPackageImportControl()
		{
			Controls.Add(cbImportTM);
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			cbImportTM.CheckedChanged += (s, e) => ctrlr.ImportTM = cbImportTM.Checked;
		}

		public void Initialize(TIPPPackageImportController ctrlr)
		{
			this.ctrlr = ctrlr;
			ctrlr.ImportTM = cbImportTM.Checked;
			var converter = DocumentConverterFactory.GetConverterByFilterName("RentaZo.DocConverters.XLIFF.XLIFFConverter", null);
			if (converter == null)
				throw new ApplicationException("Cannot find the XLIFF filter.");
			ctrlr.SetConfigAndImportMetaData(converter.GetDefaultConfiguration(ctrlr.PackagePath, null), new ImportMetaData(MetaDataType.Default, null));
		}
	}
}
