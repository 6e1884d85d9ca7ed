/*
 * Marker attribute with no data, allowed at most once per class and inherited by subclasses.
 */
using System;

namespace RentaZo.Common.Job
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public sealed class JobResultTypeAttribute : Attribute
	{
		public JobResultTypeAttribute()
		{

		}
	}
}
