/*
 * Reads translation units from a SQLite database file. InitParserBase collects the language pairs
 * and the unit count, and ParseFile then streams one SdltmEntry per unit row. Each row's columns
 * are cast to .NET types, and four further queries gather its string, numeric, date and picklist
 * attributes. A row that fails any cast or query is dropped rather than ending the read; the
 * instance method counts such drops, while the static overload just skips them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using RentaZo.Common;
using RentaZo.Languages;

namespace RentaZo.Common.ResFx
{
	public abstract class SdltmParserBase
	{
		/// <summary>
		/// Counters kept for derived classes: entryCount is set by InitParserBase, while
		/// currentEntryNumber and skippedEntries are updated as ParseFile runs.
		/// </summary>
		protected string sourceFile;
		protected int entryCount;
		protected int currentEntryNumber;
		protected int skippedEntries;
		protected List<LanguagePair> languagePairs;

		/// <summary>
		/// Joins units to their memory, so only units whose memory row exists are read. The count
		/// query in InitParserBase uses the same join, keeping entryCount in step with the rows
		/// ParseFile visits.
		/// </summary>
		private static string commandText =
			"select tu.id, tu.source_segment,tu.target_segment,tu.change_date,tu.change_user,tu.creation_date,tu.creation_user,tu.source_hash from translation_units tu,translation_memories tm where tu.translation_memory_id = tm.id";

		public SdltmParserBase(string sourceFile)
		{
			this.sourceFile = sourceFile;
			entryCount = 0;
			currentEntryNumber = 0;
			skippedEntries = 0;
			languagePairs = new List<LanguagePair>();
		}

		/// <summary>
		/// Opens its own connection and closes it before returning. ParseFile does not depend on
		/// it, but without this call entryCount stays 0 and languagePairs stays empty.
		/// </summary>
		public void InitParserBase()
		{
			using (SQLiteConnection conn = new SQLiteConnection(String.Format("Data Source=\"{0}\"", sourceFile), true))
			{
				conn.Open();
				using (SQLiteCommand command = new SQLiteCommand(conn))
				{
					// Containing language pairs from first tm would be enough, so better to not even test if a file
					// has multiple language pairs...
					command.CommandText = "select tm.source_language, tm.target_language from translation_memories tm";
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						// Adds one pair per memory row, each code converted to a three-letter ISO
						// code. Every call appends again.
						while (reader.Read())
							languagePairs.Add(new LanguagePair(LanguageData.GetIsoCode3LetterFromLanguageCode(((string) reader["source_language"])), LanguageData.GetIsoCode3LetterFromLanguageCode(((string) reader["target_language"]))));
					}
				}
				using (SQLiteCommand command = new SQLiteCommand(conn))
				{
					command.CommandText = "select Count(*) from translation_units tu,translation_memories tm where tu.translation_memory_id = tm.id";
					entryCount = Convert.ToInt32(command.ExecuteScalar());
				}
			}
		}

		/// <summary>
		/// This is an iterator, so nothing opens until enumeration starts. The connection and
		/// reader stay open until the caller finishes or disposes the enumerator. Enumerating twice
		/// reruns the query and adds to skippedEntries again.
		/// </summary>
		public IEnumerable<SdltmEntry> ParseFile()
		{
			using (SQLiteConnection conn = new SQLiteConnection(String.Format("Data Source=\"{0}\"", sourceFile), true))
			{
				conn.Open();
				using (SQLiteCommand command = new SQLiteCommand(conn))
				{
					command.CommandText = commandText;
					using (SQLiteCommand attributeQueries = new SQLiteCommand(conn))
					{
						using (SQLiteDataReader reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								// Taken from the reader's StepCount, so it follows how many rows
								// have been read, including rows that get skipped.
								currentEntryNumber = reader.StepCount;

								SdltmEntry entry = null;

								try
								{
									// Any exception from a cast or an attribute query lands here.
									// The row is counted and the loop moves on, so one bad unit
									// does not stop the import. For example, with 10 rows of which
									// 2 have a NULL change_user, 8 entries are yielded and
									// skippedEntries becomes 2.
									entry = readSdltmEntry(reader, conn);
								}
								catch
								{
									skippedEntries++;
									continue;
								}
								if (entry != null)
									yield return entry;
							}
						}
					}
				}
			}
		}

		// Note: this is static because it doesn't need all the private fields of this class
		public static IEnumerable<SdltmEntry> ParseFile(string sourceFile)
		{
			// Same loop as the instance ParseFile, but it updates no counters, so skipped rows
			// leave no trace.
			using (SQLiteConnection conn = new SQLiteConnection(String.Format("Data Source=\"{0}\"", sourceFile), true))
			{
				conn.Open();
				using (SQLiteCommand command = new SQLiteCommand(conn))
				{
					command.CommandText = commandText;
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							SdltmEntry entry = null;

							try
							{
								entry = readSdltmEntry(reader, conn);
							}
							catch
							{
								continue;
							}
							if (entry != null)
								yield return entry;
						}
					}
				}
			}
		}

		/// <summary>
		/// Each hard cast throws when a column holds NULL (DBNull) or a value of another type. That
		/// exception is how the callers come to skip unsuitable rows.
		/// </summary>
		private static SdltmEntry readSdltmEntry(SQLiteDataReader reader, SQLiteConnection conn)
		{
			// Perform data conversions
			// Skip rows containing data that are not of the right type
			SdltmEntry entry = null;

			DateTime chDate = (DateTime) reader["change_date"];
			string chUser = (string) reader["change_user"];
			DateTime crDate = (DateTime) reader["creation_date"];
			string crUser = (string) reader["creation_user"];
			long hash = (long) reader["source_hash"];
			long id = (long) reader["id"];
			string source = (string) reader["source_segment"];
			string target = (string) reader["target_segment"];

			var stringAttributes = new Dictionary<string, List<string>>();
			var numericAttributes = new Dictionary<string, int>();
			var dateAttributes = new Dictionary<string, DateTime>();
			var picklistAttributes = new Dictionary<string, List<string>>();

			readAttributes(conn, id, stringAttributes, numericAttributes, dateAttributes, picklistAttributes);

			entry = new SdltmEntry(chDate, chUser, crDate, crUser, hash, source, target, stringAttributes, numericAttributes, dateAttributes, picklistAttributes);
			return entry;
		}

		private static void readAttributes(SQLiteConnection conn, long id, Dictionary<string, List<string>> stringAttributes,
												 Dictionary<string, int> numericAttributes, Dictionary<string, DateTime> dateAttributes,
												 Dictionary<string, List<string>> picklistAttributes)
		{
			// The @tuid parameter is added once and stays on the command while CommandText
			// changes, so all four queries filter by the same unit id.
			using (SQLiteCommand attributeQueries = new SQLiteCommand(conn))
			{
				attributeQueries.CommandText = "select string_attributes.value, attributes.name from string_attributes, attributes where attributes.id=string_attributes.attribute_id and string_attributes.translation_unit_id = @tuid";
				attributeQueries.Parameters.Add(new SQLiteParameter("@tuid", System.Data.DbType.Int64) { Value = id });
				using (SQLiteDataReader attr = attributeQueries.ExecuteReader())
				{
					while (attr.Read())
					{
						// Names may repeat, so values are grouped per name. For example, two rows
						// named Client give one key holding two values.
						if (!stringAttributes.ContainsKey(attr.GetString(1)))
							stringAttributes.Add(attr.GetString(1), new List<string>());
						stringAttributes[attr.GetString(1)].Add(attr.GetString(0));
					}
				}
				attributeQueries.CommandText = "select numeric_attributes.value, attributes.name from numeric_attributes, attributes where attributes.id=numeric_attributes.attribute_id and numeric_attributes.translation_unit_id = @tuid";
				using (SQLiteDataReader attr = attributeQueries.ExecuteReader())
				{
					while (attr.Read())
					{
						// Dictionary.Add throws on a repeated attribute name, and the exception
						// propagates so the whole unit is skipped.
						numericAttributes.Add(attr.GetString(1), (int)attr.GetInt32(0));
					}
				}

				attributeQueries.CommandText = "select date_attributes.value, attributes.name from date_attributes, attributes where attributes.id=date_attributes.attribute_id and date_attributes.translation_unit_id = @tuid";
				using (SQLiteDataReader attr = attributeQueries.ExecuteReader())
				{
					while (attr.Read())
					{
						dateAttributes.Add(attr.GetString(1), attr.GetDateTime(0));
					}
				}
				// Joins through picklist_attributes, because that table, not picklist_values, ties
				// a unit to its chosen values.
				attributeQueries.CommandText = "select picklist_values.value, attributes.name from picklist_values, attributes, picklist_attributes where attributes.id=picklist_values.attribute_id and picklist_values.id=picklist_attributes.picklist_value_id and picklist_attributes.translation_unit_id = @tuid";
				using (SQLiteDataReader attr = attributeQueries.ExecuteReader())
				{
					while (attr.Read())
					{
						if (!picklistAttributes.ContainsKey(attr.GetString(1)))
							picklistAttributes.Add(attr.GetString(1), new List<string>());
						picklistAttributes[attr.GetString(1)].Add(attr.GetString(0));
					}
				}
			}
		}
	}

	/// <summary>
	/// The fields are readonly, but the attribute dictionaries are stored as given, so their
	/// contents can still change through these fields.
	/// </summary>
	public class SdltmEntry
	{
		public readonly DateTime ChangeDate;
		public readonly string ChangeUser;
		public readonly DateTime CreateDate;
		public readonly string CreateUser;
		public readonly long Hash;
		public readonly string Source;
		public readonly string Target;

		public readonly Dictionary<String, List<String>> StringAttributes;
		public readonly Dictionary<String, int> NumericAttributes;
		public readonly Dictionary<String, DateTime> DateAttributes;
		public readonly Dictionary<String, List<String>> PicklistAttributes;

		public SdltmEntry(DateTime changeDate, string changeUser, DateTime createDate, string createUser, long hash, string source,
						  string target, Dictionary<String, List<String>> stringAttributes, Dictionary<String, int> numericAttributes, Dictionary<String, DateTime> dateAttributes, Dictionary<String, List<String>> picklistAttributes)
		{
			ChangeDate = changeDate;
			ChangeUser = changeUser;
			CreateDate = createDate;
			CreateUser = createUser;
			Hash = hash;
			Source = source;
			Target = target;
			StringAttributes = stringAttributes;
			NumericAttributes = numericAttributes;
			DateAttributes = dateAttributes;
			PicklistAttributes = picklistAttributes;
		}
	}
}
