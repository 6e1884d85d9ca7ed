using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// The word count method a report's settings record (ReportSettings.WordCount): the program's
	/// own counting or the TM's word count options (071 WordCountModes). No part holds it: written
	/// from its caller (CalculateEditDistanceJobBase).
	/// </summary>
	public enum EditDistanceWordCountMethod : short
	{
		RentaZo = WordCountModes.RentaZo,
		TMWordCountOptions = WordCountModes.Trados
	}
}
