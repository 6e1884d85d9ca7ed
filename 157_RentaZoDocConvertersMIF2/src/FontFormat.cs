/*
 * Holds six on/off character-format flags, built empty or from a SectionChar's formatting, then
 * copied with Clone or SetValues and compared field by field with Equals. The one rule kept is
 * that NotInterpretedUnderline cannot be switched on while Underline is already on.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
	[Serializable]
	public class FontFormat
	{
		

		public bool Bold { get; set; }
		public bool Italic { get; set; }
		public bool Underline { get; set; }
		/// <summary>
		/// Marked optional so that deserializing a stream that lacks this field still succeeds and
		/// leaves it false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		private bool notInterpretedUnderline;

		public bool NotInterpretedUnderline
		{
			get
			{
				return notInterpretedUnderline;
			}
			set
			{
				// The check runs only in this setter, so Underline must be assigned first; the
				// constructors and copy methods below keep that order.
				if (value && Underline)
				{
					throw new Exception("Cannot set both underline and not interpreted underline values to true!");
				}
				notInterpretedUnderline = value;
			}
		}
		public bool Subscript { get; set; }
		public bool Superscript { get; set; }

		public FontFormat()
		{
			Subscript = Superscript = Bold = Italic = Underline = NotInterpretedUnderline = false;
		}

		public FontFormat(SectionChar secChar)
		{
			Bold = secChar.FmtBold;
			Italic = secChar.FmtItalic;
			Underline = secChar.FmtUnderline;
			//Underline can be only interpreted in this case (WinWord from Office 2007 for MIF -s)
			NotInterpretedUnderline = false;
			Subscript = secChar.FmtSub;
			Superscript = secChar.FmtSuper;
		}

		public FontFormat Clone()
		{
			FontFormat clonedOne = new FontFormat();
			clonedOne.Bold = Bold; clonedOne.Italic = Italic; clonedOne.Underline = Underline;
			clonedOne.NotInterpretedUnderline = NotInterpretedUnderline;
			clonedOne.Subscript = Subscript; clonedOne.Superscript = Superscript;
			return clonedOne;
		}

		public void SetValues(FontFormat font)
		{
			Bold = font.Bold; Italic = font.Italic; Underline = font.Underline;
			NotInterpretedUnderline = font.NotInterpretedUnderline;
			Subscript = font.Subscript; Superscript = font.Superscript;
		}

		/// <summary>
		/// This overloads object.Equals rather than overriding it; a null argument gives false.
		/// </summary>
		public bool Equals(FontFormat obj)
		{
			return obj != null && Bold == obj.Bold && Italic == obj.Italic && Underline == obj.Underline && NotInterpretedUnderline == obj.NotInterpretedUnderline && Subscript == obj.Subscript && Superscript == obj.Superscript;
		}
	}
}
