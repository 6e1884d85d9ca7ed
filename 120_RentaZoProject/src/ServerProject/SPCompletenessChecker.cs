/*
 * Reports documents with no user in a given assignment role, optionally limited to one target
 * language, and skips any document whose role is held by a subvendor.
 */
namespace RentaZo.Project.ServerProject
{
	using System;
	using System.Collections.Generic;

	using RentaZo.Common.ResFx;
	using RentaZo.Networking.Common;
	using RentaZo.Networking.Common.ServerProject;

	/// <summary>
	/// Lists documents that have no user assigned in a given role. Documents whose role is given to a
	/// subvendor group are never reported.
	/// </summary>
	public class SPCompletenessChecker
	{
		public static List<ServerProjectCompletenessError> CheckDocuments(ServerProjectTranslationDocInfoCollection2 documents, ushort documentAssignmentRole, string targetLang)
		{
			List<ServerProjectCompletenessError> errors = new List<ServerProjectCompletenessError>();

			foreach (ServerProjectTranslationDocInfo2 document in documents)
			{
				// A null targetLang checks every document; otherwise Equals needs an exact,
				// case-sensitive code match.
				if (targetLang == null || document.TargetLangCode.Equals(targetLang))
				{
					if (!document.IsAssignedToSubvendorInRole(documentAssignmentRole))
					{
						// Roles 1000, 2000 and 3000 check the translator, first reviewer and
						// second reviewer. Any other role value adds no errors, so the method
						// returns an empty list.
						switch (documentAssignmentRole)
						{
							case 1000:
								if (!document.TranslatorId.HasValue)
								{
									errors.Add(new ServerProjectCompletenessError(document.Name, document.TargetLangCode));
								}
								break;
							case 2000:
								if (!document.Reviewer1Id.HasValue)
								{
									errors.Add(new ServerProjectCompletenessError(document.Name, document.TargetLangCode));
								}
								break;
							case 3000:
								if (!document.Reviewer2Id.HasValue)
								{
									errors.Add(new ServerProjectCompletenessError(document.Name, document.TargetLangCode));
								}
								break;
						}

					}
				}
			}

			return errors;
		}
	}
}
