/*
 * Stores per-language stopword lists as an incremental resource. It reads and writes them as
 * tab-separated UTF-8 text, computes and applies change sets, and turns data into byte arrays.
 * Server-side data keeps deleted words as timestamped tombstones, so GetChanges can return every
 * addition and deletion newer than a given copy. ApplyChanges stamps everything it touches with
 * one fresh timestamp. LoadDataContent tells client text from server text by the number of columns
 * on the first usable line.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;
using RentaZo.Common.LightResources.Stopwords.Converters;
using RentaZo.Security.Model.WCF;

namespace RentaZo.Common.LightResources.Stopwords
{
	public class StopwordResourceHandler : IncrementalResourceHandlerBase
	{
		/// <summary>
		/// Registers the resource type named "Stopwords" with incremental sharing and per-language
		/// mode.
		/// </summary>
		public StopwordResourceHandler()
			: base(new ResourceTypeInfo("Stopwords",
				 ResourceSharingMode.Incremental,
				 LanguageMode.Language, null, null, true,
				 ResourceAssociationType.None, ResourceAssociationMultiplicity.NotApplicable,
				 false, false, null, ResourceTypeInfo.DefaultDataVersion, 12))
		{ }

		public override ResourceInfo CreateResourceInfo(params object[] pars)
		{
			return new ResourceInfoWithLang();
		}

		public override object CreateEmptyResourceObject()
		{
			return new StopwordsData();
		}

		public override object CreateDefaultResourceObject(ResourceInfo resInfo)
		{
			return new StopwordsData();
		}

		/// <summary>
		/// Collects items whose timestamp is strictly later than timestampOfOriginal, putting
		/// tombstoned ones in the delete list and live ones in the new list. For example, with an
		/// original of 10:00, a word deleted at 10:05 is reported as removed, and a word added at
		/// exactly 10:00 is not reported.
		/// </summary>
		public override IDataWithTimestamp GetChanges(DateTime timestampOfOriginal, IDataWithTimestamp data)
		{
			IncrementalChangeData<StopwordsDataItem> icd = new IncrementalChangeData<StopwordsDataItem>();
			StopwordsData sd = (StopwordsData)data;
			foreach (StopwordsDataItem stopwordsItem in sd.EasyIterator())
			{
				IIncrementalResourceDataItem item = stopwordsItem;
				if (item.Timestamp > timestampOfOriginal)
				{
					if (item.Deleted)
						icd.RemoveItem(stopwordsItem);
					else
						icd.AddNew(stopwordsItem);
				}
			}
			return icd;
		}

		/// <summary>
		/// Applies deletes before adds, so a word that is deleted and re-added (as Change produces)
		/// ends up present. On the server side, words match case-insensitively and are only flagged
		/// or revived. On the client side, they are physically removed or added after a
		/// case-sensitive lookup.
		/// </summary>
		public override DateTime ApplyChanges(object changeSet, IDataWithTimestamp currentData)
		{
			// This single timestamp goes on every item touched here and is also the return value.
			DateTime now = TimeStampHelper.NewTimeStamp();
			IncrementalChangeData<StopwordsDataItem> ic_sw = (IncrementalChangeData<StopwordsDataItem>)changeSet;
			StopwordsData currentStopwords = (StopwordsData)currentData;

			//remove
			foreach (StopwordsDataItem item in ic_sw.DeleteList)
			{
				// A tombstone is kept so that a later GetChanges can still report the deletion; an
				// item that is already deleted keeps its older timestamp.
				if (currentStopwords.DataIsOnServerSide)
				{
					foreach (StopwordsDataItem dataItem in currentStopwords.EasyIterator())
					{
						if (string.Equals(dataItem.Word, item.Word, StringComparison.InvariantCultureIgnoreCase))
						{
							if (!((IIncrementalResourceDataItem)dataItem).Deleted)
							{
								((IIncrementalResourceDataItem)dataItem).Deleted = true;
								((IIncrementalResourceDataItem)dataItem).Timestamp = now;
							}
							break;
						}
					}
				}
				else
				{
					if (currentStopwords.Contains(item.Word, true))
						currentStopwords.RemoveNoChange(item.Word);
				}
			}

			//add
			foreach (StopwordsDataItem item in ic_sw.NewList)
			{
				if (currentStopwords.DataIsOnServerSide)
				{
					bool found = false;
					foreach (StopwordsDataItem dataItem in currentStopwords.EasyIterator())
					{
						if (string.Equals(dataItem.Word, item.Word, StringComparison.InvariantCultureIgnoreCase))
						{
							found = true;
							// A matching tombstone is revived with the new timestamp. A live match
							// is left as it is, including its flags and timestamp.
							if (((IIncrementalResourceDataItem)dataItem).Deleted)
							{
								((IIncrementalResourceDataItem)dataItem).Timestamp = now;
								((IIncrementalResourceDataItem)dataItem).Deleted = false;
							}
							break;
						}
					}

					if (!found)
					{
						((IIncrementalResourceDataItem)item).Timestamp = now;
						currentStopwords.AddNoChange(item);
					}
				}
				else
				{
					if (!currentStopwords.Contains(item.Word, true))
						currentStopwords.AddNoChange(item);
				}
			}

			return now; //the new server side data timestamp
		}

		public override void SaveDataContent(Stream stream, object data)
		{
			StopwordsData sw = (StopwordsData)data;
			List<StopwordsDataItem> itemsToSave = new List<StopwordsDataItem>(sw.EasyIterator());  //copy out

			// Server data is written oldest first, which lets the loop below skip repeated
			// timestamps.
			if (sw.DataIsOnServerSide)
				itemsToSave.Sort(delegate (StopwordsDataItem x, StopwordsDataItem y) { return ((IIncrementalResourceDataItem)x).Timestamp.CompareTo(((IIncrementalResourceDataItem)y).Timestamp); });

			DateTime lastTimeStamp = TimeStampHelper.MinTimeStamp;

			using (StreamWriter sw_out = new StreamWriter(stream, Encoding.UTF8))
			{
				foreach (StopwordsDataItem item in itemsToSave)
				{
					if (!sw.DataIsOnServerSide)
					{
						// The client format is word<tab>flags, and items flagged as deleted are
						// dropped.
						if (!((IIncrementalResourceDataItem)item).Deleted)
							sw_out.WriteLine("{0}\t{1}", item.Word, item.SerializedValue);
					}
					else
					{
						IIncrementalResourceDataItem inc_item = item;
						// The timestamp column is left empty when it equals the previous line's.
						// For example, ten words from one change set write their timestamp only
						// once, and LoadDataContent fills the gaps from the line before.
						sw_out.WriteLine("{0}\t{1}\t{2}\t{3}",
							lastTimeStamp != inc_item.Timestamp ? TimeStampHelper.ToString(inc_item.Timestamp) : "",
							inc_item.Deleted ? "deleted" : "",
							item.Word, item.SerializedValue);
						lastTimeStamp = ((IIncrementalResourceDataItem)item).Timestamp;
					}
				}
			}
		}

		public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
		{
			StopwordsData data = new StopwordsData();
			using (StreamReader sw_in = new StreamReader(stream, Encoding.UTF8))
			{

				bool notOnServerSide = false;
				bool firstStepDone = false;
				string lineStr;
				// Fallback for a server line with an empty timestamp before any stamped line;
				// after that it tracks the last timestamp read.
				DateTime now = TimeStampHelper.NewTimeStamp();
				StopwordsDataItem item;
				int lineNum = 0;
				while ((lineStr = sw_in.ReadLine()) != null)
				{
					lineNum++;

					if (lineStr.Length == 0)
						continue;

					string[] pieces = lineStr.Split('\t');
					if (pieces.Length < 2)
						continue;

					// The first line with at least two fields fixes the format: exactly two means
					// client data, more means server data, and the container is switched to server
					// mode while still empty.
					if (!firstStepDone)
					{
						notOnServerSide = pieces.Length == 2;
						if (!notOnServerSide)
							data.DataIsOnServerSide = true;
						firstStepDone = true;
					}

					if (notOnServerSide) //"word" <tab> "props"
					{
						item = new StopwordsDataItem(pieces[0]);
						item.SerializedValue = pieces[1];
					}
					else if (pieces.Length > 2) //"TS" <tab> "deleted" <tab> "word" <tab> "props"
					{
						item = new StopwordsDataItem(pieces[2]);

						((IIncrementalResourceDataItem)item).Timestamp = pieces[0].Length == 0 ? now : TimeStampHelper.Parse(pieces[0]);
						now = ((IIncrementalResourceDataItem)item).Timestamp;
						if (pieces[1].Length > 0 && pieces[1].ToLower(System.Globalization.CultureInfo.InvariantCulture) == "deleted")
							((IIncrementalResourceDataItem)item).Deleted = true;
						item.SerializedValue = pieces[3];
					}
					else //"word" <tab> "props"
					{
						item = new StopwordsDataItem(pieces[0]);
						item.SerializedValue = pieces[1];
					}
					data.AddNoChange(item);
				}
			}

			return data;
		}

		/// <summary>
		/// With protobuf, the argument must be an IncrementalChangeData&lt;StopwordsDataItem&gt;
		/// change set converted to its DTO; otherwise the base class serializes it.
		/// </summary>
		public override byte[] Serialize(IDataWithTimestamp objToSerialize, bool useProtobufIfPossible)
		{
			if (useProtobufIfPossible)
				return Serialize(((IncrementalChangeData<StopwordsDataItem>)objToSerialize).ToDto());

			return base.Serialize(objToSerialize, useProtobufIfPossible);
		}

		public override IDataWithTimestamp Deserialize(byte[] bytes, bool useProtobufIfPossible)
		{
			if (useProtobufIfPossible)
				return Deserialize<IncrementalChangeDataDto<StopwordsDataItemDto>>(bytes).ToModel();

			return base.Deserialize(bytes, useProtobufIfPossible);
		}

		/// <summary>
		/// Lists of full StopwordsData go through DTOs and protobuf, unless the binary formatter is
		/// requested. Deserializing needs the same flag.
		/// </summary>
		public override byte[] SerializeList(List<IDataWithTimestamp> objToSerialize, bool useBinaryFormatter)
		{
			if (!useBinaryFormatter)
			{
				return Serialize(objToSerialize.Select(x => ((StopwordsData)x).ToDto()).ToList());
			}
			return SerializationHelper.SerializeToMemory(objToSerialize, CompatibilitySerializationBinder.Instance).ToArray();
		}

		public override List<IDataWithTimestamp> DeserializeList(byte[] bytes, bool useBinaryFormatter)
		{
			if (!useBinaryFormatter)
				return Deserialize<List<StopwordsDataDto>>(bytes).Select(x => ((IDataWithTimestamp)x.ToModel())).ToList();

			using var memoryStream = new MemoryStream(bytes);
			return (List<IDataWithTimestamp>)SerializationHelper.DeserializeFromMemory(memoryStream, CompatibilitySerializationBinder.Instance);
		}

		#region "proto buf helpers"

		byte[] Serialize(object objToSerialize)
		{
			using var memoryStream = new MemoryStream();
			ProtoBuf.Serializer.Serialize(memoryStream, objToSerialize);
			return memoryStream.ToArray();
		}

		T Deserialize<T>(byte[] bytes)
		{
			using var memoryStream = new MemoryStream(bytes);
			return ProtoBuf.Serializer.Deserialize<T>(memoryStream);
		}

		#endregion
	}
}
