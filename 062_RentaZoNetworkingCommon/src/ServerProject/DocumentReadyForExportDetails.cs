/*
 * Lists the documents or divisions ready for export as alert type 3. The fingerprint source is
 * always empty, so only the details hash tells such alerts apart. The compact form is the helper's
 * flags followed by the document array.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
	public class DocumentReadyForExportDetails : AlertDetailsBase
	{
		private readonly List<DocumentOrDivisionAlertSourceInfo> documents;

		public DocumentReadyForExportDetails(List<DocumentOrDivisionAlertSourceInfo> documents)
		{
			this.documents = documents;
		}

		public List<DocumentOrDivisionAlertSourceInfo> Documents
		{
			get { return documents; }
		}

		public override byte AlertType { get { return 3; } }

		public override byte[] GetFingerprintSource()
		{
			return new byte[0];
		}

		public override byte[] GetDetailsHashSource()
		{
			// Guids are sorted first, so list order does not change the bytes. Three documents
			// give 48 bytes, an empty list gives an empty array, and duplicates are kept.
			byte[] source = new byte[documents.Count * 16];
			int index = 0;
			foreach (Guid guid in documents.Select(d => d.DocumentOrDivisionGuid).OrderBy(g => g))
			{
				guid.ToByteArray().CopyTo(source, index);
				index += 16;
			}

			return source;
		}

		public override void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
			s.SaveFlags();

			buf.CompactSaveArray(documents, false);
		}

		public DocumentReadyForExportDetails(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf);

			documents = buf.CreateAndCompactLoadArray(false, b => new DocumentOrDivisionAlertSourceInfo(b)).ToList();

			if (s.GetSkipBytes()) s.SkipToEndOfSkipRegion();
		}
	}
}
