using System.Collections.Generic;
using RentaZo.TBInterfaces;

namespace RentaZo.EuroTermBank
{
	/// <summary>
	/// One language section (langSet) of a termbase entry: its language code, language-level
	/// metadata and terms, as TBXParser fills them.
	/// </summary>
	internal class LangSet
	{
		public string Language;
		public List<Metadata> LangMetas
		{
			get
			{
				return langMetas;
			}
		}
		public List<Term> Terms
		{
			get
			{
				return terms;
			}
		}
		List<Metadata> langMetas = new List<Metadata>();
		List<Term> terms = new List<Term>();
	}
}
