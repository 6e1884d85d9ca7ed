/*
 * Wraps one Excel ApplicationClass COM object. Properties read and write straight through to it,
 * and ranges and the workbook collection come back as new wrapper objects. The parameterless
 * constructor starts a new Excel instance, while the other adopts an instance the caller already
 * holds. To finish, call Quit before ReleaseComObject, because Quit still needs the COM reference
 * that ReleaseComObject gives up.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class ApplicationClassWrapper
	{
		public ApplicationClassWrapper()
		{
			this.applicationClass = new ApplicationClass();
		}

		public ApplicationClassWrapper(ApplicationClass applicationClass)
		{
			this.applicationClass = applicationClass;
		}

		public ApplicationClass ApplicationClass
		{
			get
			{
				return this.applicationClass;
			}
		}

		public string Version
		{
			get
			{
				return this.applicationClass.Version;
			}
		}

		public MsoFeatureInstallWrapper FeatureInstall
		{
			get
			{
				// The enum goes across as a plain numeric cast, through the extension methods in
				// both directions.
				return this.applicationClass.FeatureInstall.ToWrapper();
			}
			set
			{
				this.applicationClass.FeatureInstall = value.ToOriginal();
			}
		}

		public bool DisplayAlerts
		{
			get
			{
				return this.applicationClass.DisplayAlerts;
			}
			set
			{
				this.applicationClass.DisplayAlerts = value;
			}
		}

		public bool EnableEvents
		{
			get
			{
				return this.applicationClass.EnableEvents;
			}
			set
			{
				this.applicationClass.EnableEvents = value;
			}
		}

		public bool DisplayFormulaBar
		{
			get
			{
				return this.applicationClass.DisplayFormulaBar;
			}
			set
			{
				this.applicationClass.DisplayFormulaBar = value;
			}
		}

		public RangeWrapper get_Range(string str1, string str2)
		{
			return new RangeWrapper(this.applicationClass.get_Range(str1, str2));
		}

		public void Quit()
		{
			this.applicationClass.Quit();
		}

		/// <summary>
		/// This decrements the runtime wrapper's reference count on the COM object. The wrapper
		/// should not be used afterwards.
		/// </summary>
		public void ReleaseComObject()
		{
			System.Runtime.InteropServices.Marshal.ReleaseComObject(this.applicationClass);
		}

		public WorkbooksWrapper Workbooks
		{
			get
			{
				// Every read builds a new WorkbooksWrapper around the collection Excel returns.
				return new WorkbooksWrapper(this.applicationClass.Workbooks);
			}
		}
		private readonly ApplicationClass applicationClass;
	}
}
