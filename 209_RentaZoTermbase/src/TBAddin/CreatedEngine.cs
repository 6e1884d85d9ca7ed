/*
 * Pairs an add-in's info with the engine created for it, and both are held in public, writable
 * fields.
 */
using RentaZo.TBInterfaces;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Common;
using RentaZo.Addins.Common.Framework;
using RentaZo.CoreStructures;


namespace RentaZo.Termbase.TBAddin
{
	public class CreatedEngine
	{
		public TBAddinInfo info;
		public IEngine Engine;

		public CreatedEngine(TBAddinInfo info, IEngine Engine)
		{
			this.info = info;
			this.Engine = Engine;
		}
	}
}
