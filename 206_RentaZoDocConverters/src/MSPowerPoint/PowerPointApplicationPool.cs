using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSPowerPoint
{
	public class PowerPointApplicationPool : OfficeApplicationPool
	{
		private static PowerPointApplicationPool _instance;

		public static PowerPointApplicationPool Instance
		{
			get
			{
				// Created on first access and reused after that.
				if (_instance == null)
				{
					_instance = new PowerPointApplicationPool();
				}

				return _instance;
			}
		}

		private PowerPointApplicationPool()
			: base("powerpnt")
		{
		}

		/// <summary>
		/// Each call creates a new PowerPoint application COM object.
		/// </summary>
		protected override object createOfficeApplicationClass()
		{
			return new MsPPT9.Interop.ApplicationClass();
		}
	}
}
