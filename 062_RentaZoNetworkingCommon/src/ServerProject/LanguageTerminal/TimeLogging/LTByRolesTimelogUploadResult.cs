/*
 * Serializable result of a by-role time log upload: a result string plus one failure flag per
 * role. The parameters translation, review1 and review2 set TranslatorFailed, Reviewer1Failed and
 * Reviewer2Failed in that order.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTByRolesTimelogUploadResult
	{
		public readonly string Result;
		public readonly bool TranslatorFailed;
		public readonly bool Reviewer1Failed;
		public readonly bool Reviewer2Failed;

		public LTByRolesTimelogUploadResult(
			string result,
			bool translation,
			bool review1,
			bool review2)
		{
			this.Result = result;
			this.TranslatorFailed = translation;
			this.Reviewer1Failed = review1;
			this.Reviewer2Failed = review2;
		}
	}
}
