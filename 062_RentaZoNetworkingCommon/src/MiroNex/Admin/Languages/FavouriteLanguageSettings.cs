/*
 * Holds a list of favourite language codes; the parameterless constructor leaves LangCodes null,
 * and the other stores the given array unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Languages
{
  [DataContract]
	public class FavouriteLanguageSettings
	{
		[DataMember]
		public String[] LangCodes { get; set; }
		public FavouriteLanguageSettings() { }
		public FavouriteLanguageSettings(String[] langCodes) { LangCodes = langCodes; }
	}
}
