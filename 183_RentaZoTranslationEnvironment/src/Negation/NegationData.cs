using System;
using System.Xml.Serialization;
using System.Collections;

using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.Negation
{
	/// <summary>Class for source and translation documents about negation expressions for query processing(in TM and Concordance)</summary>
	[Serializable]
	public class NegationData
	{
		/// <summary>
		/// Holds the negating words, prefixes and suffixes, in that order. All three lists start
		/// empty, and binary serialization stores them as they are.
		/// </summary>
		private ArrayList negationData1;
		private ArrayList negationData2;
		private ArrayList negationData3;

		/// <summary>
		/// Creates empty lists.
		/// </summary>
		public NegationData()
		{
			negationData1 = new ArrayList();
			negationData2 = new ArrayList();
			negationData3 = new ArrayList();

		}
		/// <summary>
		/// Creates the default data for a language; the lists stay empty.
		/// </summary>
		/// <param name="language">The language of the data.</param>
		public void CreateDefaultData(RentaZo.Languages.Language language)
		{
		}

		/// <summary>
		/// Negation words.
		/// </summary>
		public ArrayList NegationData1
		{
			get
			{
				return this.negationData1;
			}
			set
			{
				this.negationData1 = value;
			}
		}
		/// <summary>
		/// Negating prefixes.
		/// </summary>
		public ArrayList NegationData2
		{
			get
			{
				return this.negationData2;
			}
			set
			{
				this.negationData2 = value;
			}
		}
		/// <summary>
		/// Negating suffixes.
		/// </summary>
		public ArrayList NegationData3
		{
			get
			{
				return this.negationData3;
			}
			set
			{
				this.negationData3 = value;
			}
		}
	}
}
