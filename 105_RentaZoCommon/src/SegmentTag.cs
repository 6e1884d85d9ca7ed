/*
 * Plain data holders used while converting formatted text. ConvertLetter and Letter2 each hold one
 * character with its style flags and the tags placed around it. GroupState2 holds the style flags
 * and the start and end positions of one group. ConvertLetter's constructor clears every flag and
 * colour index and creates empty tag lists, so callers can add tags without null checks.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using RentaZo.Common.Data;

namespace RentaZo.Common
{
	public class ConvertLetter
	{
		public bool isBold;
		public bool isItalic;
		public bool isUnderline;
		public bool RightToLeftRun;
		public int foreColorIndex;
		public int backColorIndex;
		public char val;
		public List<Tag> tagsAfter;
		public List<Tag> tagsBefore;

		public ConvertLetter(char val)
		{
			isBold = false;
			isItalic = false;
			isUnderline = false;
			RightToLeftRun = false;
			foreColorIndex = 0;
			backColorIndex = 0;
			this.val = val;
			tagsAfter = new List<Tag>();
			tagsBefore = new List<Tag>();
		}
	}


	public class Letter2
	{
		public int origpos;
		public int pos;
		public char val;
		public bool isBold;
		public bool isItalic;
		public bool isUnderline;
		public bool isProtected;
		public int inlineTagIndex;
		public Type tagType;
		public bool isRightToLeft;
		// The inline tags and segment parts that stand before this letter (written from the calls of 120's older
		// TwoColumnRTFExporter, which hangs a segment's tags on its letters before writing them).
		public List<ITag> iTagsBefore = new List<ITag>();
		public List<SegmentPart> segPartsBefore = new List<SegmentPart>();

		public Letter2(char val,
			int pos,
			int origpos,
			bool isBold,
			bool isItalic,
			bool isUnderline,
			bool isProtected,
			bool isRightToLeft
			)
		{
			this.val = val;
			this.pos = pos;
			this.origpos = origpos;
			this.isBold = isBold;
			this.isItalic = isItalic;
			this.isUnderline = isUnderline;
			this.isProtected = isProtected;
			// A letter starts with no inline tag: a null tagType and an inlineTagIndex of -1 mark
			// this until a caller sets them.
			this.tagType = null;
			this.inlineTagIndex = -1;
			this.isRightToLeft = isRightToLeft;
		}
	}

	public class GroupState2
	{
		public bool isStarred;
		public bool inheritedIsStarred;
		public bool isBold;
		public bool isItalic;
		public bool isUnderline;
		public long startpos;
		public long endpos;
		public string fontNum;
		public bool isBigPropGroup;

		public GroupState2()
		{
			this.isBold = false;
			this.isItalic = false;
			this.isUnderline = false;
			this.isStarred = false;
			this.inheritedIsStarred = false;
			// A value of -1 marks a start or end position that has not been recorded yet.
			this.startpos = -1;
			this.endpos = -1;
			this.fontNum = "";
			this.isBigPropGroup = false;
		}
	}
}
