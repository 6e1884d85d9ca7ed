using System;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.DocConverters.INX
{
	/// <summary>
	/// Takes each table out of NonTextData, one nesting level per pass, and puts it back as a table
	/// element.
	/// </summary>
	class TableLinearizer
	{
		private Hashtable tables;
		private MemoryStream input;
		private MemoryStream output;

		public TableLinearizer(MemoryStream input)
		{
		    tables = new Hashtable();
            this.input = input;
			output = new MemoryStream();
		}

		public void LinearizeTables(InxProgressManager pm)
		{
			pm.MaxProgressForSession = 1;

			// Pass i handles tables at depth i and keeps going while a pass still finds tables.
			for (int i=0; LinearizeTables(i); i++)
			{
			}
			input.Position = 0;
			pm.SessionProgress = 1;

		}

		private bool LinearizeTables(int iterCtr)
		{
			this.tables.Clear();

			// Reads from input and writes to output, then copies back into input, so both streams
			// are reused on every pass.
			XmlTextReader orig = new XmlTextReader(input);
			FillTables(iterCtr, orig, new StreamWriter(output));
			output.SetLength(output.Position);

			input.Position = 0;
			output.Position = 0;

			bool tableInline = ReplaceTblReferencesWithData(new XmlTextReader(output), new StreamWriter(input));
			input.SetLength(input.Position);

			output.Position = 0;
			input.Position = 0;

			return tableInline;
		}

		private bool ReplaceTblReferencesWithData(XmlTextReader orig, StreamWriter linearized)
		{
			//wait for every tblindicator element, search it in the hashtable, and replace it with the tabledata
			int tableCounter = 0;
			List<String> tableList = new List<string>();

			while (!orig.EOF)
			{
				InxCommon.WriteContentBeforeTagToStream(orig, linearized, "tblindicator", "", true, true);
				if (!orig.EOF)
				{
					orig.MoveToAttribute("id");
					bool found = false;
					foreach (DictionaryEntry t in tables)
					{
						if (t.Key.ToString().CompareTo(orig.Value) == 0)
						{
							found = true;
							break;
						}
					}

					if (found)
					{
						// A table is written only once even if its indicator appears more than
						// once.
						if (!tableList.Contains(orig.Value))
						{
							tableList.Add(orig.Value);
							linearized.Write("<table id=\"" + orig.Value + "\">");
							linearized.Write((String) tables[orig.Value]);
							linearized.Write("</table>");
							tableCounter++;
						}
					}
					else
					{
						linearized.Write("<tblindicator id=\"" + orig.Value + "\"/>");
					}

				}
			}
			linearized.Flush();
			return (tableCounter > 0);
		}

		//fills the Hashtable in the inx content, we can just work on a write and read stream, TableLinearizer takes care of it
		private void FillTables(int iterCtr, XmlTextReader orig, StreamWriter extracted)
		{
			int ctr = 0;

			//all tables are written in here temporary
			StringBuilder tablestr = new StringBuilder();
			String storyid = "";

			// True while inside a table of the current depth; content goes to the table buffer and
			// not to the main stream.
			bool iftheorg = false;

			while (!orig.EOF)
			{
				orig.Read();

				if (!iftheorg)
				{
					InxCommon.WriteContentBeforeTagToStream(orig, extracted, "NonTextData", "", true, true);
				}
				else
				{
					InxCommon.WriteContentBeforeTagToStringBuilder(orig, tablestr, "NonTextData", "", true, true);
				}

				if (!orig.EOF)
				{
					//we must be on the nontextdata element
					orig.MoveToAttribute("val");

					int begin = 0;

					//we have a table if their is <ctbl> and </ctbl> in the right order in the same nontextdata element.... :(

					int test = orig.Value.IndexOf("<ctbl ");
					int test2 = orig.Value.IndexOf("</ctbl>");
					while (test >= 0 || test2 >= 0)
					{
						// Handles whichever comes first; once no end tag is left, the remaining
						// start tags are taken in order.
						if (test < test2 && test >= 0 || test2 < 0)
						{
							//next is openorg				//mit test < 0 and test2 < 0 dürften wir hier nicht hinkommen, schon wegen der whileschleife					
							if (ctr == iterCtr)
							{
								extracted.Write("<NonTextData val=\"" +
									InxCommon.replaceXmlAttProhibitedChars(orig.Value.Substring(begin, test - begin)) +
									"\"/>");
								begin = test;

								//its time to start an error overwriting border	//not thready save!
								tablestr = new StringBuilder();
								iftheorg = true;

								// The table is keyed by its STof value minus the first three
								// characters, and the same key goes into TblLocation.
								storyid = GetAttributeValue(orig.Value.Substring(test), "STof").Substring(3);

								//the stream will be written after the read loop
							}
							ctr++;
							test = orig.Value.IndexOf("<ctbl ", test + 1);
						}
						else
						{
							//close orgtable
							ctr--; //first we decrment because the end eles are not in the same element											
							if (ctr == iterCtr)
							{
								iftheorg = false;
								tablestr.Append("<NonTextData val=\"" +
									InxCommon.replaceXmlAttProhibitedChars(orig.Value.Substring(begin, test2 - begin + 7)) + "\"/>");
								begin = test2 + 7;
								tables.Add(storyid, tablestr.ToString());

								extracted.Write("<TblLocation Self=\"" + storyid + "\"/>");
							}
							test2 = orig.Value.IndexOf("</ctbl>", test2 + 1);
						}
					} //while

					//write to the end:
					if (!iftheorg)
					{
						extracted.Write("<NonTextData val=\"");
						extracted.Write(InxCommon.replaceXmlAttProhibitedChars(orig.Value.Substring(begin)));
						extracted.Write("\"/>");
					}
					else
					{
						tablestr.Append("<NonTextData val=\"");
						tablestr.Append(InxCommon.replaceXmlAttProhibitedChars(orig.Value.Substring(begin)));
						tablestr.Append("\"/>");
					}
				}
			} //while !eof
			extracted.Flush();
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

		public MemoryStream LinearizedStream
		{
			get { return input; }
		}
	}
}
