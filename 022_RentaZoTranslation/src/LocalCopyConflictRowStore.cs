using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Translation
{
	/// <summary>
	/// Stores the target rows resolved by the user during conflict resolution.
	/// The target rows are stored in order to stay during future document full reimports,
	/// this way the resolved simple repetitions remain the same instead of reverting back to a usual source repetition.
	///
	/// Rows are stored in a local file in the document's storage directory.
	/// When a row is resolved once, it stays resolved until next conflict resolution.
	/// </summary>
	internal class LocalCopyConflictRowStore
	{
		public const string StorageFileName = "ConflictRowDataStore.dat";
		private readonly string storageFilePath;
		/// <summary>
		/// False when no document directory was given; the store then ignores adds and removes,
		/// returns null for lookups and never saves.
		/// </summary>
		private readonly bool valid;

		public bool Dirty { get; private set; }

		private readonly Dictionary<Guid, TranslationRow> _rows = new Dictionary<Guid, TranslationRow>();

		/// <summary>
		/// Loads existing rows eagerly; a truncated or corrupt file throws from the constructor.
		/// </summary>
		public LocalCopyConflictRowStore(string documentDir)
		{
			if (!string.IsNullOrEmpty(documentDir))
			{
				valid           = true;
				storageFilePath = Path.Combine(documentDir, StorageFileName);
				if (File.Exists(storageFilePath))
				{
					using (var fs = new FileStream(storageFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						var bufferWithStream = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Read);
						var rowCount = bufferWithStream.ReadCompactNumber();
						for (int i = 0; i < rowCount; i++)
						{
							// Ensure to read the rows in the very same order as they were written out
							Guid rowId = bufferWithStream.ReadGUID();
							TranslationRow ri = new TranslationRowImpl(bufferWithStream);
							// A duplicate row id in the file makes Dictionary.Add throw.
							_rows.Add(rowId, ri);
						}
					}
				}
			}
			else
			{
				valid = false;
			}
		}

		public TranslationRow this[Guid rowGuid]
		{
			get
			{
				if (!valid)
					return null;

				if (_rows.TryGetValue(rowGuid, out var row))
					return row;

				return null;
			}
		}

		public void Remove(Guid rowGuid)
		{
			if (!valid)
				return;

			if (_rows.Remove(rowGuid))
				Dirty = true;
		}

		/// <summary>
		/// A null row throws even when the store is not valid.
		/// </summary>
		public void Add(Guid rowGuid, TranslationRow value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));

			if (!valid)
				return;

			// Overwrites an existing row with the same id instead of throwing.
			_rows[rowGuid] = value;
			Dirty          = true;
		}

		public void Save()
		{
			// A store that was only loaded is never rewritten.
			if (!Dirty)
				return;

			if (!valid) return;
			// An empty store deletes its file rather than writing a count of zero, so the next
			// load finds no file.
			if (_rows.Count == 0)
			{
				// Delete the row store if it is empty
				if (File.Exists(storageFilePath))
					IOHelper.DeleteFileRetry(storageFilePath);
			}
			else
			{
				IOHelper.EnsureDirExistsForFile(storageFilePath);
				// Store the rows: count, then each row id followed by its row content
				using (var fs = new FileStream(storageFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					var bufferWithStream = new ByteBufferWithStream(fs, ByteBufferWithStream.Mode.Write);
					bufferWithStream.WriteCompactNumber(_rows.Count);
					foreach (var kvp in _rows)
					{
						bufferWithStream.WriteGUID(kvp.Key);
						kvp.Value.CompactSave(bufferWithStream);
					}
				}
			}

			Dirty = false;
		}
	}
}
