using System.Collections.Generic;


namespace RentaZo.DocConverters.OpenXML.Common
{
	/// <summary>
	/// Text units stored both by locator for lookup and by display ID in insertion order for
	/// back-reference.
	/// </summary>
	public class LinearizedTextCollection
	{
		//Hash es lista egyszerre, mert lookup-hoz hash kell, visszafele hivatkozashoz viszont lista
		public readonly Dictionary<string, TransUnitText> Texts; //a string a Locator
		public readonly List<string> TextIDs; //ezek display ID-k, ugyanolyan sorrendben vannak, mint a Texts kulcsai, tehat Texts[TextIDs[i]]-kkel bele lehet nyulni.
		/// <summary>
		/// The counter changes only through IncreaseCounter or Clear. It is not tied to the size of
		/// Texts.
		/// </summary>
		public int TextCounter { get; private set; } //private, tehat csak az IncreaseCounter metodussal lehet rapiszolni

		public LinearizedTextCollection()
		{
			TextCounter = 0;
			Texts = new Dictionary<string, TransUnitText>();
			TextIDs = new List<string>();
		}

		public void Clear()
		{
			TextCounter = 0;
			Texts.Clear();
			TextIDs.Clear();
		}

		public void IncreaseCounter()
		{
			TextCounter++;
		}
	}
}
