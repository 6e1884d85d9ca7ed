/*
 * Queues characters read from PowerPoint shapes and hands them back one at a time. Each item
 * records the shape it came from and whether it is a control item. AddChar appends items and
 * GetChar reads them in order through a cursor. Control items are removed from the list as soon as
 * they are read. ClearBufferUntil drops items from the front and moves the cursor back to match.
 * SetTextBoxValue should be called first, because AddChar stamps every new item with the shape set
 * there.
 */
using System;
using System.Collections;

namespace RentaZo.DocConverters.MSPowerPoint
{
	public struct LetterItem
	{
		public char Char;
		public MsPPT9.Interop.Shape TextBox;
		public bool Control;
	};

	public class Buffer
	{
		private RentaZo.DocConverterFramework.Sdk.CharacterBasedConverterBase docConvBase=null;
		public Buffer(RentaZo.DocConverterFramework.Sdk.CharacterBasedConverterBase mydocConvBase)
		{
			docConvBase = mydocConvBase;
			myTextBox=null;
			list=new ArrayList();
			nextCharToGet=0;
		}
		ArrayList list;
		MsPPT9.Interop.Shape myTextBox;
		int nextCharToGet;
		/// <summary>
		/// Number of items not yet read, i.e. those past the cursor.
		/// </summary>
		public int Count
		{get{return list.Count-nextCharToGet;}}

		/// <summary>
		/// Absolute index into the whole list, already-read items included; it is not relative to
		/// the cursor.
		/// </summary>
		public LetterItem this[int idx]
		{get{return (LetterItem)list[idx];}}

		public void SetTextBoxValue(MsPPT9.Interop.Shape tb)
		{myTextBox=tb;}
		public void ClearTextBoxValue(MsPPT9.Interop.Shape tb)
		{
			//listabol kivenni az aktualis szovegdobozhoz tartozo elemeket:
			for(int i=list.Count-1;i>=0;i--)
			{
				if (((LetterItem)list[i]).TextBox==tb)list.RemoveAt(i);
			}
		}

		public void AddChar(char c,bool control)
		{
			if(c=='\t')
			{
				c='\uE020';
				control=true;
			}

            if (c == '\uE020' && this.list.Count > 0 && ((LetterItem) this.list[this.list.Count - 1]).Char == c)
				return;
			if (control||c=='\uE033')
			{
				LetterItem li=new LetterItem();
				li.TextBox=myTextBox;
				li.Control=true;
				li.Char='\uE033';
				list.Add(li);
			}

			LetterItem li2=new LetterItem();
			li2.TextBox=myTextBox;
			li2.Control=control;
			li2.Char=c;
			list.Add(li2);
		}
		/// <summary>
		/// Removes idx items from the front and decrements the cursor once per removal, so it keeps
		/// pointing at the same unread item; RemoveAt throws if idx exceeds the list length.
		/// </summary>
		public void ClearBufferUntil(int idx)
		{
			for(int i=0;i<idx;i++)
			{
				list.RemoveAt(0);
				nextCharToGet--;
			}
		}

		/// <summary>
		/// Walks back from the last read item, counting non-control items until reverseidx reaches
		/// zero; e.g. read items [a, b, c] with reverseidx=2 give c→1, b→0, returning 1.
		/// </summary>
		public int GetIndexOfChar(int reverseidx)
		{
			for(int i=this.nextCharToGet-1;i>=0;i--)
			{
				char c = this[i].Char;
				if (!this[i].Control && c!='\t')
				{
					reverseidx--;
				}
				if (reverseidx==0) return i;
			}
			return -1;
		}

		public char GetChar()
		{
			if(nextCharToGet>=list.Count)
				throw new Exception("Fatal internal error: Buffer underrun.");
			LetterItem li=(LetterItem)list[nextCharToGet++];
			if(li.Control)
			{
				// A control item is taken out once read and the cursor stepped back, so the next
				// read lands on the following item.
				list.Remove(li);
				nextCharToGet--;
			}
			return li.Char;
		}
	}
}
