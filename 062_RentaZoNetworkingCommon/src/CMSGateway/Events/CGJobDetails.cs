/*
 * Serializable, immutable record of one job's name and its source and target languages, fixed when
 * the object is built.
 */
using System;
namespace RentaZo.Networking.Common.CMSGateway.Events
{
	[Serializable]
	public class CGJobDetails
	{
		public readonly string Name;

		public readonly string SourceLang;

		public readonly string TargetLang;

		public CGJobDetails(string name, string sourceLang, string targetLang)
		{
			Name = name;
			SourceLang = sourceLang;
			TargetLang = targetLang;
		}
	}
}
