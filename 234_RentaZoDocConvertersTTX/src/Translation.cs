/*
 * Groups three lists, sources, translations and labels, each created empty by the constructor.
 */
using System.Collections;
using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
	public class Translation
	{
		public ArrayList sources;
		public ArrayList translations;
		public ArrayList labels;

		public Translation()
		{
			sources = new ArrayList();
			translations = new ArrayList();
			labels = new ArrayList();
		}
	}
}
