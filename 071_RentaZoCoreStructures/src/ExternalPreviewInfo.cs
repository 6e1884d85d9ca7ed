/*
 * Holds two maps, string document data and preview IDs keyed by integer labels, and writes and
 * reads them in a compact binary form. The setters turn null into an empty dictionary, so both
 * properties are never null after construction. CompactSave writes a flag header saying which maps
 * follow, then each map that is present. The ByteBuffer constructor reads the flags and maps in
 * that same order and then skips to the end of the skip region.
 */
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	public class ExternalPreviewInfo : ICompactSerializable
	{
		private IDictionary<string, string> documentData;

		private IDictionary<int, string> previewIdsByStructuralLabels;

		private const int Flag_HasDocumentData = 1;

		private const int Flag_HasPreviewIds = 2;

		public const string WebPreviewBaseUrlPropertyName = "WebPreviewBaseUrl";

		public IDictionary<string, string> DocumentData
		{
			get
			{
				return documentData;
			}
			set
			{
				documentData = value ?? new Dictionary<string, string>();
			}
		}

		public IDictionary<int, string> PreviewIdsByStructuralLabels
		{
			get
			{
				return previewIdsByStructuralLabels;
			}
			set
			{
				previewIdsByStructuralLabels = value ?? new Dictionary<int, string>();
			}
		}

		public ExternalPreviewInfo(IDictionary<string, string> documentData = null, IDictionary<int, string> previewIdsByStructuralLabels = null)
		{
			DocumentData = documentData ?? new Dictionary<string, string>();
			PreviewIdsByStructuralLabels = previewIdsByStructuralLabels ?? new Dictionary<int, string>();
		}

		/// <summary>
		/// Looks only at the preview IDs, not the document data. It is true when there are no
		/// entries or every value is null or empty; for example, {3: ""} counts as empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (PreviewIdsByStructuralLabels.Any())
				{
					return PreviewIdsByStructuralLabels.Values.All((string v) => string.IsNullOrEmpty(v));
				}
				return true;
			}
		}

		public bool HasAnyDocumentData
		{
			get
			{
				return DocumentData.Any();
			}
		}

		public bool HasDocumentDataKey(string key)
		{
			if (DocumentData.ContainsKey(key))
			{
				// A key whose value is null counts as absent.
				return DocumentData[key] != null;
			}
			return false;
		}

		/// <summary>
		/// Always stores the ID. Returns true only when an existing, different ID was overwritten;
		/// a new key or the same value returns false.
		/// </summary>
		public bool AddExternalPreviewId(int segmentPartId, string previewId)
		{
			bool result = PreviewIdsByStructuralLabels.ContainsKey(segmentPartId) && PreviewIdsByStructuralLabels[segmentPartId] != previewId;
			PreviewIdsByStructuralLabels[segmentPartId] = previewId;
			return result;
		}

		public string GetExternalPreviewId(int segmentPartId)
		{
			if (!PreviewIdsByStructuralLabels.ContainsKey(segmentPartId))
			{
				return null;
			}
			return PreviewIdsByStructuralLabels[segmentPartId];
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			compactSerializationHelper.SetFlag_Bool(HasAnyDocumentData, 1);
			// The flag follows IsEmpty, so a map holding only empty IDs is not written and loads
			// back as an empty dictionary.
			compactSerializationHelper.SetFlag_Bool(!IsEmpty, 2);
			compactSerializationHelper.SaveFlags();
			if (HasAnyDocumentData)
			{
				buf.CompactSaveDictionary(documentData, delegate(string val, ByteBuffer b)
				{
					b.WriteString(val);
				}, delegate(string val, ByteBuffer b)
				{
					b.WriteString(val);
				});
			}
			if (!IsEmpty)
			{
				buf.CompactSaveDictionary(PreviewIdsByStructuralLabels, delegate(int val, ByteBuffer b)
				{
					b.WriteCompactNumber(val);
				}, delegate(string val, ByteBuffer b)
				{
					b.WriteString(val);
				});
			}
		}

		public ExternalPreviewInfo(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			// Flag numbers and read order must match CompactSave, or the two maps' bytes are
			// misread.
			if (compactSerializationHelper.IsFlagSet(1))
			{
				DocumentData = buf.CreateAndCompactLoadDictionary((ByteBuffer b) => b.ReadString(), (ByteBuffer b) => b.ReadString());
			}
			else
			{
				DocumentData = new Dictionary<string, string>();
			}
			if (compactSerializationHelper.IsFlagSet(2))
			{
				PreviewIdsByStructuralLabels = buf.CreateAndCompactLoadDictionary((ByteBuffer b) => b.ReadCompactNumber(), (ByteBuffer b) => b.ReadString());
			}
			else
			{
				PreviewIdsByStructuralLabels = new Dictionary<int, string>();
			}
			compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
		}
	}
}
