/*
 * Plain field bag carrying one checkout or package-download request from the project view model to
 * the checkout delegate.
 */
using RentaZo.Project.LogicAndData;
using System;

namespace RentaZo.Project
{
	public class ServerProjectCheckoutParams
	{
		public Guid ProjectGuid;
		public string ProjectName;
		public string ProjectPath;
		public LocalCopyCreator Creator;
		public string UserName;
		public bool CheckOutAsPackage;
		public bool ReadOnlyCheckOut = false;
	}
}
