/*
 * Maps subject codes to localized subject names and keeps them in one shared instance. The
 * Instance property builds that instance on first access, and the constructor fills the table by
 * reading each name from the resource manager. The names are read only at that point and are not
 * refreshed later. GetSubjectList hands out the whole table, and GetSubject resolves a single
 * code.
 */
using System;
using System.Collections.Generic;
using System.Text;

using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
	public class ETBSubjectListHelper
	{
		/// <summary>
		/// Created on the first read of Instance and kept for the rest of the process, since no
		/// code here ever resets it.
		/// </summary>
		private static ETBSubjectListHelper instance;

		/// <summary>
		/// Keyed by subject code. Dictionary.Add throws on a repeated key, so each code may be
		/// added only once in the constructor.
		/// </summary>
		private Dictionary<string, string> subjectList = new Dictionary<string, string>();

		private ETBSubjectListHelper()
		{
			subjectList.Add("", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Any"));
			// Codes 4 and 8 are stored both bare and zero-padded, so "4" and "04" return the same
			// name, while every other code has only its two-digit form.
			subjectList.Add("4", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Politics"));
			subjectList.Add("04", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Politics"));
			subjectList.Add("8", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.InternationalRelations"));
			subjectList.Add("08", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.InternationalRelations"));
			subjectList.Add("10", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.EuropeanCommunities"));
			subjectList.Add("12", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Law"));
			subjectList.Add("16", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Economics"));
			subjectList.Add("20", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Trade"));
			subjectList.Add("24", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Finance"));
			subjectList.Add("28", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.SocialQuestions"));
			subjectList.Add("32", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.EducationAndCommunications"));
			subjectList.Add("36", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Science"));
			subjectList.Add("40", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.BusinessAndCompetition"));
			subjectList.Add("44", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.EmploymentAndWorkingConditions"));
			subjectList.Add("48", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Transport"));
			subjectList.Add("52", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Environment"));
			subjectList.Add("56", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.AgricultureForestryAndFisheries"));
			subjectList.Add("60", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.AgriFoodstuffs"));
			subjectList.Add("64", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.ProductionTechnologyAndResearch"));
			subjectList.Add("66", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Energy"));
			subjectList.Add("68", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Industry"));
			subjectList.Add("72", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.Geography"));
			subjectList.Add("76", RentaZoResourceManager.Instance.GetString("EuroTermBank.ManualLookup.Subject.InternationalOrganisations"));
		}

		public static ETBSubjectListHelper Instance
		{
			get
			{
				// The instance is built on the first call only, and later calls return the same
				// object.
				if (instance == null)
				{
					instance = new ETBSubjectListHelper();
				}
				return instance;
			}
		}

		/// <summary>
		/// This returns the instance's own dictionary rather than a copy, so any entry a caller
		/// adds or removes is also seen by later GetSubject calls.
		/// </summary>
		public Dictionary<string, string> GetSubjectList()
		{
			return subjectList;
		}

		/// <summary>
		/// An unknown code such as "05" returns string.Empty rather than throwing, but a null code
		/// makes TryGetValue throw ArgumentNullException.
		/// </summary>
		public string GetSubject(string code)
		{
			string subject;
			if (subjectList.TryGetValue(code, out subject))
			{
				return subject;
			}
			return string.Empty;
		}
	}

}
