using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Utils;

namespace RentaZo.CoreStructures.DocElements
{
	/// <summary>
	/// This class holds embedded segment matches for a whole document.
	/// 
	/// The matches of the document rows are stored in a storage file in the document skeleton
	/// directory, named EmbeddedMatchStore.dat. A much smaller catalog file is created next to it,
	/// named EmbeddedMatchCatalog.dat, which holds the position of each row's matches in the
	/// storage file. This way only the catalog has to be loaded, and the matches of a row are read
	/// from the storage file when they are needed.
	/// </summary>
	public class EmbeddedSegmentMatchStore
	{
		public const string CatalogFileName = "EmbeddedMatchCatalog.dat";
		public const string StorageFileName = "EmbeddedMatchStore.dat";
		private readonly Dictionary<Guid, long> positionCatalog = new Dictionary<Guid, long>();
		private readonly string storageFilePath;
		private readonly bool valid;

		public EmbeddedSegmentMatchStore(string documentSkeletonDir)
		{
			if (documentSkeletonDir != null)
			{
				storageFilePath = Path.Combine(documentSkeletonDir, StorageFileName);
				var catalogFilePath = Path.Combine(documentSkeletonDir, CatalogFileName);
				if (File.Exists(catalogFilePath))
				{
					// The store counts as valid when the catalog file exists, even if the catalog
					// holds no rows.
					valid = true;
					using (var catalogFileStream = new FileStream(catalogFilePath,
						FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						var byteBuffer = new ByteBufferWithStream(catalogFileStream, ByteBufferWithStream.Mode.Read);
						var pairs = byteBuffer.CreateAndCompactLoadArray(false,
						(ByteBuffer o)=> new KeyValuePair<Guid, long>(o.ReadGUID(), o.ReadLong()));
						foreach (KeyValuePair<Guid, long> pair in pairs)
						{
							positionCatalog.Add(pair.Key, pair.Value);
						}
					}
				}
			}
		}

		private static readonly IEnumerable<EmbeddedSegmentMatch> NoMatchResult = new EmbeddedSegmentMatch[0];

		/// <summary>
		/// Gets the embedded matches for a given row id. If there are no matches, we return an empty
		/// IEnumerable instance, never null.
		/// </summary>
		public IEnumerable<EmbeddedSegmentMatch> GetMatchesForRow(Guid rowId)
		{
			long embeddedMatchFilePosition;
			// An invalid store, from a null directory or a missing catalog, and a row that was
			// never added both give the shared empty result, so no storage file is opened.
			if (!valid || !positionCatalog.TryGetValue(rowId, out embeddedMatchFilePosition))
			{
				return NoMatchResult;
			}

			using (var embeddedMatchFileStream = new FileStream(storageFilePath,
				FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// The catalog position points at the row's match count, which is where Add started
				// writing for that row.
				embeddedMatchFileStream.Seek(embeddedMatchFilePosition, SeekOrigin.Begin);
				var byteBuffer = new ByteBufferWithStream(embeddedMatchFileStream, ByteBufferWithStream.Mode.Read);

				var result = new List<EmbeddedSegmentMatch>();
				var embeddedMatchCount = byteBuffer.ReadCompactNumber();
				for (int embeddedMatchLoopCount = 0; embeddedMatchLoopCount < embeddedMatchCount;
					embeddedMatchLoopCount++)
				{
					// Type codes 0, 1 and 2 must stay in step with the codes written in
					// BuildSession.Add.
					var embeddedMatchTypeCode = byteBuffer.ReadByte();
					// The length is always written before the payload, so a reader can step over
					// type codes it does not know.
					var embeddedMatchSerializedLength = byteBuffer.ReadCompactNumber();
					if (embeddedMatchTypeCode == 0)
					{
						result.Add(new EmbeddedFuzzyExactMatch(byteBuffer));
					}
					else if (embeddedMatchTypeCode == 1)
					{
						result.Add(new EmbeddedMTMatch(byteBuffer));
					}
					else if (embeddedMatchTypeCode == 2)
					{
						result.Add(new EmbeddedTerminologyMatch(byteBuffer));
					}
					else
					{
						 // If we don't know a match type code, then we just skip the match.
						embeddedMatchFileStream.Seek(embeddedMatchFileStream.Position +
                        	embeddedMatchSerializedLength, SeekOrigin.Begin);
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Writes the storage file while rows are added, then writes the catalog on Dispose. A
		/// second Add for the same row with matches throws.
		/// </summary>
		public class BuildSession: IDisposable
		{
			private readonly FileSystemStream storeFileStream;
			private readonly ByteBufferWithStream storeByteBuffer;
			private readonly string documentSkeletonDir;
			private Dictionary<Guid,long> positionCatalog = new Dictionary<Guid, long>();

			public BuildSession(string documentSkeletonDir)
			{
				this.documentSkeletonDir = documentSkeletonDir;
				IOHelper.EnsureDirExists(this.documentSkeletonDir);
				storeFileStream = BridarixUtilsFileSystem.Default.FileStream.New(Path.Combine(documentSkeletonDir, StorageFileName),
					FileMode.Create, FileAccess.Write, FileShare.None);
				storeByteBuffer = new ByteBufferWithStream(storeFileStream, ByteBufferWithStream.Mode.Write);
			}
			
			public void Add(Guid rowId, IEnumerable<EmbeddedSegmentMatch> matches)
			{
				if (matches == null) throw new ArgumentNullException("matches");
				// A row with no matches gets no catalog entry, and GetMatchesForRow returns the
				// empty result for it.
				if (matches.Any())
				{
					if (positionCatalog.ContainsKey(rowId))
					{
						throw new InvalidOperationException("Matches for the row have already been added.");
					}
					// The position is taken before the count is written, so it marks the start of
					// the row's block.
					positionCatalog.Add(rowId, storeFileStream.Position);
					// Each match is first saved into this buffer so its byte length is known
					// before its payload is written to the store.
					var serializationBuffer = new ByteBuffer(84975);
					storeByteBuffer.WriteCompactNumber(matches.Count());
					foreach (EmbeddedSegmentMatch match in matches)
					{
						serializationBuffer.Reset();
						match.CompactSave(serializationBuffer);
						if (match is EmbeddedFuzzyExactMatch)
						{
							storeByteBuffer.WriteByte(0);
						}
						else if (match is EmbeddedMTMatch)
						{
							storeByteBuffer.WriteByte(1);
						}
						else if (match is EmbeddedTerminologyMatch)
						{
							storeByteBuffer.WriteByte(2);
						}
						// The length comes from the buffer position after the save, for example
						// 120 bytes, and it is written ahead of those 120 bytes.
						storeByteBuffer.WriteCompactNumber(serializationBuffer.Position);
						storeByteBuffer.Write(serializationBuffer.GetRawBuffer(), 0, serializationBuffer.Position);
					}
				}
			}

			public void Dispose()
			{
				if (storeByteBuffer != null && storeFileStream != null)
				{
					try
					{
						storeByteBuffer.FlushStream();
					}
					finally
					{
						storeFileStream.Dispose();
					}
					// After successful creation of the store file, we can write the catalog file.
					using (var catalogFileStream = BridarixUtilsFileSystem.Default.FileStream.New(Path.Combine(documentSkeletonDir, CatalogFileName),
						FileMode.Create, FileAccess.Write, FileShare.None))
					{
						var catalogByteBuffer = new ByteBufferWithStream(catalogFileStream, ByteBufferWithStream.Mode.Write);
						catalogByteBuffer.CompactSaveArray(positionCatalog.ToList(), false,
							delegate(KeyValuePair<Guid, long> pair, ByteBuffer o)
							{
								o.WriteGUID(pair.Key);
								o.WriteLong(pair.Value);
							});
						catalogByteBuffer.FlushStream();
					}
				}
			}
		}
	}
}
