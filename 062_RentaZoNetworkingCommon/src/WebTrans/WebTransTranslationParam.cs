/*
 * Three Guids that name a project, a document and a division.
 */
using System;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class WebTransTranslationParam
	{
		public Guid ProjectGuid;
		public Guid DocumentGuid;
		public Guid DivisionGuid;
	}
}
