using System;
using System.Collections.Generic;

namespace RentaZo.Common
{
	/// <summary>
	/// The resources a batch operation is asked to work on (158's CorpusFunctions, the server
	/// managers of 016, 032, 083, 128).
	/// </summary>
	public class BatchOperationInputResources
	{
		public List<Guid> ResourcesGuids { get; set; }
	}
}
