using System.Collections.Generic;
using RentaZo.Controls.ResFx;

namespace RentaZo.Controls.WPF
{
	/// <summary>
	/// View model of CannotBeExportedErrorView (held by no part; written from its callers): the remote
	/// resources that cannot be exported.
	/// </summary>
	public class CannotBeExportedErrorViewModel
	{
		public List<HeavyResourceRecordInfo> NonExportableResources { get; }

		public CannotBeExportedErrorViewModel(List<HeavyResourceRecordInfo> nonExportableResources)
		{
			NonExportableResources = nonExportableResources;
		}
	}
}
