/*
 * Parameter and result types for delivery and package queries, plus ExceptionInfo, which copies an
 * exception into public fields. Each parameter type stores the values given to its constructor in
 * readonly fields.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebTrans
{
	public class ExceptionInfo
	{
		public string Message;
		public ExceptionInfo InnerException;
		public string Source;
		public string ExceptionType;

		/// <summary>
		/// Required for serialization.
		/// </summary>
		public ExceptionInfo()
		{

		}

		public ExceptionInfo(Exception e)
		{
			Message = e.Message;
			// Each inner exception is copied by recursion, so the whole InnerException chain is
			// kept and ends with null.
			InnerException = e.InnerException == null ? null : new ExceptionInfo(e.InnerException);
			Source = e.Source;
			// ToString on the Type gives the full name with namespace, for example
			// System.InvalidOperationException.
			ExceptionType = e.GetType().ToString();
		}
	}

	[Serializable]
	public class GetDeliveryContentParams
	{
		public readonly int DeliveryId;

		public GetDeliveryContentParams(int deliveryId)
		{
			DeliveryId = deliveryId;
		}
	}

	[Serializable]
	public class GetPackageContentParams
	{
		public readonly Guid PackageId;

		public GetPackageContentParams(Guid packageId)
		{
			PackageId = packageId;
		}
	}

	[Serializable]
	public class GetProjectPackagesParams
	{
		public readonly Guid ProjectId;

		public GetProjectPackagesParams(Guid projectId)
		{
			ProjectId = projectId;
		}
	}

	[Serializable]
	public class GetProjectPackagesResult
	{
		/// <summary>
		/// The list is stored as passed, without a copy.
		/// </summary>
		public readonly List<PackageInfo> Packages;

		public GetProjectPackagesResult(List<PackageInfo> packages)
		{
			Packages = packages;
		}
	}

	[Serializable]
	public class ListPackagesParams
	{
		public readonly PackageFilter Filter;
		/// <summary>
		/// If the serialized data lacks this field, it deserializes as false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public readonly bool CheckIfUserHasOnlineTasks;

		public ListPackagesParams(PackageFilter filter, bool checkIfUserHasOnlineTasks)
		{
			Filter = filter;
			CheckIfUserHasOnlineTasks = checkIfUserHasOnlineTasks;
		}
	}

	[Serializable]
	public class PackageFilter
	{
		public readonly DateTime? DeliveryDate;

		public PackageFilter(DateTime? deliveryDate)
		{
			DeliveryDate = deliveryDate;
		}
	}
}
