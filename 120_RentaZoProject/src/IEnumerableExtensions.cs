/*
 * Lazily yields a sequence with one extra element added at the end (Append) or at the start
 * (Prepend), leaving the other items in order.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project
{
	public static class IEnumerableExtensions
	{
		public static IEnumerable<T> Append<T>(this IEnumerable<T> source, T element)
		{
			// These are iterators, so this null check runs on the first enumeration, not at the
			// call.
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			foreach (var item in source)
			{
				yield return item;
			}

			yield return element;
		}

		public static IEnumerable<T> Prepend<T>(this IEnumerable<T> tail, T head)
		{
			if (tail == null)
			{
				throw new ArgumentNullException("tail");
			}

			yield return head;
			foreach (var item in tail)
			{
				yield return item;
			}
		}
	}
}
