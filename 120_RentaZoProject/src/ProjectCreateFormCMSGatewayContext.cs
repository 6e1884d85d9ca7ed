/*
 * Holds a connection id, source language code, target language codes and selected translation job
 * ids given to the constructor; only the target language codes can be reassigned afterwards.
 */
using System;

namespace RentaZo.Project
{
	public class ProjectCreateFormCMSGatewayContext
	{
		public Guid ConnectionId { get; private set; }
		public string SourceLangCode { get; private set; }
		public string[] TargetLangCodes { get; set; }
		public int[] SelectedTranslationJobIds { get; private set; }

		public ProjectCreateFormCMSGatewayContext(Guid connectionId, string sourceLangCode,
				string[] targetLangCodes, int[] selectedTranslationJobIds)
		{
			ConnectionId = connectionId;
			SourceLangCode = sourceLangCode;
			TargetLangCodes = targetLangCodes;
			SelectedTranslationJobIds = selectedTranslationJobIds;
		}
	}
}
