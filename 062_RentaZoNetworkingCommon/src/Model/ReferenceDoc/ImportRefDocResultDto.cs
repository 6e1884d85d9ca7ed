/*
 * Returns how many imports succeeded in a reference document import work unit.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.ReferenceDoc
{
	[ProtoContract()]
	public class ImportRefDocResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public int NumberOfSuccessfulImports { get; set; }
	}
}
