/*
 * Wraps a translation document in document info under a newly generated Guid, taking its name and
 * its view row count as the total segment count.
 */
using System;

using RentaZo.Common;
using RentaZo.TranslationMemory;

namespace RentaZo.Translation {
	public class TranslationDinamicViewInfo : DocumentInfo {
		/// <summary>
		/// 
		/// </summary>
		/// <param name="dynamicViewDoc"></param>
		public TranslationDinamicViewInfo(TranslationDocument dynamicViewDoc)
			: base(Guid.NewGuid()) {
			this.Document = dynamicViewDoc;
			this.Name = dynamicViewDoc.Name;

            this.AllSegmentCount = dynamicViewDoc.ViewRowCount;
		}
	}
}
