using System;
using System.Text;
using System.Collections;
using System.Xml;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.INX
{
	/// <summary>
	/// Moves tables that were taken out of the text back in at their TblLocation markers.
	/// </summary>
	class TableDeLinearizer
	{
	    private readonly IFileSystem fileSystem;
	    
	    private Hashtable tables;
		private String filepath;
		
		public TableDeLinearizer(String filepath)
		{
		    fileSystem = RentaZo.DocConverterFramework.Sdk.DocConverterFileSystem.Default;
		    tables = new Hashtable();
			this.filepath = filepath;
		}

		public void DeLinearizeTables()
		{
			// Each pass puts back only the outermost tables found; an inserted table may hold more
			// TblLocation markers, so it repeats until a pass finds nothing.
			while (DeLinearizeTopLevelTables())
				; //do nothing, we only put tables away as long as we have top level tables
		}

		private bool DeLinearizeTopLevelTables()
		{
			// Each pass starts with an empty table store.
			this.tables.Clear();

			using (var writingStreamReader = fileSystem.File.OpenRead(filepath))
			using (XmlTextReader write = new XmlTextReader(writingStreamReader))
			{
				write.XmlResolver = null;
				MemoryStream mstrm = new MemoryStream();

				FillTables(write, new StreamWriter(mstrm));
				write.Close();
				mstrm.Position = 0;

				MemoryStream delinearized = new MemoryStream();
				bool tableInline = ReplaceTblLocationWithData(new XmlTextReader(mstrm), new StreamWriter(delinearized));

				delinearized.Position = 0;

				// Writes over the file in place; the result is buffered in memory first because
				// the source was read from the same path.
				using (var writingFile = fileSystem.File.Create(filepath))
				{
					StreamWriter pipe = new StreamWriter(writingFile);
					pipe.Write(new StreamReader(delinearized).ReadToEnd());
					pipe.Close();
				}

				mstrm.Close();
				delinearized.Close();

				return tableInline;
			}
		}

		private bool ReplaceTblLocationWithData(XmlTextReader orig, StreamWriter linearized)
		{
			int tableCounter = 0;

			while (!orig.EOF)
			{
				InxCommon.WriteContentBeforeTagToStream(orig, linearized, "TblLocation", "", true, true);

				if (!orig.EOF)
				{
					orig.MoveToAttribute("Self");
					bool found = false;
					foreach (DictionaryEntry table in tables)
					{
						if (table.Key.ToString().CompareTo(orig.Value) == 0)
						{
							found = true;
							break;
						}
					}

					// Markers without a matching table are written back unchanged so a later pass
					// can still find them.
					if (found)
					{
						linearized.Write((String) tables[orig.Value]);
						tableCounter++;
					}
					else
					{
						linearized.Write("<TblLocation Self=\"" + orig.Value + "\"/>");
					}

				}
			}

			linearized.Flush();
			// True when at least one table was put back, which tells the caller to run another
			// pass.
			return (tableCounter > 0);
		}

		//only fills the outermost level, the other tables will be filled if we call it several times
		private void FillTables(XmlTextReader orig, StreamWriter extracted)
		{
			StringBuilder tablestr = new StringBuilder();
			string selfid = "";

			while (!orig.EOF)
			{
				InxCommon.WriteContentBeforeTagToStream(orig, extracted, "table", "", true, true);

				if (!orig.EOF)
				{
					//create a Hashtable entry for every new table, and save its content there
					//save all open table tags, possibly with information about the tos
					//if you have written a </table end tag in the content, it is the end of the handled table 
					//and you can go on with the outer element, and you should insert a tblLocation element there

					orig.MoveToAttribute("id");
					selfid = orig.Value;
					orig.Read();

					tablestr = new StringBuilder();

					//write aid tag for further regeneration
					extracted.Write("<?aid Self=\"rc_" + selfid + "\"?>");

					CopyWholeTableToStringBuilder(orig, tablestr);
					tables.Add(selfid, tablestr.ToString());
				}
			}
			extracted.Flush();
		}

		private void CopyWholeTableToStringBuilder(XmlTextReader orig, StringBuilder tblval)
		{
			//count the open elements
			int opencount = 1;

			//read as long as there are no more open tables
			while (opencount > 0)
			{
				//copy the content till the next element to the extractedstream
				InxCommon.WriteContentBeforeTagToStringBuilder(orig, tblval, "table", "table", false, true);
				// A nested table opens one more level; an end tag closes one, and at zero the
				// whole table has been copied.
				if (orig.NodeType == XmlNodeType.Element)
				{
					//increment the open tags counter
					opencount++;
					//write the open element
					InxCommon.WriteOpenTagToStringBuilder(orig, tblval, "table", orig.AttributeCount,
						orig.IsEmptyElement);
					//don't read to the next node, it is already positioned in the next element
				}
				else
				{
					//can't be anything else -> this is the end tag
					opencount--;
					//put the current position behind the endelement
					orig.Read();
				}
			}

			//cut off the ending table tag
			tblval = tblval.Remove(tblval.Length - 8, 8);
		}

		private String GetAttributeValue(String tag, String attname)
		{
			if (tag.IndexOf(attname) < 0)
				return null;
			int begin = tag.IndexOf('"', tag.IndexOf(attname));
			if (begin < 0)
				return "";
			String attvalue = tag.Substring(begin + 1, tag.IndexOf('"', begin + 1) - begin - 1);

			return attvalue;
		}
	}
}
