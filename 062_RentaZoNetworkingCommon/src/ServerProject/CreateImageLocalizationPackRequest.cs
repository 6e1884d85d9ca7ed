/*
 * Serializable request holding document guids and target language codes, both arrays null until
 * assigned.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class CreateImageLocalizationPackRequest
	{
		public Guid[] DocumentGuids;
		public string[] TargetLanguageCodes;

		public CreateImageLocalizationPackRequest()
		{		  
		}  
	}
}
