/*
 * Wraps a live LQAErrorContainer and exposes only reading: count, enumeration, lookup by ID and
 * equality. All of these are forwarded to the wrapped instance, so changes made through the
 * container show up here at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.CoreStructures
{
	public class ReadOnlyLQAErrorContainer : IEnumerable<LQAErrorInfo>, IEnumerable
	{
		private readonly LQAErrorContainer container;

		public ReadOnlyLQAErrorContainer(LQAErrorContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
			this.container = container;
		}

		public int Count
		{
			get
			{
				return container.Count;
			}
		}

		public IEnumerator<LQAErrorInfo> GetEnumerator()
		{
			return container.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return container.GetEnumerator();
		}

		/// <summary>
		/// Uses the container's order-independent comparison of errors by ID.
		/// </summary>
		public bool Equals(ReadOnlyLQAErrorContainer other)
		{
			return container.Equals(other.container);
		}

		public LQAErrorInfo this[Guid errorID]
		{
			get
			{
				return container[errorID];
			}
		}
	}
}
