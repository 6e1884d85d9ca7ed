using System;

namespace RentaZo.Termbase.Common.Server
{
	/// <summary>
	/// A built-in field that a QTerm definition setting marks as required, named by Name.
	/// </summary>
	[Serializable]
	public class QTermDefinitionRequiredSetting
	{
		public string Name { get; set; }
	}
}
