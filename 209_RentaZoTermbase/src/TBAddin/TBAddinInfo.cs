/*
 * Holds a plug-in director together with an Enabled flag, which starts as true for each new
 * instance.
 */
using RentaZo.TBInterfaces;


namespace RentaZo.Termbase.TBAddin
{
	public class TBAddinInfo
	{
		public bool Enabled { get; set; }

		public IPluginDirector Director { get; set; }

		public TBAddinInfo( IPluginDirector director )
		{
			Enabled = true;
			Director = director;
		}
	}
}
