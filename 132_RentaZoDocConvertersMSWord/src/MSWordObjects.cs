/*
 * Defines data holders for converting word-processor documents. Letter2 records one character with
 * its positions and formatting flags, plus the inline tags and segment parts that come before it.
 * ExportPair ties a segment to one of its parts and tracks the first and last source and target
 * parts and a match rate. PlainText is a text run in an RTF tree: it stores its text, its start
 * and end positions, its parent group and its converter, and writes the text back out either raw
 * or as encoded RTF characters.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace RentaZo.DocConverters.MSWord;

/// <summary>
/// A character carries both a current position and an original position, and may have tags and
/// segment parts attached before it.
/// </summary>
public class Letter2
{
	public char val;

	public long pos;

	public long origpos;

	public bool isBold;

	public bool isItalic;

	public bool isUnderline;

	public bool isRightToLeft;

	public bool isSuperScript;

	public bool isSubscript;

	public List<ExITag> iTagsBefore = new List<ExITag>();

	public List<ExSegmentPart> segPartsBefore = new List<ExSegmentPart>();

	public Letter2(char val, long pos, long origpos, bool isBold, bool isItalic, bool isUnderline, bool isRightToleft, bool superscript, bool subscript)
	{
		this.val = val;
		this.pos = pos;
		this.origpos = origpos;
		this.isBold = isBold;
		this.isItalic = isItalic;
		this.isUnderline = isUnderline;
		isRightToLeft = isRightToleft;
		isSuperScript = superscript;
		isSubscript = subscript;
	}
}
public class ExportPair
{
	public ExSegment segment;

	public ExSegmentPart segmentPart;

	public ExSegmentPart lastSourceSP;

	public ExSegmentPart lastTargetSP;

	public ExSegmentPart firstSourceSP;

	public string matchRate;

	public int lastSourceSPIdx;

	/// <summary>
	/// A new pair always starts with nonBiling set to true.
	/// </summary>
	public bool nonBiling = true;

	public ExportPair(ExSegment segment, ExSegmentPart segmentPart)
	{
		this.segment = segment;
		this.segmentPart = segmentPart;
	}
}
public class PlainText : RTFDomItem
{
	private Bridarix.Utils.BridarixStringBuilder content;

	private bool skipContent;

	private int start;

	private int end;

	private MSWordConverter document;

	private Group parent;

	private bool isL0Replaced;

	private GroupFormatting actualFormatting;

	private bool isUnsegmentedContentNotImported;

	public Bridarix.Utils.BridarixStringBuilder Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	public bool SkipContent
	{
		get
		{
			return skipContent;
		}
		set
		{
			skipContent = value;
		}
	}

	public int Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	public int End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	/// <summary>
	/// Length is read from the current content, so it can drift from End, which is set only in the
	/// constructors or through its setter.
	/// </summary>
	public int Length => content.Length;

	public MSWordConverter Document
	{
		get
		{
			return document;
		}
		set
		{
			document = value;
		}
	}

	public Group Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}

	public bool IsL0Replaced
	{
		get
		{
			return isL0Replaced;
		}
		set
		{
			isL0Replaced = value;
		}
	}

	public GroupFormatting ActualFormatting
	{
		get
		{
			return actualFormatting;
		}
		set
		{
			actualFormatting = value;
		}
	}

	public bool IsUnsegmentedContentNoImported
	{
		get
		{
			return isUnsegmentedContentNotImported;
		}
		set
		{
			isUnsegmentedContentNotImported = value;
		}
	}

	public PlainText(Bridarix.Utils.BridarixStringBuilder sb, int start, MSWordConverter document, Group parent)
	{
		content = new Bridarix.Utils.BridarixStringBuilder(sb);
		this.start = start;
		// End is inclusive: a five-character text starting at 10 gives End 14, and empty content
		// gives End = Start - 1.
		end = this.start + content.Length - 1;
		this.document = document;
		this.parent = parent;
	}

	public PlainText(string sb, int start, MSWordConverter document, Group parent)
	{
		content = new Bridarix.Utils.BridarixStringBuilder(sb);
		this.start = start;
		end = this.start + content.Length - 1;
		this.document = document;
		this.parent = parent;
	}

	/// <summary>
	/// This constructor takes End as given and sets document to null. ExportRTF reads document only
	/// when Parent.Codepage is 0.
	/// </summary>
	public PlainText(string sb, int start, int end, Group parent)
	{
		content = new Bridarix.Utils.BridarixStringBuilder(sb);
		this.start = start;
		this.end = end;
		document = null;
		this.parent = parent;
	}

	/// <summary>
	/// Returns the text as it is, without the RTF encoding that ExportRTF applies.
	/// </summary>
	public string Export()
	{
		return Content.ToString();
	}

	public string ExportRTF()
	{
		// A parent codepage of 0 falls back to the converter's default codepage.
		int codepage = ((Parent.Codepage != 0) ? Parent.Codepage : document.DefaultCodepage);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < content.Length; i++)
		{
			// Each character is encoded on its own with the chosen codepage and the parent's UC
			// value, and the results are joined in order.
			stringBuilder.Append(RTFDocumentHelper.SetCharacter(content[i], codepage, Parent.UC));
		}
		return stringBuilder.ToString();
	}

	public override string ToString()
	{
		return Content.ToString();
	}
}
