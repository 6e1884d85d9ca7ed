/*
 * Collects warnings raised during an import, each made of a code and its arguments. Every warning
 * is counted by code, but only the first 1000 are kept for enumeration, so the counts stay exact
 * after recording stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common {
	public class TBImportWarning {

		public readonly string Code;
		public readonly string[] Arguments;

		public TBImportWarning( string code, params string[] arguments ) {
			Code = code;
			// A null arguments array becomes an empty array.
			Arguments = arguments ?? new string[0];
		}

	}

	public class TBImportWarnings : IEnumerable<TBImportWarning> {

		public const int MaxRecordedWarnings = 1000;

		private readonly List<TBImportWarning> recordedWarnings = new List<TBImportWarning>();
		private readonly Dictionary<string,int> countsByCode = new Dictionary<string,int>();

		public IReadOnlyDictionary<string,int> CountsByCode { get { return countsByCode; } }

		public void Add( TBImportWarning warning ) {
			int count;
			// For a new code, TryGetValue leaves count at 0, so its first warning stores 1.
			countsByCode.TryGetValue( warning.Code, out count );
			countsByCode[warning.Code] = count + 1;

			if ( recordedWarnings.Count < MaxRecordedWarnings ) {
				recordedWarnings.Add( warning );
			}
		}

		/// <summary>
		/// Enumerates only the recorded warnings, never more than MaxRecordedWarnings.
		/// </summary>
		public IEnumerator<TBImportWarning> GetEnumerator() { return recordedWarnings.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
