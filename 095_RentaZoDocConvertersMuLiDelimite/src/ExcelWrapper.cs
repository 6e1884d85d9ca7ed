/*
 * Starts an Excel instance through COM interop, opens one workbook read-only and reads the fill
 * colors of the cells selected in it. Excel stays hidden until ShowApplication is called.
 * StartExcel builds instances, reports each failure in a message box and returns null. COM objects
 * obtained along the way are collected in a list, so Close can release them before closing the
 * workbook and quitting Excel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using RentaZo.Common;
using RentaZo.DocConverters.ExcelInteropWrappers;
using System.Windows.Forms;

using Excel9.Interop;
using System.Reflection;

#pragma warning disable CS8618
#pragma warning disable CS8600
#pragma warning disable CS8602
#pragma warning disable CS8603
#pragma warning disable CS8604

namespace RentaZo.DocConverters.MuLiDelimited.UI
{
	public class ExcelWrapper
	{
		public static ExcelWrapper StartExcel(string filePath)
		{
			// An empty or null path is rejected before any COM object is created.
			if (string.IsNullOrEmpty(filePath))
			{
				MessageBox.Show(RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.ExcelConfig.NoFileGiven.Message"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return null;
			}
			ExcelWrapper excelWrapper = new ExcelWrapper();
            try
            {
                try
                {
                    Excel9.Interop.ApplicationClass applicationClass = new Excel9.Interop.ApplicationClass();
                    // Alerts and event handling are turned off so that opening the file does not
                    // stop on Excel dialogs or run workbook event code.
                    applicationClass.DisplayAlerts = false;
                    applicationClass.EnableEvents = false;
                    excelWrapper.application = applicationClass;
                }
                catch
                {
                    // Excel could not be created, so nothing is held yet and there is nothing to
                    // close.
                    MessageBox.Show(RentaZoResourceManager.Instance.GetString("DocConverters.OfficeError"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }

                excelWrapper.openWorkbook(filePath);
            }
            catch
            {
                MessageBox.Show(RentaZoResourceManager.Instance.GetString("XLSXConfigControl.UnableToOpenFile"), "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Close quits the Excel instance created above, so a failed open does not leave it
                // running.
                excelWrapper.Close();
                return null;
            }

            return excelWrapper;
		}
        /// <summary>
        /// Each COM object handed out during use is added here for Close to release, and only Close
        /// removes items.
        /// </summary>
        List<object> objects = new List<object>();
		private void openWorkbook(string filePath)
		{
			Excel9.Interop.Workbooks w = application.Workbooks;
            this.objects.Add(w);
			// The third argument opens the workbook read-only, and the rest are left to Excel's
			// defaults.
			workbook = w.Open(filePath, Missing.Value, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
		}
		public void ShowApplication()
		{
			application.Visible = true;
		}

		public List<Color> GetColorsOfSelection()
		{
			// Returns null when there is no workbook. This differs from the empty list returned
			// when nothing could be read.
			if (workbook == null)
			{
				return null;
			}
			List<Color> colors = new List<Color>();
			try
			{
				Excel9.Interop.Range selection = (Excel9.Interop.Range)application.Selection;
                this.objects.Add(selection);
				// Enumerating the selection yields one Range per cell, so a 3-cell selection gives
				// 3 colors.
				foreach (Excel9.Interop.Range range in selection)
				{
                    this.objects.Add(range);
                    Excel9.Interop.Interior interior = range.Interior;
                    this.objects.Add(interior);
                    Color color = Color.FromArgb((int)(double)interior.Color);
					// Excel stores colors with red in the lowest byte, but Color.FromArgb(int)
					// reads that byte as blue, so the channels are swapped and alpha is set to
					// 255. Example: Excel red 255 reads as B=255 and becomes ARGB (255, 255, 0,
					// 0).
					Color color2 = Color.FromArgb(255, (int)color.B, (int)color.G, (int)color.R);
					colors.Add(color2);
				}
			}
			catch
			{
			}
			// Any error stops enumeration silently and returns the colors collected so far.
			return colors;
		}

		public void Close()
		{

            // Tracked objects are released first, then the workbook, then the application. Each
            // step is wrapped so that one failure does not stop the rest.
            foreach (object o in this.objects)
            {
                try
                {
                    Marshal.ReleaseComObject(o);
                }
                catch { }
            }
            this.objects.Clear();

            if (workbook != null)
			{
				try
				{
					((_Workbook)workbook).Close(false, Type.Missing, Type.Missing);
					Marshal.ReleaseComObject(workbook);
					workbook = null;
				}
				catch
				{
				}
			}
			if (application != null)
			{
				try
				{
					application.DisplayFormulaBar = true;
					application.Quit();
					Marshal.ReleaseComObject(application);
					application = null;
				}
				catch
				{
				}
			}
		}

        private Workbook workbook;

		private ApplicationClass application;
    }


}
#pragma warning restore CS8618
#pragma warning restore CS8600
#pragma warning restore CS8602
#pragma warning restore CS8603
#pragma warning restore CS8604
