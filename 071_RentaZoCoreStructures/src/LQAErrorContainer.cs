/*
 * Holds LQAErrorInfo entries whose ErrorID acts as a unique key. AddError rejects a repeated ID,
 * while ReplaceError, DeleteError and the Guid indexer find entries by linear scan. Equality
 * compares contents regardless of order. The entries are saved and loaded as a compact array, and
 * AsReadOnly wraps this same instance rather than a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	public class LQAErrorContainer : IEnumerable<LQAErrorInfo>, IEnumerable, ICompactSerializable
	{
		private List<LQAErrorInfo> lqaErrors = new List<LQAErrorInfo>();

		public LQAErrorContainer()
		{
		}

		public LQAErrorContainer(ReadOnlyLQAErrorContainer from)
		{
			// Copies the entries into a new list, so adding to or removing from this container
			// leaves the source's list alone.
			lqaErrors = new List<LQAErrorInfo>(from);
		}

		/// <summary>
		/// Order does not matter: counts must match, and each error here needs an entry in other
		/// with the same ID that Equals it. For example, [A, B] equals [B, A].
		/// </summary>
		public bool Equals(LQAErrorContainer other)
		{
			if (lqaErrors.Count != other.lqaErrors.Count)
			{
				return false;
			}
			foreach (LQAErrorInfo lqaError in lqaErrors)
			{
				bool flag = false;
				foreach (LQAErrorInfo lqaError2 in other.lqaErrors)
				{
					if (lqaError2.ErrorID == lqaError.ErrorID)
					{
						flag = lqaError.Equals(lqaError2);
						break;
					}
				}
				if (!flag)
				{
					return false;
				}
			}
			return true;
		}

		public int Count
		{
			get
			{
				return lqaErrors.Count;
			}
		}

		public void Clear()
		{
			lqaErrors.Clear();
		}

		public void AddError(LQAErrorInfo newError)
		{
			for (int i = 0; i < lqaErrors.Count; i++)
			{
				if (lqaErrors[i].ErrorID == newError.ErrorID)
				{
					throw new ArgumentException("An LQA error with the same GUID already exists.");
				}
			}
			lqaErrors.Add(newError);
		}

		public void ReplaceError(LQAErrorInfo changedError)
		{
			for (int i = 0; i < lqaErrors.Count; i++)
			{
				if (lqaErrors[i].ErrorID == changedError.ErrorID)
				{
					// An equal entry is left in place; only a differing one is swapped.
					if (!lqaErrors[i].Equals(changedError))
					{
						lqaErrors[i] = changedError;
					}
					return;
				}
			}
			// Unlike DeleteError, which returns false, a missing ID here throws.
			throw new ArgumentException("No LQA error exists with the provided GUID.");
		}

		public bool DeleteError(Guid errorID)
		{
			for (int i = 0; i < lqaErrors.Count; i++)
			{
				if (lqaErrors[i].ErrorID == errorID)
				{
					lqaErrors.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		public LQAErrorInfo this[Guid errorID]
		{
			get
			{
				for (int i = 0; i < lqaErrors.Count; i++)
				{
					if (lqaErrors[i].ErrorID == errorID)
					{
						return lqaErrors[i];
					}
				}
				// An unknown ID gives null rather than an exception.
				return null;
			}
		}

		public IEnumerator<LQAErrorInfo> GetEnumerator()
		{
			return lqaErrors.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return lqaErrors.GetEnumerator();
		}

		public ReadOnlyLQAErrorContainer AsReadOnly()
		{
			return new ReadOnlyLQAErrorContainer(this);
		}

		public LQAErrorContainer(ByteBuffer buf)
		{
			lqaErrors = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new LQAErrorInfo(b)).ToList();
		}

		public void CompactSave(ByteBuffer buf)
		{
			buf.CompactSaveArray(lqaErrors, false);
		}
	}
}
