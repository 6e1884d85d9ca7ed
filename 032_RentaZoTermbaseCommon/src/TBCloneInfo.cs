/*
 * Immutable pair naming the termbase to clone from and the name for the new copy.
 */
using System;

namespace RentaZo.Termbase.Common
{
	public class TBCloneInfo
	{
		public readonly Guid SourceTBGuid;
		public readonly string TargetTBName;
		
		public TBCloneInfo(Guid sourceTBGuid, string targetTBName)
		{
			SourceTBGuid = sourceTBGuid;
			TargetTBName = targetTBName;
		}
	}
}
