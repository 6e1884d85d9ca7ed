using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	/// <summary>
	/// The resources a batch operation failed on, by guid and name (209's TBFunctions, 158's
	/// CorpusFunctions, the server managers of 016, 032, 083, 128).
	/// </summary>
	public class BatchOperationResultResources
	{
		public Dictionary<Guid, string> ResourceList { get; set; } = new Dictionary<Guid, string>();
	}
}
