/*
 * Basic project identity: identifier, name, source language and the target language codes.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public record ProjectBasicInfo(
		Guid ProjectGuid,
		string ProjectName,
		string SourceLangCode,
		IReadOnlyCollection<string> TargetLangCodes);
}
