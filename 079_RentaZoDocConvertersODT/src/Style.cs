/*
 * Holds a style's name, parent name and interpreted bold, italic, underline, hidden and
 * right-to-left settings as FormatingType values. ReadStyle derives the settings from a raw style
 * element's properties. UpdateInheritedFormatingProperties then fills each setting still
 * Undetermined from the parent, resolving the parent first so values pass down a whole chain. It
 * must run once all styles are in the dictionary, since a parent absent from it leaves the
 * settings Undetermined.
 */
using System;
using System.Collections.Generic;
using static RentaZo.DocConverters.ODT.ODTCommon;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class Style
	{
		internal string Name { get; private set; }
		internal string ParentStyle { get; private set; }
        internal FormatingType InterpretedBold { get; private set; }
        internal FormatingType InterpretedItalic { get; private set; }
        internal FormatingType InterpretedUnderline { get; private set; }
		internal FormatingType InterpretedHidden { get; private set; }
		internal FormatingType InterpretedRTL { get; private set; }

		/// <summary>
		/// Marks that inheritance was resolved, so each style is processed once however often it is
		/// reached as a parent.
		/// </summary>
		internal bool Updated{ get; set; }

		public Style(string name, string  parentStyle)
		{
			Name = name;
			ParentStyle = parentStyle;
			InterpretedBold = FormatingType.Undetermined;
			InterpretedItalic = FormatingType.Undetermined;
			InterpretedUnderline = FormatingType.Undetermined;
            InterpretedHidden = FormatingType.Undetermined;
			InterpretedRTL = FormatingType.Undetermined;

		}

		/// <summary>
		/// Only recognised values change a setting: fo_font-weight bold or normal gives On or Off,
		/// while a value such as 700 leaves it Undetermined. text_display none means hidden On and
		/// true means Off. Right-to-left is only ever set On, for style_writing-mode rl-tb.
		/// </summary>
		internal static Style ReadStyle(ODTStyleElement element)
		{
			string name = element.GetAttribute("style_name");
			string parentStyle = null;
			if (element.HasAttribute("style_parent-style-name"))
			{
				parentStyle = element.GetAttribute("style_parent-style-name");
			}

			Style temp = new Style(name, parentStyle);

			foreach (var child in element.Childs)
			{
				if (child.Name == "style_text-properties")
				{
					if (child.HasAttribute("fo_font-style"))
					{
						if (child.GetAttribute("fo_font-style") == "italic")
						{
							temp.InterpretedItalic = FormatingType.On;
						}
						else if (child.GetAttribute("fo_font-style") == "normal")
						{
							temp.InterpretedItalic = FormatingType.Off;
						}
					}
					if (child.HasAttribute("fo_font-weight"))
					{
						if (child.GetAttribute("fo_font-weight") == "bold")
						{
							temp.InterpretedBold = FormatingType.On;
						}
						else if (child.GetAttribute("fo_font-weight") == "normal")
						{
							temp.InterpretedBold = FormatingType.Off;
						}
					}

					//style_text-underline-style
					if (child.HasAttribute("style_text-underline-style"))
					{
						if (child.GetAttribute("style_text-underline-style") == "solid")
						{
							temp.InterpretedUnderline = FormatingType.On;
						}
						else if (child.GetAttribute("style_text-underline-style") == "none")
						{
							temp.InterpretedUnderline = FormatingType.Off;
						}
					}
                    // hidden text
                    if (child.HasAttribute("text_display"))
                    {
                        if (child.GetAttribute("text_display") == "none")
                        {
                            temp.InterpretedHidden = FormatingType.On;
                        }
                        else if (child.GetAttribute("text_display") == "true")
                        {
                            temp.InterpretedHidden = FormatingType.Off;
                        }
                    }
					break;
				}
				// the value must be 'rl-tb'
				else if(child.Name == "style_paragraph-properties")
				{
					if(child.HasAttribute("style_writing-mode"))
					{
						if(child.GetAttribute("style_writing-mode") == "rl-tb")
						{
							temp.InterpretedRTL = FormatingType.On;
						}
						
					}
				}
			}

			return temp;
		}

		/// <summary>
		/// Example: A has parent B, and B has parent C with bold On; A triggers B's update, B takes
		/// bold from C, then A takes it from B unless A already had bold set.
		/// </summary>
		internal void UpdateInheritedFormatingProperties(Dictionary<string,Style>styles)
		{
			if (Updated)
				return;


			// A style with no parent keeps its own values and is only marked Updated.
			if (this.ParentStyle != null)
			{
				// When the parent style is not included in the dictionary, its text attributes are not known.

				Style baseStyle;
				if (TryFindBaseCellStyle(styles,out baseStyle))
				{
					// Starting here recursively
					if(!baseStyle.Updated)
						baseStyle.UpdateInheritedFormatingProperties(styles);

					
					this.UpdateUndeterminedProperties(baseStyle);
				}
				
			}

			this.Updated = true;
			
		}

		protected void UpdateUndeterminedProperties(Style style)
		{
			if (this.InterpretedBold == FormatingType.Undetermined)
			{
				this.InterpretedBold = style.InterpretedBold;
			}

			if (this.InterpretedItalic == FormatingType.Undetermined)
			{
				this.InterpretedItalic = style.InterpretedItalic;
			}

			if (this.InterpretedUnderline == FormatingType.Undetermined)
			{
				this.InterpretedUnderline = style.InterpretedUnderline;
			}

            if (this.InterpretedHidden == FormatingType.Undetermined)
            {
                this.InterpretedHidden = style.InterpretedHidden;
            }

			if (this.InterpretedRTL == FormatingType.Undetermined)
			{
				this.InterpretedRTL = style.InterpretedRTL;
			}
		}

		/// <summary>
		/// Needs a non-null ParentStyle, which the caller checks, since Dictionary.ContainsKey
		/// throws on a null key.
		/// </summary>
		private bool TryFindBaseCellStyle(Dictionary<string, Style> styles, out Style baseStyle)
		{
			if (styles.ContainsKey(ParentStyle))
			{
				baseStyle = styles[ParentStyle];
				return true;
				
			}
			baseStyle = null;
			return false;

		}

	}
}
