/*
 * Serializable per-role time log values for a translator and two reviewers. Each value is a
 * nullable int, so a role can have no value. The parameters translation, review1 and review2 map
 * to those fields in order.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTByRolesTimelog
	{
		public readonly int? Translator;
		public readonly int? Reviewer1;
		public readonly int? Reviewer2;

		public LTByRolesTimelog(int? translation, int? review1, int? review2)
		{
			Translator = translation;
			Reviewer1 = review1;
			Reviewer2 = review2;
		}
	}
}
